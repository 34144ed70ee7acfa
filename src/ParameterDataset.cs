/*
 * Lets a multi-state parameter save the device's whole parameter set to an XML file or load one
 * back, depending on its Identifier ("ReadDataset" or "WriteDataset") and only when the selected
 * state's key is "1". Saving reads every device parameter and writes the device object to the
 * chosen file. Loading reads a device object from the chosen file and copies its writable values
 * into the matching device parameters one by one. While it does this it drives the
 * ProgressMin/ProgressMax/ProgressValue properties and the DatasetUploadVisibility flag, which
 * raise change notifications for a bound progress display.
 */
using System;

using System.Windows.Forms;
using HERMES.Interface;
using VelraLix.Generic;
using System.Threading;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterDataset : ParameterVirtualMultiState
    {
        /// <summary>
        /// Progress state for an upload: WriteDataset resets it to 0 within 0..100, and
        /// WriteDatasetToDevice advances it once per file parameter.
        /// </summary>
        private double _ProgressValue = 0;
        private int _ProgressMin = 0;
        private int _ProgressMax = 0;

        /// <summary>
        /// Public backing field; assigning it directly skips the change notification that the
        /// DatasetUploadVisibility property raises.
        /// </summary>
        public bool _DatasetUploadVisibility = false;

        /// <summary>
        /// Always empty: this parameter has no displayable value, only the actions in
        /// WriteToDevice.
        /// </summary>
        public override string Value
        {
            get
            {
                return "";
            }
        }

        public double ProgressValue
        {
            get
            {
                return _ProgressValue;
            }
            set
            {
                _ProgressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }
        public int ProgressMin
        {
            get
            {
                return _ProgressMin;
            }
            set
            {
                _ProgressMin = value;
                OnPropertyChanged("ProgressMin");
            }
        }
        public int ProgressMax
        {
            get
            {
                return _ProgressMax;
            }
            set
            {
                _ProgressMax = value;
                OnPropertyChanged("ProgressMax");
            }
        }

        public bool DatasetUploadVisibility
        {
            get
            {
                return _DatasetUploadVisibility;
            }
            set
            {
                _DatasetUploadVisibility = value;
                OnPropertyChanged("DatasetUploadVisibility");
            }
        }

        /// <summary>
        /// Branches on Identifier; any other identifier, or a state whose key is not "1", does
        /// nothing.
        /// </summary>
        public override void WriteToDevice(Device dev)
        {
            switch (this.Identifier)
            {
                case "ReadDataset":                
                    if (ActualState().Key == "1")
                    {
                        // Every parameter is read from the device before the dialog opens, so the
                        // values are fetched even when the user then cancels the save.
                        dev.ReadAllParameterValues(true);
                        SaveFileDialog saveFileDialog = new SaveFileDialog();
                        saveFileDialog.Filter = "xml files (*.xml)|*.xml";
                        saveFileDialog.FilterIndex = 1;
                        saveFileDialog.RestoreDirectory = true;

                        if (saveFileDialog.ShowDialog() == DialogResult.OK)
                        {
                            dev.WriteToFile(saveFileDialog.FileName);
                        }
                    }
                    break;
                case "WriteDataset":
                    if (ActualState().Key == "1")
                    {
                        OpenFileDialog openFileDialog = new OpenFileDialog();
                        openFileDialog.Filter = "xml files (*.xml)|*.xml";
                        openFileDialog.FilterIndex = 1;
                        openFileDialog.RestoreDirectory = true;

                        if (openFileDialog.ShowDialog() == DialogResult.OK)
                        {
                           // Resets the progress and shows the upload indicator; the finally block
                           // hides it again even when the transfer throws.
                           this.ProgressMin = 0;
                           this.ProgressMax = 100;
                           this.ProgressValue = 0;
                           this.DatasetUploadVisibility = true;
                           try
                           {
                               WriteDatasetToDevice(dev, openFileDialog.FileName);
                           }
                           finally
                           {
                               this.DatasetUploadVisibility = false;
                           }
                        }
                        
                        
                    }
                    break;
            }
        }

        /// <summary>
        /// Nothing to read: the dataset actions run only through WriteToDevice.
        /// </summary>
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
        }

        /// <summary>
        /// Parameter 96 is set to "1" before the transfer and to "0" after it, also when a write
        /// throws. If the file cannot be read, nothing is written.
        /// </summary>
        private void WriteDatasetToDevice(Device dev, String Filename)
        {
            Device datensatz = Device.ReadFromFile(Filename);
            double Amount = 0;
            Parameter syncWrite = dev.Parameters[96];
            // Device parameter 96 is looked up before this null check, so it must exist even when
            // the file yields nothing.
            if (datensatz == null) return;

            syncWrite.WriteToDevice("1",0);

            if (datensatz.Parameters.Count > 0)
            {
                // Each file parameter, whether written or skipped, adds an equal share: with 40
                // parameters each adds 2.5. With none, Amount stays 0 and only the final
                // assignment moves the bar.
                Amount = 100f / datensatz.Parameters.Count;
            }


            try
            {
                if (datensatz != null && dev != null)
                {
                    foreach (Parameter dateiPara in datensatz.Parameters.Values)
                    {
                        Parameter geraetePara;
                        // Only parameters present both in the file and on the device are written;
                        // every other path still adds its share so the bar reaches 100.
                        if (dev.Parameters.TryGetValue(dateiPara.ParameterID, out geraetePara))
                        {
                            // Write access is checked on the file's copy of the parameter, not the
                            // device's.
                            if ((dateiPara.AccessModes & ParameterAccessMode.Write) != ParameterAccessMode.Unknown)
                            {
                                if(dateiPara.Values == null)
                                {
                                    ProgressValue += Amount;
                                    continue;
                                }
                                // Excluded IDs are skipped entirely, whatever the file holds for
                                // them.
                                if (!IsValidParameterForTransfer(dateiPara.ParameterID))
                                {
                                    ProgressValue += Amount;
                                    continue;
                                }
                                // A parameter is written only when all of its first SubIDCount
                                // values are present; a single missing sub-value skips the whole
                                // parameter.
                                bool dirty = false;
                                for (ushort i = 0; i < dateiPara.SubIDCount; i++)
                                {
                                    if (dateiPara.Values[i] == null)
                                    {
                                        dirty = true;
                                    }
                                }
                                if (dirty)
                                {
                                    ProgressValue += Amount;
                                    continue;
                                }
                                // Sends all sub-values of the file parameter to the matching
                                // device parameter in one call.
                                geraetePara.WriteToDevice(dateiPara.Values);

                                // Pauses 50 ms after every write, so a file with 200 written
                                // parameters takes at least 10 seconds.
                                Thread.Sleep(50);
                                ProgressValue += Amount;
                            }
                            else
                            {
                                ProgressValue += Amount;
                            }                        
                            // Pumps the Windows Forms message queue so that progress changes can
                            // be shown while this loop runs on the calling thread.
                            Application.DoEvents();
                        }
                        else
                        {
                            ProgressValue += Amount;
                        }
                    }
                }
                // Snaps to ProgressMax so that rounding in the summed shares cannot leave the bar
                // short of full.
                ProgressValue = ProgressMax;
            }
            finally
            {
                syncWrite.WriteToDevice("0", 0);
            }
        }

        /// <summary>
        /// Returns false for a fixed set of IDs that are never copied from a file. Among them are
        /// 96, the flag toggled around the transfer, and 92, which ParameterDate and ParameterTime
        /// write as date and time fields. Every other ID passes.
        /// </summary>
        private bool IsValidParameterForTransfer(UInt16 ParaID)
        {
            switch (ParaID)
            {
                case 4:
                case 13:
                case 28:
                case 29:
                case 30:
                case 91:
                case 92:
                case 93:
                case 94:
                case 95:
                case 96:
                case 236:
                case 237:
                case 238:
                case 245:
                    return false;
            }

            return true;
        }
    }
}
