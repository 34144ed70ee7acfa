/*
 * Tests the commissioning protocol. ProtocollGenerator writes a PDF and a device data set into a
 * folder, and a new ParameterInbetriebnahmeAbschluss takes its notes from the application
 * settings. The PDF is checked by collecting every string operand from each page's content, so
 * each shown text piece is its own line.
 */
using System.IO;
using System.Linq;
using System.Text;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.Content;
using PdfSharpCore.Pdf.Content.Objects;
using PdfSharpCore.Pdf.IO;
using Xunit;
using HERMES.Interface;
using VelraLix.Generic;
using VelraLix.Model;
using VelraLix.Properties;
using static VelraLix.Tests.Umgebung;

namespace VelraLix.Tests
{
    public class ProtokollTests
    {
        /// <summary>
        /// Text-showing operators carry their strings as operands, sometimes nested in arrays, so
        /// operands and sequences are both searched recursively.
        /// </summary>
        static void SammleText(CObject inhalt, StringBuilder text)
        {
            if (inhalt is CString zeichen)
                text.AppendLine(zeichen.Value);
            else if (inhalt is CSequence folge)
                foreach (CObject teil in folge) SammleText(teil, text);
            else if (inhalt is COperator befehl)
                foreach (CObject teil in befehl.Operands) SammleText(teil, text);
        }

        /// <summary>
        /// The group entry must not appear in the PDF, while the float shows its name and formatted
        /// value. The data set written next to it must hold the same ParaIds as the device.
        /// </summary>
        [Fact]
        public void CreateProtocollPdfAndDataset_SchreibtPdfUndDatensatz()
        {
            Device dev = Geraet();
            ParameterInbetriebnahmeAbschluss abschluss = new ParameterInbetriebnahmeAbschluss { Notizen = "Filter neu" };
            abschluss.Kunde.Name = "Familie Berger";
            abschluss.Projekt.Name = "Neubau Lindenweg";
            string ordner = NeuerOrdner();
            ProtocollGenerator generator = new ProtocollGenerator(dev, ordner, abschluss);
            generator.AddParameterListElement(new ParameterGroup { Name = "Gruppe" });
            generator.AddParameterListElement(new ParameterFloat { Name = "Zuluft", Format = "{0:0} m3/h", RawValue = "120" });

            generator.CreateProtocollPdfAndDataset();

            // Single requires exactly one file per pattern; the part of the name after the
            // underscore is not checked.
            string pdf = Directory.GetFiles(ordner, "Inbetriebnahmeprotokoll_*.pdf").Single();
            StringBuilder text = new StringBuilder();
            foreach (PdfPage seite in PdfReader.Open(pdf, PdfDocumentOpenMode.ReadOnly).Pages)
                SammleText(ContentReader.ReadContent(seite), text);
            Assert.Contains("Kunde: Familie Berger", text.ToString());
            Assert.Contains("Zuluft", text.ToString());
            Assert.Contains("120 m3/h", text.ToString());
            Assert.DoesNotContain("Gruppe", text.ToString());
            Assert.Contains("Filter neu", text.ToString());

            Device datensatz = Device.ReadFromFile(Directory.GetFiles(ordner, "Datensatz_*.xml").Single());
            Assert.Equal(dev.Parameters.Keys, datensatz.Parameters.Keys);
        }

        [Fact]
        public void NeuerAbschluss_BeginntInAuswahlMitNotizenAusEinstellung()
        {
            // The setting is process-wide, so it is cleared again in finally and does not reach
            // other tests.
            Settings.Default.NotizenIBS = "Anlage gespült";
            try
            {
                ParameterInbetriebnahmeAbschluss abschluss = new ParameterInbetriebnahmeAbschluss();

                Assert.Equal("Anlage gespült", abschluss.Notizen);
                Assert.Equal(InbetriebnahmeViewState.InbetriebnahmeViewState_Auswahl, abschluss.ViewState);
            }
            finally
            {
                Settings.Default.NotizenIBS = "";
            }
        }
    }
}
