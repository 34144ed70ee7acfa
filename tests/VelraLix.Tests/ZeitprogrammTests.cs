/*
 * Tests reading, writing and drawing the week schedule held in parameter 549 through
 * ParameterScheduleEdit. The parameter holds 21 uints per program and three per day, so program 1,
 * day d starts at index 21 + 3d. A day's first segment sits in the low 16 bits of that day's first
 * uint, with the start in the low byte and the mode in the next. A read fills both programs into
 * ZeitprogrammDaten. A write copies the StoreZp day onto the selected days of the named program.
 * The graph turns one day into segment curves.
 */
using System.Linq;
using Xunit;
using HERMES.Interface;
using VelraLix.Generic;
using VelraLix.Model;
using static VelraLix.Tests.Umgebung;

namespace VelraLix.Tests
{
    /// <summary>
    /// Wochenprogramm in Parameter 549: zwei Programme, je 7 Tage zu 6 Segmenten aus 2 Bytes.
    /// </summary>
    public class ZeitprogrammTests
    {
        // Tag des mitgelieferten Datensatzes: 06:00 Normalbetrieb, 22:00 Economy.
        const uint Tag = 22544408;

        /// <summary>
        /// Builds an editor with seven day entries keyed "0" to "6"; a day is selected when its key
        /// is in gewaehlt.
        /// </summary>
        static ParameterScheduleEdit Zeitprogramm(string identifier, params string[] gewaehlt)
        {
            return new ParameterScheduleEdit
            {
                Identifier = identifier,
                StoreZp = new ZeitprogrammEdit(),
                ParameterStatesSelection = Enumerable.Range(0, 7)
                    .Select(i => new ParameterValueStateSelection { Key = i.ToString(), Value = "Tag " + i, Selected = gewaehlt.Contains(i.ToString()) })
                    .ToList()
            };
        }

        [Fact]
        public void ReadFromDevice_VerteiltBeideProgramme()
        {
            Device dev = Geraet();
            // 32 | 5 << 8 is 1312 and goes to index 27, which is program 1, day 2 (21 + 2 × 3).
            dev.Parameters[549].WriteToDevice(32u | 5u << 8, 27);
            ParameterScheduleEdit zp = Zeitprogramm("Regelzeitprogramm");

            zp.ReadFromDevice(dev, new ParameterCrawler(dev));

            // Segment 1 of program 0, day 2 comes from the preset dataset and shows that the first
            // program was read as well.
            ZeitProgrammSegment segment = zp.ZeitprogrammDaten.ZpType[0].Tag[2].Segment[1];
            Assert.Equal(new byte[] { 88, 1 }, new[] { segment.StartZeit, segment.ZpModus });
            segment = zp.ZeitprogrammDaten.ZpType[1].Tag[2].Segment[0];
            Assert.Equal(new byte[] { 32, 5 }, new[] { segment.StartZeit, segment.ZpModus });
        }

        [Fact]
        public void WriteToDevice_KopiertDenTagAufDieGewaehltenTageDesProgramms()
        {
            Device dev = Geraet();
            ParameterScheduleEdit zp = Zeitprogramm("Komfortzeitprogramm");
            // Days 1 and 3 are selected; day 2 stays unselected to check that the write leaves it
            // alone.
            zp.StoreZp.AuswahlTage[1] = true;
            zp.StoreZp.AuswahlTage[3] = true;
            zp.StoreZp.Tag.Segment[0].StartZeit = 40;
            zp.StoreZp.Tag.Segment[0].ZpModus = 4;

            zp.WriteToDevice(dev);

            uint[] werte = dev.Parameters[549].ReadFromDevice<uint>();
            // 40 | 4 << 8 is 1064 at index 24, day 1 of program 1. The day's other two uints
            // become 0 because the fresh StoreZp day has empty remaining segments.
            Assert.Equal(new uint[] { 1064, 0, 0 }, werte.Skip(24).Take(3));
            Assert.Equal(new uint[] { 1064, 0, 0 }, werte.Skip(30).Take(3));
            // Day 2 of program 1 and day 1 of program 0 keep the preset day, so the write changes
            // only the selected days of the Komfortzeitprogramm program.
            Assert.Equal(new uint[] { Tag, 0, 0 }, werte.Skip(27).Take(3));
            Assert.Equal(new uint[] { Tag, 0, 0 }, werte.Skip(3).Take(3));
        }

        [Fact]
        public void CreateGraphDataFromSchedule_ZeichnetSegmentBisZumNaechstenStart()
        {
            ParameterScheduleEdit zp = Zeitprogramm("Regelzeitprogramm");
            ZeitprogrammTag tag = new ZeitprogrammTag();
            tag.Segment[0].StartZeit = 24;
            tag.Segment[0].ZpModus = 2;
            tag.Segment[1].StartZeit = 88;
            tag.Segment[1].ZpModus = 5;

            zp.CreateGraphDataFromSchedule(tag);

            // Start times count quarter hours: 24 × 15 = 360 and 88 × 15 = 1320 minutes. Each
            // segment becomes a rectangle from its start to the next start, and the last one ends
            // at 1440.
            Assert.Equal(new[] { 360, 360, 1320, 1320 }, zp.ZpGraphDataSeg1.Select(x => x.IndependentValue));
            Assert.Equal(new[] { 0, 2, 2, 0 }, zp.ZpGraphDataSeg1.Select(x => x.DependentValue));
            Assert.Equal(new[] { 1320, 1320, 1440, 1440 }, zp.ZpGraphDataSeg2.Select(x => x.IndependentValue));
            // Mode 5 is drawn at height 3 and gets the zone 1 style.
            Assert.Equal(new[] { 0, 3, 3, 0 }, zp.ZpGraphDataSeg2.Select(x => x.DependentValue));
            Assert.Equal(ZpDisplayStyle.ZpDisplayStyleZone1, zp.ZpGraphDataSeg2Style);
            // The third segment is unused, so its curve holds only zero points.
            Assert.All(zp.ZpGraphDataSeg3, x => Assert.Equal(0, x.IndependentValue + x.DependentValue));
        }

        [Fact]
        public void Tagesauswahl_AlsFelderUndLoeschen()
        {
            ParameterScheduleEdit zp = Zeitprogramm("Regelzeitprogramm", "1", "3");

            // Selected keys "1" and "3" map to positions 1 and 3 of the array.
            Assert.Equal(new[] { false, true, false, true, false, false, false }, zp.AuswahlTageBoolean);

            zp.ClearSelection();
            Assert.DoesNotContain(zp.ParameterStatesSelection, x => x.Selected);
            Assert.Equal(ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION, zp.ViewState);
            // Ohne gewählten Tag zeigt das Programm den Tag 0.
            Assert.Same(zp.ZeitprogrammDaten.ZpType[0].Tag[0].Segment[0], zp.AktuellesSegment1);
        }
    }
}
