/*
 * AddParameterListElement collects entries in order. CreateProtocollPdfAndDataset then draws a
 * header from Abschluss, the notes, and one line per entry with a value. It saves the PDF,
 * re-reads every device parameter and writes them as a dataset. Dokument, Seite and PositionY are
 * shared drawing state: NeueSeite must set up a page before any Zeile call, and each Zeile moves
 * PositionY down by one line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using HERMES.Interface;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using VelraLix.Model;

namespace VelraLix.Generic
{
    /// <summary>
    /// Schreibt das Inbetriebnahme- oder Wartungsprotokoll als PDF und den Datensatz des Geräts in
    /// einen Ordner. Die Dateinamen tragen Datum und Uhrzeit, so überschreibt kein Protokoll ein
    /// früheres.
    /// </summary>
    public class ProtocollGenerator
    {
        /// <summary>
        /// Rand is the margin in points at the top and bottom, and the x position of the first
        /// column.
        /// </summary>
        private const double Rand = 50;
        private const double Zeilenhoehe = 16;

        private Device Device;
        private string Ordner;
        private ParameterInbetriebnahmeAbschluss Abschluss;
        private List<ParameterBase> ParameterListe = new List<ParameterBase>();

        private PdfDocument Dokument;
        private XGraphics Seite;
        private double PositionY;

        public ProtocollGenerator(Device dev, string ordner, ParameterInbetriebnahmeAbschluss abschluss)
        {
            Device = dev;
            Ordner = ordner;
            Abschluss = abschluss;
        }

        public void AddParameterListElement(ParameterBase para)
        {
            ParameterListe.Add(para);
        }

        public void CreateProtocollPdfAndDataset()
        {
            DateTime jetzt = DateTime.Now;
            // Both files use the same timestamp, so a PDF and its dataset pair up. The name uses
            // hyphens rather than colons, since colons are not allowed in Windows file names.
            string zeitstempel = jetzt.ToString("yyyy-MM-dd_HH-mm-ss");
            string titel = Abschluss.IstInbetriebnahme ? "Inbetriebnahmeprotokoll" : "Wartungsprotokoll";

            // WinAnsi encoding covers Western European characters such as umlauts.
            XPdfFontOptions optionen = new XPdfFontOptions(PdfFontEncoding.WinAnsi);
            XFont titelSchrift = new XFont("Arial", 16, XFontStyle.Bold, optionen);
            XFont schrift = new XFont("Arial", 10, XFontStyle.Regular, optionen);

            Dokument = new PdfDocument();
            // The first page must exist before Zeile, which reads Seite.
            NeueSeite();

            Zeile(titel, titelSchrift);
            Zeile("Datum: " + jetzt.ToString("dd.MM.yyyy HH:mm"), schrift);
            // Advancing PositionY without drawing leaves a blank line between sections.
            PositionY += Zeilenhoehe;

            Zeile("Projekt: " + Abschluss.Projekt.Name + ", Nr. " + Abschluss.Projekt.Nummer, schrift);
            Zeile(KontaktZeile("Planer", Abschluss.Planer), schrift);
            Zeile(KontaktZeile("Installateur", Abschluss.Installateur), schrift);
            Zeile(KontaktZeile("Kunde", Abschluss.Kunde), schrift);
            PositionY += Zeilenhoehe;

            Zeile("Notizen:", schrift);
            // Null notes become one empty line. Splitting on '\n' and trimming '\r' handles both
            // Windows and Unix line endings.
            foreach (string notiz in (Abschluss.Notizen ?? "").Split('\n'))
            {
                Zeile(notiz.TrimEnd('\r'), schrift);
            }
            PositionY += Zeilenhoehe;

            // Gruppen tragen keinen Wert und erscheinen nicht.
            foreach (ParameterBase para in ParameterListe)
            {
                // Value is used rather than RawValue, so subclasses' formatted text is printed.
                string wert = para.Value;
                if (!String.IsNullOrEmpty(wert))
                {
                    Zeile(para.Name, schrift, wert);
                }
            }

            // NeueSeite disposes the graphics of earlier pages; the last page's graphics is
            // disposed here, before saving.
            Seite.Dispose();
            Dokument.Save(Path.Combine(Ordner, titel + "_" + zeitstempel + ".pdf"));

            // True re-reads every parameter, so the dataset holds current device values rather
            // than values cached earlier.
            Device.ReadAllParameterValues(true);
            Device.WriteToFile(Path.Combine(Ordner, "Datensatz_" + zeitstempel + ".xml"));
        }

        private static string KontaktZeile(string rolle, InbetriebnameKontakt kontakt)
        {
            // Null fields concatenate as empty text; a null contact throws.
            return rolle + ": " + kontakt.Name + ", " + kontakt.Adresse + ", Tel. " + kontakt.Telefon;
        }

        private void NeueSeite()
        {
            // On the first call there is no page yet, so the null-conditional skips Dispose.
            Seite?.Dispose();
            Seite = XGraphics.FromPdfPage(Dokument.AddPage());
            PositionY = Rand;
        }

        /// <summary>
        /// Eine Zeile, mit wert in der zweiten Spalte; am Seitenende beginnt eine neue Seite.
        /// </summary>
        private void Zeile(string text, XFont schrift, string wert = null)
        {
            // Example: on a page 842 points high, a new page starts once PositionY passes 792.
            if (PositionY > Seite.PageSize.Height - Rand)
            {
                NeueSeite();
            }
            Seite.DrawString(text ?? "", schrift, XBrushes.Black, new XPoint(Rand, PositionY));
            if (wert != null)
            {
                // The value column starts at x 300, whatever the width of the name.
                Seite.DrawString(wert, schrift, XBrushes.Black, new XPoint(300, PositionY));
            }
            PositionY += Zeilenhoehe;
        }
    }
}
