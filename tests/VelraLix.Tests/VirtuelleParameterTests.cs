/*
 * Tests entries selected by Identifier or ParameterCommand whose WriteToDevice sets ParaIds other
 * than their own, often several at once. Each test takes a fresh device and sometimes presets
 * ParaIds to a known value. It then writes through the entry and reads the affected ParaIds back
 * as text with Wert.
 */
using System;
using System.Linq;
using Xunit;
using HERMES.Interface;
using VelraLix.Model;
using static VelraLix.Tests.Umgebung;

namespace VelraLix.Tests
{
    /// <summary>
    /// Startseite, Servicefunktionen und EnOcean: was WriteToDevice in das Gerät schreibt.
    /// </summary>
    public class VirtuelleParameterTests
    {
        static string Wert(Device dev, UInt16 paraId, UInt16 subId = 0)
        {
            return dev.Parameters[paraId].ReadFromDevice<string>(subId);
        }

        /// <summary>
        /// ParaId defaults to 0 for identifiers whose targets the test checks at fixed ParaIds.
        /// </summary>
        static void Schreibe(Device dev, string identifier, string wert, UInt16 paraId = 0)
        {
            new ParameterVirtualMultiState { Identifier = identifier, RawValue = wert, ParaId = paraId }.WriteToDevice(dev);
        }

        [Fact]
        public void Startseite_SchreibtBetriebsartStufeUndJahreszeit()
        {
            Device dev = Geraet();
            // 229 is preset to 1 so the reset to 0 by the operating-mode write can be seen.
            dev.WriteToDevice(229, 0, "1");

            Schreibe(dev, "HomeBetriebsart", "3");
            Assert.Equal("0", Wert(dev, 229));
            Assert.Equal("3", Wert(dev, 522));

            // Level 5 is stored as 229 = 1 with 225 = 2, while level 3 is stored as 229 = 0 with
            // 225 = 3.
            Schreibe(dev, "HomeLuftstufe", "5");
            Assert.Equal("1", Wert(dev, 229));
            Assert.Equal("2", Wert(dev, 225));
            Schreibe(dev, "HomeLuftstufe", "3");
            Assert.Equal("0", Wert(dev, 229));
            Assert.Equal("3", Wert(dev, 225));

            Schreibe(dev, "HomeJahreszeit", "1");
            Assert.Equal("1", Wert(dev, 523));

            // CheckEcoBeforeChange is expected to be true for raw value 4 and false for 2.
            ParameterVirtualMultiStateBetriebsart betriebsart = new ParameterVirtualMultiStateBetriebsart { RawValue = "4" };
            Assert.True(betriebsart.CheckEcoBeforeChange());
            betriebsart.RawValue = "2";
            Assert.False(betriebsart.CheckEcoBeforeChange());
        }

        [Fact]
        public void Service_FilterQuittierenUndEnOceanLoeschen()
        {
            Device dev = Geraet();
            // Nonzero presets let the reset to 0 be observed. EnOceanDeleteAll must zero every
            // SubId of ParaIds 987 to 995.
            dev.WriteToDevice(243, 0, "1");
            dev.WriteToDevice(987, 3, "12345");

            Schreibe(dev, "Geraetefilter", "0", 243);
            Schreibe(dev, "EnOceanDeleteAll", "1");

            Assert.Equal("0", Wert(dev, 243));
            for (UInt16 para = 987; para <= 995; para++)
                Assert.All(dev.Parameters[para].ReadFromDevice<string>(), x => Assert.Equal("0", x));
        }

        [Fact]
        public void EnOceanAnlernmodus_SendetBefehle()
        {
            Device dev = Geraet();
            // SwitchLearnMode toggles: it writes 1 to 981 while IsLearnmodeActive is false and 0
            // while it is true.
            ParameterEnOceanAnlernmodus anlernen = new ParameterEnOceanAnlernmodus { ParameterCommand = "SwitchLearnMode" };
            anlernen.WriteToDevice(dev);
            Assert.Equal("1", Wert(dev, 981));
            anlernen.IsLearnmodeActive = true;
            anlernen.WriteToDevice(dev);
            Assert.Equal("0", Wert(dev, 981));

            // 982 is preset to 99 so the clearing of 982 to 986 by DropLastReceivedData can be
            // seen; 981 ends at 1.
            dev.WriteToDevice(982, 0, "99");
            anlernen.ParameterCommand = "DropLastReceivedData";
            anlernen.WriteToDevice(dev);
            Assert.Equal(new[] { "1", "0", "0", "0", "0", "0" }, new UInt16[] { 981, 982, 983, 984, 985, 986 }.Select(x => Wert(dev, x)));

            anlernen.ParameterCommand = "SaveDeviceData";
            anlernen.WriteToDevice(dev);
            Assert.Equal("1", Wert(dev, 1006));

            anlernen.ParameterCommand = "SubmitEEpData";
            // The device keeps values as text via Convert.ToString, so 0xA5 reads back as "165".
            anlernen.SelectedEEpRORG = 0xA5;
            anlernen.SelectedEEpFUNC = 2;
            anlernen.SelectedEEpTYP = 5;
            anlernen.WriteToDevice(dev);
            Assert.Equal(new[] { "165", "2", "5" }, new UInt16[] { 983, 984, 985 }.Select(x => Wert(dev, x)));

            anlernen.ParameterCommand = "SubmitSensorName";
            anlernen.SelectedSensorValue = new ParameterValueState { Key = "3" };
            anlernen.WriteToDevice(dev);
            Assert.Equal("3", Wert(dev, 986));
        }

        [Fact]
        public void EnOceanAnlernmodus_WertNachZustand()
        {
            // Value follows ParameterStates, but a disabled entry shows "-".
            ParameterEnOceanAnlernmodus anlernen = new ParameterEnOceanAnlernmodus
            {
                ParameterStates = new[] { new ParameterValueState { Key = "0", Value = "Aus" }, new ParameterValueState { Key = "1", Value = "Ein" } }.ToList(),
                RawValue = "1"
            };
            Assert.Equal("Ein", anlernen.Value);
            anlernen.IsElementEnabled = false;
            Assert.Equal("-", anlernen.Value);
        }

        [Fact]
        public void EnOceanGeraetBearbeiten_BenennenUndLoeschen()
        {
            Device dev = Geraet();
            ParameterEnOceanDeviceEdit geraet = new ParameterEnOceanDeviceEdit
            {
                SubId = 2,
                ParameterCommand = "SubmitSensorName",
                SelectedSensorValue = new ParameterValueState { Key = "4" }
            };

            // Renaming writes the selected key to SubId 2 of 991, the entry's own SubId; deleting
            // the entry at SubId 2 leaves 3 in 1007.
            geraet.WriteToDevice(dev);
            Assert.Equal("4", Wert(dev, 991, 2));

            geraet.ParameterCommand = "DeleteDevice";
            geraet.WriteToDevice(dev);
            Assert.Equal("3", Wert(dev, 1007));
        }
    }
}
