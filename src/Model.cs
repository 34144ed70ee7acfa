/*
 * Keeps a flat list of device parameters and their dependency rules in step with a connected
 * device, and builds or extends that list from files. Initialize drops list entries whose id or
 * sub-index the device lacks, then starts a one-shot 500 ms timer. The timer's handler reads every
 * parameter, re-evaluates its visibility, enabled and enabled-style dependencies, and restarts
 * itself. Writing, documenting and storing check the Device field first, while the factory upload
 * clears that field so the next tick reports the connection as lost. ReadFromFile, ReadFromDir and
 * AddDokumentationParameter fill Models from an encrypted zip, a folder of XML files, or a folder
 * tree of PDF files.
 */
using VelraLix.Generic;
using HERMES.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Timers;
using System.Windows.Forms;
using static VelraLix.Generic.DRANOREXDataset;

namespace VelraLix.Model
{
    /// <summary>
    /// XML-serializable container; only public members such as the two lists and the two mode flags
    /// end up in files written by WriteToFile.
    /// </summary>
    public class Model
    {
        /// <summary>
        /// Every parameter the UI shows, in display order; the timer handler and Initialize may
        /// remove entries from it at run time.
        /// </summary>
        public BindingList<ParameterBase> CompleteParameterList { get; set; }

        /// <summary>
        /// Distinct dependency objects collected by the readers from all three dependency lists of
        /// each parameter.
        /// </summary>
        public BindingList<ParameterVisibilityDependency> VisibilityDependencyList { get; set; }

        /// <summary>
        /// Set by Initialize; used only at the end of UploadFactorySettings to drop every device it
        /// holds.
        /// </summary>
        private HERMESParaInterface ParaInterface = null;

        /// <summary>
        /// The device all reads and writes go to; null means no connection, and the timer handler
        /// raises OnDeviceConnectionLost when it sees null.
        /// </summary>
        private Device Device = null;

        /// <summary>
        /// One-shot timer that drives the polling cycle; its handler restarts it, so passes run one
        /// after another and never overlap.
        /// </summary>
        private System.Timers.Timer UpdateProcessDataTimer;

        [System.Xml.Serialization.XmlIgnore]
        private ParameterCrawler ParaCrawler;

        /// <summary>
        /// Raised with a FactorySettingsUpdateProgress as sender each time the upload's state or
        /// progress value changes.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public EventHandler OnFactoryDatasetUploadProgressChange;

        /// <summary>
        /// Raised from the timer thread once the Device field is found null; the timer is not
        /// restarted afterwards.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public EventHandler OnDeviceConnectionLost;

        /// <summary>
        /// Boolean ob Service aktiv
        /// </summary>
        public bool IsService = false;

        /// <summary>
        /// Boolean ob OEM aktiv
        /// </summary>
        public bool IsOem = false;

        /// <summary>
        /// Konstruktor vom Model
        /// </summary>
        public Model()
        {
            // Both lists exist from construction, so a freshly deserialized or empty Model can be
            // merged into without null checks.
            CompleteParameterList = new BindingList<ParameterBase>();
            VisibilityDependencyList = new BindingList<ParameterVisibilityDependency>();

            IsOem = false;
            IsService = false;
        }

        /// <summary>
        /// Initialisiert das Model mit Hermes 
        /// </summary>
        /// <param name="Interface">Die Hermes-Schnittstelle</param>
        /// <param name="dev">Das verbundene Gerät</param>
        public void Initialize(HERMESParaInterface Interface, Device dev)
        {
            // Works as a "done" flag: each pass sets it true, and a removal sets it false and
            // breaks, so the scan restarts from index 0 because removing shifts later entries
            // down.
            bool redo = false;

            ParaInterface = Interface;

            Device = dev;

            while (!redo)
            {
                redo = true;
                // A list with no invalid entries needs one pass; each invalid entry costs one
                // extra pass.
                for (int i = 0; i < CompleteParameterList.Count; i++)
                {
                    ParameterBase para = CompleteParameterList.ElementAt(i);
                    if (para != null)
                    {
                        //delete invalid parameters

                        if (para.ParaId != 0)
                        {

                            // Entries with ParaId 0 are never checked against the device and
                            // always stay.
                            if (!dev.ParameterExists(para.ParaId))
                            {
                                CompleteParameterList.Remove(para);
                                redo = false;
                                break;
                            }
                            else
                            {
                                // Drops entries whose SubId is not below the device's SubIDCount,
                                // e.g. SubIDCount 3 keeps SubId 0 to 2 and drops SubId 3;
                                // ReadOnlyParameterError and ParameterEnOceanDeviceEdit entries
                                // are kept regardless, and the check is by exact type.
                                if (dev.Parameters[para.ParaId].SubIDCount <= para.SubId && para.GetType() != typeof(ReadOnlyParameterError)
                                    && para.GetType() != typeof(ParameterEnOceanDeviceEdit))
                                {
                                    CompleteParameterList.Remove(para);
                                    redo = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            ParaCrawler = new ParameterCrawler(dev);

            // AutoReset is false, so Elapsed fires once per Start; the first pass runs 500 ms
            // after Initialize, and each later one 500 ms after the previous pass finished.
            UpdateProcessDataTimer = new System.Timers.Timer(500);
            UpdateProcessDataTimer.Elapsed += UpdateProcessDataTimer_Elapsed;
            UpdateProcessDataTimer.AutoReset = false;
            UpdateProcessDataTimer.Start();
        }

        private void UpdateProcessDataTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // A null Device takes the else branch, which ends polling for good.
            if (Device != null)
            {
                // Remembers the entry being processed so the catch can remove the one that threw.
                ParameterBase aktuellerParameter = null;
                try
                {

                    ParaCrawler.ParameterCrawlerDoWork();

                    foreach (ParameterBase para in CompleteParameterList)
                    {
                        aktuellerParameter = para;
                        para.ReadFromDevice(Device, ParaCrawler);


                        // Visibility is the AND of all dependencies, so an empty list leaves the
                        // parameter visible and one false result hides it; every dependency is
                        // still checked, because &= does not stop the loop.
                        bool visible = true;
                        foreach (ParameterVisibilityDependency dep in para.VisibilityDependency)
                        {
                            dep.CheckDependency(ParaCrawler, Device, IsService, IsOem);

                            visible &= dep.GetDependencyInfo();

                        }
                        para.IsElementVisible = visible;


                        // Same AND rule as visibility, e.g. results true, false, true give false.
                        bool enabled = true;
                        foreach (ParameterVisibilityDependency dep in para.EnabledDependency)
                        {
                            dep.CheckDependency(ParaCrawler, Device, IsService, IsOem);

                            enabled &= dep.GetDependencyInfo();

                        }
                        para.IsElementEnabled = enabled;


                        // Third independent flag with the same AND rule, set from its own
                        // dependency list.
                        bool enabledStyle = true;
                        foreach (ParameterVisibilityDependency dep in para.EnabledStyleDependency)
                        {
                            dep.CheckDependency(ParaCrawler, Device, IsService, IsOem);

                            enabledStyle &= dep.GetDependencyInfo();

                        }
                        para.IsElementEnabledStyle = enabledStyle;
                    }
                }
                catch (Exception ex)
                {
                    // The timer is restarted before the failing entry is removed, so polling goes
                    // on and later passes no longer see that entry.
                    UpdateProcessDataTimer.Start();
                    // Nach dem Hochladen der Werkseinstellungen ist das Gerät getrennt; dann bleibt
                    // der Eintrag.
                    if (Device != null)
                        CompleteParameterList.Remove(aktuellerParameter);
                }
            }
            else
            {
                // Raised on the timer thread; the timer is stopped and the handler returns before
                // the restart at the end.
                OnDeviceConnectionLost(this, EventArgs.Empty);
                UpdateProcessDataTimer.Stop();
                return;
            }
            // Restarting only after the whole pass makes the 500 ms interval a pause between
            // passes.
            UpdateProcessDataTimer.Start();
        }

        /// <summary>
        /// Schreibt einen Parameter in das Device
        /// </summary>
        /// <param name="para">Der zu schreibende Parameter</param>
        public void WriteParameterToDevice(EditableParameterBase para)
        {
            if (Device != null)
            {
                // Exact type check: only a ParameterCodeInput itself updates the mode flags, and
                // it does so before the write. The timer hands these flags to every dependency
                // check, so the next pass shows or hides parameters for the new mode.
                if (para.GetType() == typeof(ParameterCodeInput))
                {
                    IsService = ((ParameterCodeInput)para).IsServiceModeEnabled;
                    IsOem = ((ParameterCodeInput)para).IsOemModeEnabled;
                }

                para.WriteToDevice(Device);

            }

        }

        /// <summary>
        /// Asks the user for a folder and hands the device, that folder, the completion parameter
        /// and every list entry to ProtocollGenerator, which writes the protocol PDF and dataset.
        /// </summary>
        public void CreateInstallationDokument(EditableParameterBase para)
        {
            if (Device != null)
            {
                if (para != null)
                {
                    // Any other parameter type, including subclasses, does nothing here.
                    if (para.GetType() == typeof(ParameterInbetriebnahmeAbschluss))
                    {
                        ParameterInbetriebnahmeAbschluss abschluss = para as ParameterInbetriebnahmeAbschluss;

                        FolderBrowserDialog folderDlg = new FolderBrowserDialog();
                        folderDlg.Description = "Speicherpfad auswählen";

                        // Cancelling the folder dialog returns without creating anything.
                        if (folderDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        {
                            return;
                        }

                        ProtocollGenerator Generator = new ProtocollGenerator(Device, folderDlg.SelectedPath, abschluss);
                        // Parameters are passed in list order, so the generator sees them as the
                        // UI lists them.
                        foreach (ParameterBase element in CompleteParameterList)
                        {
                            Generator.AddParameterListElement(element);
                        }

                        Generator.CreateProtocollPdfAndDataset();
                    }

                }
            }
        }

        /// <summary>
        /// Blocking sequence that uploads a factory dataset, runs command values through parameter
        /// 4 with polling, then drops all devices. It returns false, after writing nothing, when a
        /// required device parameter is missing or the device holds too few dataset slots.
        /// Otherwise it returns true even when a poll loop times out. Each poll loop can wait up to
        /// 22 s (the last up to 44 s), so it must not run on the UI thread if the window is to stay
        /// responsive.
        /// </summary>
        public bool UploadFactorySettings(ExportDataStructure Data, string Serial)
        {
            FactorySettingsUpdateProgress factorySettingsUpdateProgress = new FactorySettingsUpdateProgress();

            bool AllParametersFound = true;

            // Shared slot index into all three dataset lists, advanced once per uploaded entry.
            ushort i = 0;

            // The serial's flags decide the value of the four fixed entries appended below.
            DRANOREXSerial SerialNumber = new DRANOREXSerial(Serial);

            // Each entry gets 1 or 0 from one serial flag. They are appended to the caller's Data
            // in place, so the caller's structure keeps them, and a second call adds them again.
            ExportParameterData HruData = new ExportParameterData();
            HruData.ParameterId = 1398;
            HruData.ParameterSubId = 0;
            if (SerialNumber.HasEnthalpieHru)
                HruData.Werkseinstellungen = 1;
            else
                HruData.Werkseinstellungen = 0;


            ExportParameterData PreHeaterData = new ExportParameterData();
            if (SerialNumber.HasPreHeaterOnSSR)
                PreHeaterData.Werkseinstellungen = 1;
            else
                PreHeaterData.Werkseinstellungen = 0;
            PreHeaterData.ParameterId = 1397;
            PreHeaterData.ParameterSubId = 0;

            ExportParameterData PostHeaterData = new ExportParameterData();
            PostHeaterData.ParameterId = 1700;
            PostHeaterData.ParameterSubId = 0;
            if (SerialNumber.HasPostHeaterOnSSR)
                PostHeaterData.Werkseinstellungen = 1;
            else
                PostHeaterData.Werkseinstellungen = 0;

            ExportParameterData PostHeaterDataZP1 = new ExportParameterData();
            PostHeaterDataZP1.ParameterId = 950;
            PostHeaterDataZP1.ParameterSubId = 0;
            if (SerialNumber.HasPostHeaterOnZP1)
                PostHeaterDataZP1.Werkseinstellungen = 1;
            else
                PostHeaterDataZP1.Werkseinstellungen = 0;

            Data.ParameterData.Add(HruData);
            Data.ParameterData.Add(PreHeaterData);
            Data.ParameterData.Add(PostHeaterDataZP1);
            Data.ParameterData.Add(PostHeaterData);

            // Uses non-short-circuit &, so every TryGetValue runs and every out variable is
            // definitely assigned, which the compiler requires before the later uses inside the
            // if.
            AllParametersFound = AllParametersFound
                    & (Device.Parameters.TryGetValue(2003, out Parameter upgrade))
                    & (Device.Parameters.TryGetValue(2004, out Parameter datasetValueNumber))
                    & (Device.Parameters.TryGetValue(2000, out Parameter datasetParaIdList))
                    & (Device.Parameters.TryGetValue(2001, out Parameter datasetParaSubIdList))
                    & (Device.Parameters.TryGetValue(2002, out Parameter datasetWerkseinstellungenList))
                    & (Device.Parameters.TryGetValue(4, out Parameter FactorySettingFunctionParameter))
                    & (Device.Parameters.TryGetValue(94, out Parameter UploadSerialNumberParameter));

            // Sent before the result of the lookups is known, with the progress object in its
            // initial state.
            OnFactoryDatasetUploadProgressChange(factorySettingsUpdateProgress, EventArgs.Empty);

            if (AllParametersFound)
            {
                // Slot count read from the device; the upload only goes ahead when Data, including
                // the four added entries, fits, e.g. 30 slots take 26 caller entries plus 4, but
                // not 27 plus 4.
                byte NumberOfDataSets = datasetValueNumber.ReadFromDevice<byte>(0);

                if (NumberOfDataSets >= Data.ParameterData.Count)
                {

                    factorySettingsUpdateProgress.Progress.Maximum = Data.ParameterData.Count;
                    factorySettingsUpdateProgress.State = FactorySettingsUpdateState.UPLOADING_DATA;
                    OnFactoryDatasetUploadProgressChange(factorySettingsUpdateProgress, EventArgs.Empty);

                    // Flag set to 1 for the whole list upload and back to 0 once all entries are
                    // written.
                    upgrade.WriteToDevice<byte>(1);

                    // All three lists are first overwritten with zeros at full capacity, so slots
                    // beyond Data's count hold 0 rather than old entries.
                    datasetParaIdList.WriteToDevice<UInt16>(new ushort[NumberOfDataSets]);
                    datasetParaSubIdList.WriteToDevice<UInt16>(new ushort[NumberOfDataSets]);
                    datasetWerkseinstellungenList.WriteToDevice<UInt32>(new uint[NumberOfDataSets]);

                    foreach (ExportParameterData data in Data.ParameterData)
                    {
                        // Id, sub-id and value of one entry go to the same index i in their three
                        // lists.
                        datasetParaIdList.WriteToDevice(data.ParameterId, i);
                        datasetParaSubIdList.WriteToDevice(data.ParameterSubId, i);
                        datasetWerkseinstellungenList.WriteToDevice(data.Werkseinstellungen, i);
                        i++;

                        factorySettingsUpdateProgress.Progress.Value++;
                        OnFactoryDatasetUploadProgressChange(factorySettingsUpdateProgress, EventArgs.Empty);

                        // 150 ms pause after each entry, so 30 entries add about 4.5 s.
                        System.Threading.Thread.Sleep(150);
                    }

                    upgrade.WriteToDevice<byte>(0);

                    // The serial is written after the upload flag is cleared.
                    UploadSerialNumberParameter.WriteToDevice<string>(Serial);

                    int timeout = 10;

                    factorySettingsUpdateProgress.State = FactorySettingsUpdateState.SAVING_SETTINGS;
                    OnFactoryDatasetUploadProgressChange(factorySettingsUpdateProgress, EventArgs.Empty);

                    FactorySettingFunctionParameter.WriteToDevice<UInt32>(12345);

                    // Reads the parameter, waits 2 s and stops once its raw value is "0". With
                    // timeout 10 the body runs at most 11 times, since the post-decrement lets 10
                    // down to 1 pass. After that the sequence goes on regardless.
                    do
                    {
                        FactorySettingFunctionParameter.ReadFromDevice();
                        System.Threading.Thread.Sleep(2000);

                        if (FactorySettingFunctionParameter.RawValue(0) == "0")
                        {
                            break;
                        }
                    } while (timeout-- > 0);

                    factorySettingsUpdateProgress.State = FactorySettingsUpdateState.RESTORING_DEFAULT;
                    OnFactoryDatasetUploadProgressChange(factorySettingsUpdateProgress, EventArgs.Empty);

                    // Two command values are written 1 s apart before the next poll loop.
                    FactorySettingFunctionParameter.WriteToDevice<UInt32>(21930);
                    System.Threading.Thread.Sleep(1000);
                    FactorySettingFunctionParameter.WriteToDevice<UInt32>(43605);

                    timeout = 10;

                    do
                    {
                        FactorySettingFunctionParameter.ReadFromDevice();
                        System.Threading.Thread.Sleep(2000);

                        if (FactorySettingFunctionParameter.RawValue(0) == "0")
                        {
                            break;
                        }
                    } while (timeout-- > 0);

                    // Same write-then-poll pattern; StoreParameterToFlash sends the same value as
                    // text.
                    FactorySettingFunctionParameter.WriteToDevice<UInt32>(1);

                    timeout = 10;

                    do
                    {
                        FactorySettingFunctionParameter.ReadFromDevice();
                        System.Threading.Thread.Sleep(2000);

                        if (FactorySettingFunctionParameter.RawValue(0) == "0")
                        {
                            break;
                        }
                    } while (timeout-- > 0);

                    // Same value StoreParameterToNVRam sends; this loop waits 4 s per read, so it
                    // can block for up to 44 s.
                    FactorySettingFunctionParameter.WriteToDevice<UInt32>(2);

                    timeout = 10;

                    do
                    {
                        FactorySettingFunctionParameter.ReadFromDevice();
                        System.Threading.Thread.Sleep(4000);

                        if (FactorySettingFunctionParameter.RawValue(0) == "0")
                        {
                            break;
                        }
                    } while (timeout-- > 0);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // Reported before the device is cleared and dropped.
            factorySettingsUpdateProgress.State = FactorySettingsUpdateState.RESTARTING_DEVICE;
            OnFactoryDatasetUploadProgressChange(factorySettingsUpdateProgress, EventArgs.Empty);

            // Der Zyklus sieht das Gerät als getrennt, bevor es getrennt wird.
            Device verbundenesGeraet = Device;
            Device = null;

            // Writes a fixed value to parameter 28 of the first device, then drops it, until the
            // interface holds none. The loop ends early when DropDevice throws, because a device
            // that cannot be dropped would stay first forever.
            while (ParaInterface.Devices.Count > 0)
            {
                ParaInterface.Devices[0].Parameters[28].WriteToDevice<UInt32>(0x14124994);
                try { ParaInterface.DropDevice(ParaInterface.Devices[0]); } catch { break; }
            }


            if (verbundenesGeraet != null)
            {
                // The connection is closed through the saved reference, since the Device field is
                // already null.
                verbundenesGeraet.Disconnect();
            }

            return true;
        }

        /// <summary>
        /// Writes "1" to parameter 4, sub-index 0, the same parameter UploadFactorySettings drives
        /// with its command values; without a device nothing happens.
        /// </summary>
        public void StoreParameterToFlash()
        {
            if (Device != null)
            {
                Device.WriteToDevice(4, 0, "1");
            }
        }

        /// <summary>
        /// Same as StoreParameterToFlash with the value "2".
        /// </summary>
        public void StoreParameterToNVRam()
        {
            if (Device != null)
            {
                Device.WriteToDevice(4, 0, "2");
            }
        }

        /// <summary>
        /// Schreibt das Model in eine XML-Datei
        /// </summary>
        /// <param name="path">Der Speicherpfad</param>
        public void WriteToFile(string path)
        {
            // Overwrites any existing file and uses the system default encoding. The output is
            // plain XML, the form ReadFromDir accepts; ReadFromFile expects an AES-encrypted zip
            // instead.
            using (TextWriter WriteFileStream = new StreamWriter(path, false, System.Text.Encoding.Default))
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Model));
                serializer.Serialize(WriteFileStream, this);
                WriteFileStream.Close();
            }
        }

        /// <summary>
        /// Liest ein Model von einer XML-Datei
        /// </summary>
        /// <param name="path">Der Datei Pfad</param>
        /// <returns>Das gelesene Model</returns>
        public static Model ReadFromFile(string path)
        {
            // The Model returned on every path, holding whatever was merged before a failure.
            Model newModel = new Model();
            FileStream readFileStream = null;

            try
            {
                readFileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                // Decryption is AES with a 128-bit block and 256-bit key fixed in code, wrapped
                // around the file stream so the zip reader sees decrypted bytes.
                AesCryptoServiceProvider crypt = new AesCryptoServiceProvider();
                crypt.BlockSize = 128;
                crypt.KeySize = 256;
                crypt.Key = ASCIIEncoding.ASCII.GetBytes("PLACEHOLDER_KEY_32_BYTES_LONG___");
                crypt.IV = ASCIIEncoding.ASCII.GetBytes("PLACEHOLDER_IV16");

                // Each zip entry is read as a separate serialized Model and merged into newModel.
                ZipArchive archive = new ZipArchive(new CryptoStream(readFileStream, crypt.CreateDecryptor(), CryptoStreamMode.Read), ZipArchiveMode.Read);
                foreach (var entry in archive.Entries)
                {
                   // The whole entry is read into memory using its declared uncompressed Length,
                   // then decoded as UTF-7 for the serializer.
                   StreamReader reader = new StreamReader(new MemoryStream(new BinaryReader(entry.Open()).ReadBytes(((int)entry.Length))),System.Text.Encoding.UTF7);
                
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Model));
                Model newModelPart = (Model)serializer.Deserialize(reader);
                reader.Close();

                // Parameters are appended in entry order; dependencies are added once each, with
                // Contains deciding duplicates through the dependency type's Equals.
                foreach (ParameterBase para in newModelPart.CompleteParameterList)
                {
                    newModel.CompleteParameterList.Add(para);
                    foreach (ParameterVisibilityDependency dep in para.VisibilityDependency)
                    {
                        if (!newModel.VisibilityDependencyList.Contains(dep))
                            newModel.VisibilityDependencyList.Add(dep);
                    }
                    foreach (ParameterVisibilityDependency dep in para.EnabledDependency)
                    {
                        if (!newModel.VisibilityDependencyList.Contains(dep))
                            newModel.VisibilityDependencyList.Add(dep);
                    }
                    foreach (ParameterVisibilityDependency dep in para.EnabledStyleDependency)
                    {
                        if (!newModel.VisibilityDependencyList.Contains(dep))
                            newModel.VisibilityDependencyList.Add(dep);
                    }
                }
                }

                readFileStream.Close();
            }
            catch (Exception ex)
            {

                // Any failure (missing file, wrong key, bad zip or XML) returns the partly filled
                // Model without reporting the error; the finally block still closes the file.
                return newModel;
            }
            finally
            {
                // Schließt die Datei auch, wenn das Lesen wirft.
                readFileStream?.Close();
            }

            return newModel;
        }

        /// <summary>
        /// Merges every top-level ".xml" file in the folder into one Model. A missing folder throws
        /// from GetFiles, which runs outside the try.
        /// </summary>
        public static Model ReadFromDir(string path)
        {
            Model newModel = new Model();

            var files = new List<string>();

            // Not recursive: subfolders are ignored, and files are merged in the order
            // Directory.GetFiles returns them.
            files.AddRange(Directory.GetFiles(path));

            try
            {

                string currentFile;

                foreach (string file in files)
                {
                    FileInfo fi = new FileInfo(file);
                    // Case-sensitive match, so a file ending in ".XML" is skipped.
                    if (fi.Extension.Equals(".xml"))
                    {
                        using (FileStream readFileStream = new FileStream(file, FileMode.Open, FileAccess.Read))
                        {
                            currentFile = readFileStream.Name;
                            bool error = false;
                            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Model));
                            // The per-file try lets one broken file show its exception and name in
                            // two message boxes while the loop goes on with the next file;
                            // parameters added before the failure stay.
                            try
                            {
                                Model newModelPart = (Model)serializer.Deserialize(readFileStream);

                                foreach (ParameterBase para in newModelPart.CompleteParameterList)
                                {
                                    newModel.CompleteParameterList.Add(para);
                                    foreach (ParameterVisibilityDependency dep in para.VisibilityDependency)
                                    {
                                        if (!newModel.VisibilityDependencyList.Contains(dep))
                                            newModel.VisibilityDependencyList.Add(dep);
                                    }
                                    foreach (ParameterVisibilityDependency dep in para.EnabledDependency)
                                    {
                                        if (!newModel.VisibilityDependencyList.Contains(dep))
                                            newModel.VisibilityDependencyList.Add(dep);
                                    }
                                    foreach (ParameterVisibilityDependency dep in para.EnabledStyleDependency)
                                    {
                                        if (!newModel.VisibilityDependencyList.Contains(dep))
                                            newModel.VisibilityDependencyList.Add(dep);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.ToString());
                                error = true;
                            }
                            if (error)
                            {
                                MessageBox.Show("Fehler in Datei: " + currentFile);
                                error = false;
                            }


                            readFileStream.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return newModel;
        }

        /// <summary>
        /// Adds documentation groups to the given Model and returns that same instance, not a copy.
        /// </summary>
        public static Model AddDokumentationParameter(Model oldModel, string path)
        {
            Model newModel = oldModel;

            var dirs = new List<string>();

            // Only direct subfolders of path count; each visible subfolder with any files becomes
            // one group.
            dirs.AddRange(Directory.GetDirectories(path));

            if (dirs.Count != 0)
            {
                // Any failure ends the scan, but entries already added stay and the Model is still
                // returned.
                try
                {

                    // Incremented before use, so the first group gets 10001; hidden or empty
                    // folders use no id, e.g. folders A (files), B (hidden), C (files) get 10001
                    // and 10002.
                    ushort i = 10000;

                    foreach (string dir in dirs)
                    {
                        DirectoryInfo di = new DirectoryInfo(dir);

                        if (!di.Attributes.HasFlag(FileAttributes.Hidden))
                        {

                            var files = new List<string>();

                            files.AddRange(Directory.GetFiles(dir));

                            // Counts every file, so a folder with files but no PDFs still gets a
                            // group with no entries.
                            if (files.Count != 0)
                            {
                                i++;

                                ParameterGroup group = new ParameterGroup();

                                group.GroupId = i;
                                group.BaseGroupId = 10000;
                                group.Name = di.Name;
                                group.RawValue = "";
                                group.IconPath = "../Bilder/anleitung.png";

                                // One dependency instance is shared by all three lists of the
                                // group and of every PDF entry from this folder.
                                ParameterVisibilityDependency alwaysVisible = new ParameterVisibilityDependency();
                                alwaysVisible.Identifier = "TestTrue";

                                group.EnabledDependency = new List<ParameterVisibilityDependency>();
                                group.EnabledStyleDependency = new List<ParameterVisibilityDependency>();
                                group.VisibilityDependency = new List<ParameterVisibilityDependency>();

                                group.EnabledDependency.Add(alwaysVisible);
                                group.EnabledStyleDependency.Add(alwaysVisible);
                                group.VisibilityDependency.Add(alwaysVisible);

                                for (int fileInt = 0; fileInt < files.Count; fileInt++)
                                {
                                    FileInfo fi = new FileInfo(files[fileInt]);


                                    if (!fi.Attributes.HasFlag(FileAttributes.Hidden))
                                    {
                                        // Case-sensitive, so ".PDF" files are skipped.
                                        if (fi.Extension.Equals(".pdf"))
                                        {
                                            ParameterVirtualMultiState newPara = new ParameterVirtualMultiState();

                                            newPara.GroupId = i;
                                            // Replace removes every occurrence of the extension,
                                            // e.g. "Manual.pdf" gives "Manual" and "a.pdf-b.pdf"
                                            // gives "a-b".
                                            newPara.Name = fi.Name.Replace(fi.Extension, "");
                                            newPara.RawValue = "";
                                            newPara.Identifier = "Anleitung";
                                            newPara.FallbackValue = newPara.Name;
                                            // If the resource is missing, ?. yields null and the
                                            // text is just the name followed by a space.
                                            newPara.EditText = newPara.Name + " " + App.Instance.TryFindResource("anzeigen")?.ToString();
                                            newPara.IconPath = "../Bilder/anleitung.png";
                                            newPara.EnabledDependency = new List<ParameterVisibilityDependency>();
                                            newPara.EnabledStyleDependency = new List<ParameterVisibilityDependency>();
                                            newPara.VisibilityDependency = new List<ParameterVisibilityDependency>();
                                            newPara.EnabledDependency.Add(alwaysVisible);
                                            newPara.EnabledStyleDependency.Add(alwaysVisible);
                                            newPara.VisibilityDependency.Add(alwaysVisible);
                                            newPara.ParameterStates = new List<ParameterValueState>();
                                            ParameterValueState stateJa = new ParameterValueState();
                                            ParameterValueState stateNein = new ParameterValueState();
                                            // The "yes" state carries the full file path as its
                                            // key, the "no" state an empty key.
                                            stateJa.Key = files[fileInt];
                                             stateNein.Key = "";
                                            stateNein.Value = App.Instance.TryFindResource("nein") as string;

                                            stateJa.Value = App.Instance.TryFindResource("ja") as string;
                                            newPara.ParameterStates.Add(stateJa);
                                            newPara.ParameterStates.Add(stateNein);
                                            // PDF entries go into the list before their group
                                            // entry, which is added after the folder's files.
                                            newModel.CompleteParameterList.Add(newPara);

                                        }
                                    }
                                }

                                newModel.CompleteParameterList.Add(group);
                            }
                        }
                    }

                }
                catch (Exception ex)
                {

                }
            }

            return newModel;
        }




    }

    /// <summary>
    /// Pre-fills all seven ZeitprogrammTag slots so no element is null after construction.
    /// </summary>
    public class ZeitprogrammType
    {
        public ZeitprogrammTag[] Tag;

        public ZeitprogrammType()
        {
            Tag = new ZeitprogrammTag[7];

            for (int i = 0; i < Tag.Length; i++)
            {
                Tag[i] = new ZeitprogrammTag();
            }
        }

    }

    /// <summary>
    /// Holds two ZeitprogrammType instances, each already holding seven ZeitprogrammTag objects, so
    /// a new Zeitprogramm has 14 ready entries.
    /// </summary>
    public class Zeitprogramm
    {
        public ZeitprogrammType[] ZpType;
        public Zeitprogramm()
        {
            ZpType = new ZeitprogrammType[2];
            for (int i = 0; i < ZpType.Length; i++)
            {
                ZpType[i] = new ZeitprogrammType();
            }

        }
    }
}
