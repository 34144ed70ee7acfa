/*
 * Tests loading parameter definitions from a folder or from an encrypted zip package, writing them
 * back, and connecting a device through Model.Initialize. They also cover the cycle that copies
 * device values into the entries and sets their visibility and enabled state. Each test builds its
 * definitions from XML fragments, which the Umgebung helpers wrap into a file in a fresh temporary
 * folder before a Model is loaded from there. Tests that need a device call Verbinde only after
 * loading, so that Initialize sees the entries. Results of the cycle are polled with WarteBis
 * instead of being read right after Initialize returns.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;
using HERMES.Interface;
using VelraLix.Model;
using static VelraLix.Tests.Umgebung;

namespace VelraLix.Tests
{
    /// <summary>
    /// Definitionen laden und schreiben, Gerät verbinden, Zyklus, Schreiben über das Model.
    /// </summary>
    public class ModelTests
    {
        /// <summary>
        /// Float entry at ParaId 550 whose visibility depends only on the identifier ServiceMode,
        /// with no ParaId. With the shipped device it reads as 21.5 and stays hidden while the
        /// model is not in service mode.
        /// </summary>
        const string Temperatur = "<ParameterBase xsi:type=\"ParameterFloat\"><Name>Temperatur</Name><ParaId>550</ParaId><Format>{0:0.0}</Format>"
            + "<VisibilityDependency><ParameterVisibilityDependency><Identifier>ServiceMode</Identifier></ParameterVisibilityDependency></VisibilityDependency>"
            + "</ParameterBase>";
        /// <summary>
        /// Multi-state entry at ParaId 226 with two states, enabled only when ParaId 229 holds 1.
        /// With the shipped device the tests expect it to show "Stufe 2" and to be disabled.
        /// </summary>
        const string Stufe = "<ParameterBase xsi:type=\"ParameterMultiState\"><Name>Stufe</Name><ParaId>226</ParaId>"
            + "<EnabledDependency><ParameterVisibilityDependency><Identifier>Intensiv</Identifier><ParaId>229</ParaId><Value>1</Value></ParameterVisibilityDependency></EnabledDependency>"
            + "<ParameterStates><ParameterValueState><Key>1</Key><Value>Stufe 1</Value></ParameterValueState>"
            + "<ParameterValueState><Key>2</Key><Value>Stufe 2</Value></ParameterValueState></ParameterStates></ParameterBase>";

        /// <summary>
        /// The text file in the same folder must not break loading or add an entry. Entries keep
        /// their file order. Every dependency found in an entry, visibility or enabled, is
        /// collected into VisibilityDependencyList in the same order.
        /// </summary>
        [Fact]
        public void ReadFromDir_LiestKlassenUndAbhaengigkeiten_UndUebergehtAndereDateien()
        {
            string ordner = NeuerOrdner();
            File.WriteAllText(Path.Combine(ordner, "Definitionen.xml"), Definitionen(Temperatur + Stufe));
            File.WriteAllText(Path.Combine(ordner, "Notiz.txt"), "keine Definition");

            Model.Model model = Model.Model.ReadFromDir(ordner);

            Assert.IsType<ParameterFloat>(model.CompleteParameterList[0]);
            Assert.IsType<ParameterMultiState>(model.CompleteParameterList[1]);
            Assert.Equal(2, model.CompleteParameterList.Count);
            Assert.Equal(new[] { "ServiceMode", "Intensiv" }, model.VisibilityDependencyList.Select(x => x.Identifier));
        }

        /// <summary>
        /// The package is the definitions as the only entry of a zip archive, with the archive
        /// bytes AES-encrypted. A file that is not such a package must give an empty model instead
        /// of an exception.
        /// </summary>
        [Fact]
        public void ReadFromFile_LiestVerschluesseltesPaket_UndGibtSonstLeeresModel()
        {
            string ordner = NeuerOrdner();
            string paket = Path.Combine(ordner, "Definitionen.pkg");
            using (MemoryStream zip = new MemoryStream())
            {
                // leaveOpen true keeps the memory stream usable after the archive is disposed.
                // Disposing the archive writes its central directory, so zip.ToArray has to come
                // after this block.
                using (ZipArchive archiv = new ZipArchive(zip, ZipArchiveMode.Create, true))
                using (Stream eintrag = archiv.CreateEntry("Definitionen.xml").Open())
                {
                    // The entry is written as UTF-7; the test passes only if ReadFromFile decodes
                    // the entry with the same encoding.
                    byte[] text = Encoding.UTF7.GetBytes(Definitionen(Temperatur + Stufe));
                    eintrag.Write(text, 0, text.Length);
                }
                // AesCryptoServiceProvider defaults to CBC mode with PKCS7 padding, so
                // TransformFinalBlock pads the archive up to a whole number of 16-byte blocks.
                AesCryptoServiceProvider aes = new AesCryptoServiceProvider();
                // Key and IV must be 32 and 16 bytes long and must match what ReadFromFile
                // decrypts with, or the package reads as empty.
                aes.Key = Encoding.ASCII.GetBytes("PLACEHOLDER_KEY_32_BYTES_LONG___");
                aes.IV = Encoding.ASCII.GetBytes("PLACEHOLDER_IV16");
                byte[] klar = zip.ToArray();
                File.WriteAllBytes(paket, aes.CreateEncryptor().TransformFinalBlock(klar, 0, klar.Length));
            }

            Model.Model model = Model.Model.ReadFromFile(paket);

            Assert.Equal(new[] { "Temperatur", "Stufe" }, model.CompleteParameterList.Select(x => x.Name));
            Assert.Equal(2, model.VisibilityDependencyList.Count);
            // Plain text in place of the package makes decryption or unzipping fail; the test
            // expects an empty parameter list in that case.
            File.WriteAllText(paket, "kein Paket");
            Assert.Empty(Model.Model.ReadFromFile(paket).CompleteParameterList);
        }

        /// <summary>
        /// Round trip: the file from WriteToFile, placed alone in a new folder, must read back
        /// through ReadFromDir with names, state texts and dependencies intact.
        /// </summary>
        [Fact]
        public void WriteToFile_SchreibtWasReadFromDirZurueckliest()
        {
            Model.Model model = LadeModel(Temperatur + Stufe);
            string ordner = NeuerOrdner();

            model.WriteToFile(Path.Combine(ordner, "Kopie.xml"));
            Model.Model kopie = Model.Model.ReadFromDir(ordner);

            Assert.Equal(new[] { "Temperatur", "Stufe" }, kopie.CompleteParameterList.Select(x => x.Name));
            Assert.Equal("Stufe 2", ((ParameterMultiState)kopie.CompleteParameterList[1]).ParameterStates[1].Value);
            Assert.Equal(2, kopie.VisibilityDependencyList.Count);
        }

        /// <summary>
        /// Uses the definitions copied next to the test binaries. Connecting them to the device
        /// that FindDevice returns must keep all six entries, since Initialize removes entries the
        /// device cannot serve.
        /// </summary>
        [Fact]
        public void MitgelieferteDefinitionen_BleibenAmMitgeliefertenGeraetVollstaendig()
        {
            Model.Model model = Model.Model.ReadFromDir(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Parameterdefinitionen"));
            Assert.Equal(6, model.CompleteParameterList.Count);

            HERMESParaInterface paraInterface = new HERMESParaInterface();
            // The variable is cleared before FindDevice so the run does not depend on a value set
            // outside the test.
            Environment.SetEnvironmentVariable("HERMES_DATENSATZ", null);
            model.Initialize(paraInterface, paraInterface.FindDevice());

            Assert.Equal(6, model.CompleteParameterList.Count);
        }

        /// <summary>
        /// Initialize must drop the entry whose ParaId 7777 the device lacks, and the one at SubId
        /// 1 of ParaId 550. It must keep the error entry at SubId 9 of 987, the group with no
        /// ParaId, and the entry that only depends on 7777.
        /// </summary>
        [Fact]
        public void Initialize_VerwirftUnbekannteEintraege_UndZyklusZeigtGeraetewerte()
        {
            Model.Model model = LadeModel(Temperatur + Stufe
                + "<ParameterBase xsi:type=\"ParameterFloat\"><Name>Fehlt</Name><ParaId>7777</ParaId></ParameterBase>"
                + "<ParameterBase xsi:type=\"ParameterFloat\"><Name>ZuWeit</Name><ParaId>550</ParaId><SubId>1</SubId></ParameterBase>"
                + "<ParameterBase xsi:type=\"ReadOnlyParameterError\"><Name>Fehlerstapel</Name><ParaId>987</ParaId><SubId>9</SubId></ParameterBase>"
                + "<ParameterBase xsi:type=\"ParameterGroup\"><Name>Gruppe</Name></ParameterBase>"
                + "<ParameterBase xsi:type=\"ParameterFloat\"><Name>Abhaengig</Name><VisibilityDependency><ParameterVisibilityDependency>"
                + "<Identifier>Fehlt</Identifier><ParaId>7777</ParaId></ParameterVisibilityDependency></VisibilityDependency></ParameterBase>");
            ParameterMultiState stufe = Eintrag<ParameterMultiState>(model, "Stufe");
            ParameterFloat temperatur = Eintrag<ParameterFloat>(model, "Temperatur");

            // Verbinde runs after both entries are fetched, so the references point at the objects
            // the cycle updates.
            Verbinde(model);

            Assert.Equal(new[] { "Temperatur", "Stufe", "Fehlerstapel", "Gruppe", "Abhaengig" }, model.CompleteParameterList.Select(x => x.Name));
            // Waits for the first cycle: Stufe shows the text for its device key, and Temperatur
            // holds the raw device text. Both dependencies come out false, so Stufe is disabled
            // and Temperatur hidden.
            Assert.True(WarteBis(() => stufe.Value == "Stufe 2" && temperatur.RawValue == "21.5" && !stufe.IsElementEnabled && !temperatur.IsElementVisible));
            // Eine Abhängigkeit auf einen Parameter, den das Gerät nicht hat, verwirft im Zyklus nur
            // diesen Eintrag, nicht die Gruppe mit derselben ParaId 0.
            Assert.True(WarteBis(() => model.CompleteParameterList.All(x => x.Name != "Abhaengig")));
            // The remaining entries keep their order after the removal.
            Assert.Equal(new[] { "Temperatur", "Stufe", "Fehlerstapel", "Gruppe" }, model.CompleteParameterList.Select(x => x.Name));
        }

        /// <summary>
        /// Each row gives the dependency's identifier, ParaId and value, the model's service and
        /// OEM flags, and the visibility the cycle must set. TestTrue is visible with no mode set,
        /// ServiceMode needs IsService, and OemMode stays hidden with only IsService. Betriebsart
        /// compares ParaId 522 with the value, matching for 2 but not for 3.
        /// </summary>
        [Theory]
        [InlineData("TestTrue", 0, null, false, false, true)]
        [InlineData("ServiceMode", 0, null, true, false, true)]
        [InlineData("OemMode", 0, null, true, false, false)]
        [InlineData("Betriebsart", 522, "2", false, false, true)]
        [InlineData("Betriebsart", 522, "3", false, false, false)]
        public void Abhaengigkeit_BestimmtSichtbarkeitImZyklus(string identifier, int paraId, string wert, bool service, bool oem, bool sichtbar)
        {
            Model.Model model = LadeModel("<ParameterBase xsi:type=\"ParameterFloat\"><Name>Eintrag</Name><ParaId>550</ParaId>"
                + "<VisibilityDependency><ParameterVisibilityDependency><Identifier>" + identifier + "</Identifier><ParaId>" + paraId + "</ParaId><Value>" + wert + "</Value>"
                + "</ParameterVisibilityDependency></VisibilityDependency></ParameterBase>");
            ParameterBase eintrag = model.CompleteParameterList[0];
            // The entry starts with the opposite visibility, so only a cycle that actually set it
            // can pass.
            eintrag.IsElementVisible = !sichtbar;
            // The flags are set before Verbinde, so the first cycle already sees them.
            model.IsService = service;
            model.IsOem = oem;

            Verbinde(model);

            Assert.True(WarteBis(() => eintrag.IsElementVisible == sichtbar));
        }

        /// <summary>
        /// Each entry type must write its raw value to its own ParaId and SubId, for example SubId
        /// 4 for the float and SubId 2 of 250 for the virtual entry. The string entry is set
        /// through SelectedValue rather than RawValue.
        /// </summary>
        [Fact]
        public void WriteParameterToDevice_SchreibtAnParaIdUndSubId()
        {
            Model.Model model = LadeModel(
                "<ParameterBase xsi:type=\"ParameterFloat\"><Name>Float</Name><ParaId>92</ParaId><SubId>4</SubId></ParameterBase>"
                + "<ParameterBase xsi:type=\"ParameterBinary\"><Name>Binaer</Name><ParaId>229</ParaId></ParameterBase>"
                + "<ParameterBase xsi:type=\"ParameterMultiState\"><Name>Auswahl</Name><ParaId>522</ParaId></ParameterBase>"
                + "<ParameterBase xsi:type=\"ParameterString\"><Name>Text</Name><ParaId>94</ParaId></ParameterBase>"
                + "<ParameterBase xsi:type=\"ParameterVirtualMultiState\"><Name>Reset</Name><ParaId>250</ParaId><SubId>2</SubId><Identifier>WebserverReset</Identifier></ParameterBase>");
            Device dev = Verbinde(model);

            model.CompleteParameterList[0].RawValue = "45";
            model.CompleteParameterList[1].RawValue = "1";
            model.CompleteParameterList[2].RawValue = "4";
            ((ParameterString)model.CompleteParameterList[3]).SelectedValue = "VLX2026B0002";
            model.CompleteParameterList[4].RawValue = "1";
            // ToList loops over a snapshot, so a write that changes the list does not disturb the
            // loop. The explicit EditableParameterBase type casts each entry, which requires all
            // five to be of that type.
            foreach (EditableParameterBase para in model.CompleteParameterList.ToList())
            {
                model.WriteParameterToDevice(para);
            }

            Assert.Equal("45", dev.Parameters[92].ReadFromDevice<string>(4));
            Assert.Equal("1", dev.Parameters[229].ReadFromDevice<string>(0));
            Assert.Equal("4", dev.Parameters[522].ReadFromDevice<string>(0));
            Assert.Equal("VLX2026B0002", dev.Parameters[94].ReadFromDevice<string>(0));
            Assert.Equal("1", dev.Parameters[250].ReadFromDevice<string>(2));
        }

        /// <summary>
        /// Flash storage writes 1 and NVRAM storage writes 2 into SubId 0 of ParaId 4. No
        /// definitions are needed; Verbinde only gives the model a device.
        /// </summary>
        [Fact]
        public void StoreParameter_SchreibtFunktionInParameter4()
        {
            Model.Model model = new Model.Model();
            Device dev = Verbinde(model);

            model.StoreParameterToFlash();
            Assert.Equal("1", dev.Parameters[4].ReadFromDevice<string>(0));
            model.StoreParameterToNVRam();
            Assert.Equal("2", dev.Parameters[4].ReadFromDevice<string>(0));
        }

        /// <summary>
        /// Code 4711 sets service mode at once, while the service-only entry becomes visible only
        /// through the cycle. A wrong code such as 4712 clears both modes again.
        /// </summary>
        [Fact]
        public void CodeInput_SchaltetServicemodusMitRichtigemCode()
        {
            Model.Model model = LadeModel(Temperatur
                + "<ParameterBase xsi:type=\"ParameterCodeInput\"><Name>Code</Name><ServiceCode>4711</ServiceCode><OemCode>0815</OemCode></ParameterBase>");
            ParameterCodeInput code = Eintrag<ParameterCodeInput>(model, "Code");
            ParameterBase nurService = Eintrag<ParameterBase>(model, "Temperatur");
            Verbinde(model);
            Assert.True(WarteBis(() => !nurService.IsElementVisible));

            code.RawValue = "4711";
            model.WriteParameterToDevice(code);

            Assert.True(model.IsService);
            Assert.False(model.IsOem);
            Assert.True(WarteBis(() => nurService.IsElementVisible));

            code.RawValue = "4712";
            model.WriteParameterToDevice(code);

            Assert.False(model.IsService);
            Assert.False(model.IsOem);
        }
    }
}
