/*
 * Checks the factory-settings upload of the model against a simulated device, and checks the
 * option flags read from a serial number. The upload test blocks the model's parameter cycle on
 * its first entry. A background thread answers every device step through parameter 4. The test
 * then checks the table written to parameters 2000 to 2002, the serial number, the order of the
 * progress states and the disconnect that ends the upload. A second test shows that the value in
 * parameter 2004 can make the upload fail before anything is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;
using HERMES.Interface;
using VelraLix.Generic;
using VelraLix.Model;
using static VelraLix.Generic.DRANOREXDataset;
using static VelraLix.Tests.Umgebung;

namespace VelraLix.Tests
{
    public class WerkseinstellungenTests
    {
        /// <summary>
        /// Two entries for the upload. The upload appends four more of its own, so the device
        /// receives six.
        /// </summary>
        static ExportDataStructure Datensatz()
        {
            ExportDataStructure daten = new ExportDataStructure();
            daten.ParameterData.Add(new ExportParameterData { ParameterId = 225, ParameterSubId = 0, Werkseinstellungen = 3 });
            daten.ParameterData.Add(new ExportParameterData { ParameterId = 92, ParameterSubId = 1, Werkseinstellungen = 6 });
            return daten;
        }

        [Fact]
        public void UploadFactorySettings_SchreibtDatensatzUndSeriennummer()
        {
            Model.Model model = LadeModel("<ParameterBase xsi:type=\"ParameterFloat\"><Name>Temperatur</Name><ParaId>550</ParaId></ParameterBase>"
                + "<ParameterBase xsi:type=\"ParameterFloat\"><Name>Stufe</Name><ParaId>226</ParaId></ParameterBase>");
            // Der Zyklus hält beim ersten Eintrag an, bis das Hochladen das Gerät getrennt hat.
            ManualResetEventSlim hochgeladen = new ManualResetEventSlim();
            model.CompleteParameterList[0].PropertyChanged += (s, e) => hochgeladen.Wait();
            Device dev = Verbinde(model);
            List<string> meldungen = new List<string>();
            model.OnFactoryDatasetUploadProgressChange += (s, e) =>
            {
                FactorySettingsUpdateProgress fortschritt = (FactorySettingsUpdateProgress)s;
                meldungen.Add(fortschritt.State + " " + fortschritt.Progress.Value + "/" + fortschritt.Progress.Maximum);
            };
            bool getrennt = false;
            model.OnDeviceConnectionLost += (s, e) => getrennt = true;
            // Das Gerät meldet jede Funktion in Parameter 4 als erledigt, bis es getrennt ist.
            Thread geraet = new Thread(() =>
            {
                // Writing "0" to parameter 4 every 100 ms acknowledges each step. Once the upload
                // has restarted and disconnected the device, the write throws
                // InvalidOperationException, which ends the loop and the thread.
                try { while (true) { Thread.Sleep(100); dev.WriteToDevice(4, 0, "0"); } }
                catch (InvalidOperationException) { }
            });
            // Background, so a thread still looping after a failed test does not keep the test
            // process alive.
            geraet.IsBackground = true;
            geraet.Start();

            Assert.True(model.UploadFactorySettings(Datensatz(), "VLX250001"));
            // Releases the blocked cycle only after the upload has returned, so the cycle first
            // meets an already disconnected device.
            hochgeladen.Set();

            // Ids 1398, 1397, 950 and 1700 follow the two dataset entries. Sub ids and values sit
            // at the same positions in 2001 and 2002, and the seventh id slot stays "0".
            Assert.Equal(new[] { "225", "92", "1398", "1397", "950", "1700", "0" }, dev.Parameters[2000].Values.Take(7));
            Assert.Equal(new[] { "0", "1", "0", "0", "0", "0" }, dev.Parameters[2001].Values.Take(6));
            Assert.Equal(new[] { "3", "6", "1", "0", "0", "1" }, dev.Parameters[2002].Values.Take(6));
            Assert.Equal("VLX250001", dev.Parameters[94].Values[0]);
            Assert.Equal("0", dev.Parameters[2003].Values[0]);
            // Six entries in all: two from the dataset plus the four the upload appends.
            Assert.Contains("UPLOADING_DATA 6/6", meldungen);
            // Distinct keeps each state at its first appearance, so this also fixes the order in
            // which the states are first reported.
            Assert.Equal(new[] { "UPLOADING_DATA", "SAVING_SETTINGS", "RESTORING_DEFAULT", "RESTARTING_DEVICE" },
                meldungen.Select(x => x.Split(' ')[0]).Distinct());
            // After the restart step the device is disconnected, and any read from it throws.
            Assert.Throws<InvalidOperationException>(() => dev.Parameters[4].ReadFromDevice());
            // Der Zyklus meldet das getrennte Gerät und verwirft keinen Eintrag.
            Assert.True(WarteBis(() => getrennt));
            Assert.Equal(new[] { "Temperatur", "Stufe" }, model.CompleteParameterList.Select(x => x.Name));
        }

        [Fact]
        public void UploadFactorySettings_MitZuVielenDatenSchreibtNichts()
        {
            Model.Model model = new Model.Model();
            Device dev = Geraet();
            // Parameter 2004 reports 5, fewer than the six entries the upload would send, so the
            // upload returns false.
            dev.Parameters[2004].WriteToDevice("5");
            Verbinde(model, dev);
            model.OnFactoryDatasetUploadProgressChange += (s, e) => { };

            Assert.False(model.UploadFactorySettings(Datensatz(), "VLX250001"));

            // The serial number keeps the device's preset value and the id table stays all "0", so
            // nothing was written before the check failed.
            Assert.Equal("VLX2026A0001", dev.Parameters[94].ReadFromDevice<string>(0));
            Assert.All(dev.Parameters[2000].ReadFromDevice<string>(), x => Assert.Equal("0", x));
        }

        [Fact]
        public void Seriennummer_TraegtDieOptionenImFuenftenZeichen()
        {
            // The options sit in the fifth character: "F" sets all four flags.
            DRANOREXSerial alle = new DRANOREXSerial("VLX2F0001");
            Assert.True(alle.HasEnthalpieHru && alle.HasPreHeaterOnSSR && alle.HasPostHeaterOnSSR && alle.HasPostHeaterOnZP1);

            // "X" sets no flag. A four-character serial has no fifth character and also yields no
            // options instead of failing.
            foreach (string ohne in new[] { "VLX2X0001", "VLX2" })
            {
                DRANOREXSerial keine = new DRANOREXSerial(ohne);
                Assert.False(keine.HasEnthalpieHru || keine.HasPreHeaterOnSSR || keine.HasPostHeaterOnSSR || keine.HasPostHeaterOnZP1);
            }
        }
    }
}
