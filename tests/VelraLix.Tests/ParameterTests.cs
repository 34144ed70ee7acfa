/*
 * Tests single parameter classes: input checks through IDataErrorInfo, how raw text turns into the
 * displayed Value, and what date, time, IP and dependency-driven entries write to or read from a
 * device. Most objects are built in memory without a Model. Where a device is needed, it comes
 * from Umgebung.Geraet and is read back through Parameter.ReadFromDevice, which returns the values
 * as text.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using Xunit;
using HERMES.Interface;
using VelraLix.Generic;
using VelraLix.Model;
using VelraLix.Steuerelemente.Picker;
using static VelraLix.Tests.Umgebung;

namespace VelraLix.Tests
{
    /// <summary>
    /// Prüfung, Anzeige und Schreiben der einzelnen Parameterklassen am Gerät des Stand-ins.
    /// </summary>
    public class ParameterTests
    {
        /// <summary>
        /// Builds states from arguments that alternate key and text. ("0","Aus","1","Ein") gives
        /// keys 0 and 1. An odd count makes the index i + 1 run past the array.
        /// </summary>
        static List<ParameterValueState> Zustaende(params string[] schluesselUndText)
        {
            List<ParameterValueState> liste = new List<ParameterValueState>();
            for (int i = 0; i < schluesselUndText.Length; i += 2)
                liste.Add(new ParameterValueState { Key = schluesselUndText[i], Value = schluesselUndText[i + 1] });
            return liste;
        }

        /// <summary>
        /// Input below 10, above 30 or not a number reports an error under the InputValue key,
        /// disables OK and leaves RawValue empty. A valid 25 goes into RawValue and is shown
        /// through Format. Clearing IsElementEnabledStyle blanks the display.
        /// </summary>
        [Fact]
        public void ParameterFloat_PrueftEingabeGegenGrenzen()
        {
            ParameterFloat para = new ParameterFloat { MinValue = 10, MaxValue = 30, Format = "{0:0.0} °C" };
            IDataErrorInfo pruefung = para;

            para.InputValue = "9";
            Assert.StartsWith("Minimum von", pruefung["InputValue"]);
            Assert.False(para.IsOkButtonEnabled);
            para.InputValue = "31";
            Assert.StartsWith("Maximum von", pruefung["InputValue"]);
            para.InputValue = "abc";
            Assert.Equal("Es wurde eine ungültige Zahl eingegeben", pruefung["InputValue"]);
            Assert.Equal("", para.RawValue);

            para.InputValue = "25";
            Assert.Null(pruefung["InputValue"]);
            Assert.True(para.IsOkButtonEnabled);
            Assert.Equal("25", para.RawValue);
            Assert.Equal(String.Format("{0:0.0} °C", 25f), para.Value);
            para.IsElementEnabledStyle = false;
            Assert.Equal("", para.Value);
        }

        [Fact]
        public void BinaryUndMultiState_ZeigenIhrenZustand()
        {
            // A raw value of 2 still shows OnState, while an empty one shows OffState.
            ParameterBinary binaer = new ParameterBinary { OnState = "Ein", OffState = "Aus", RawValue = "2" };
            Assert.Equal("Ein", binaer.Value);
            binaer.RawValue = "";
            Assert.Equal("Aus", binaer.Value);

            // Raw value "01" shows the text of key 1, yet ActualState returns null for it. Unknown
            // key 7 shows "-" until ParameterDisplayStates supplies it, and ActualState then
            // returns that state too.
            ParameterMultiState auswahl = new ParameterMultiState { ParameterStates = Zustaende("0", "Aus", "1", "Ein"), RawValue = "01" };
            Assert.Equal("Ein", auswahl.Value);
            Assert.Null(auswahl.ActualState());
            auswahl.RawValue = "7";
            Assert.Equal("-", auswahl.Value);
            auswahl.ParameterDisplayStates = Zustaende("7", "Sonderbetrieb");
            Assert.Equal("Sonderbetrieb", auswahl.Value);
            Assert.Equal("Sonderbetrieb", auswahl.ActualState().Value);
        }

        /// <summary>
        /// The dependency compares SubId 0 of ParaId 229 with 1. After the device value is set, the
        /// test runs one crawler pass before reading again, and only then does ShowMessage turn
        /// true.
        /// </summary>
        [Fact]
        public void MultiStateWithEnterMsg_ZeigtMeldungNachAbhaengigkeit()
        {
            Device dev = Geraet();
            ParameterCrawler crawler = new ParameterCrawler(dev);
            ParameterMultiStateWithEnterMsg para = new ParameterMultiStateWithEnterMsg
            {
                ParaId = 522,
                MessageDependency = new ParameterCheck { ParaId = "229", SubId = "0", Value = "1" }
            };

            para.ReadFromDevice(dev, crawler);
            Assert.False(para.ShowMessage());
            Assert.Equal("2", para.RawValue);

            dev.WriteToDevice(229, 0, "1");
            crawler.ParameterCrawlerDoWork();
            para.ReadFromDevice(dev, crawler);
            Assert.True(para.ShowMessage());
        }

        [Fact]
        public void Geraeteuhr_DatumUndZeitSchreibenUndAnzeigen()
        {
            Device dev = Geraet();
            // The date is written to SubIds 0 to 2 of ParaId 92 as year, month, day, and the time
            // to SubIds 3 to 5 as hour, minute and 0, so 30 seconds are stored as 0.
            new ParameterDate { SelectedDate = new DateTime(2027, 3, 5) }.WriteToDevice(dev);
            new ParameterTime { SelectedTime = new TimeSpan(7, 5, 30) }.WriteToDevice(dev);

            Assert.Equal(new[] { "2027", "3", "5", "7", "5", "0" }, dev.Parameters[92].ReadFromDevice<string>());
            // Raw values for display are pipe-separated day|month|year and hour|minute, and are
            // shown zero-padded.
            Assert.Equal("05.03.2027", new ParameterDate { RawValue = "5|3|2027" }.Value);
            Assert.Equal("07:05", new ParameterTime { RawValue = "7|5" }.Value);

            // The read-only clock reads ParaId 92 through the crawler and shows date and time
            // separated by four spaces.
            ReadOnlyParameterDatumUhrzeit uhr = new ReadOnlyParameterDatumUhrzeit { ParaId = 92 };
            uhr.ReadFromDevice(dev, new ParameterCrawler(dev));
            Assert.Equal("05.03.2027    07:05", uhr.Value);
        }

        [Fact]
        public void FerienDatumUndIpAdresse()
        {
            Assert.Equal("15.06.2025", new ParameterFerienDatum { RawValue = "15|6|2025" }.Value);

            Device dev = Geraet();
            // Each octet goes to its own SubId of 1010. Octet 300 arrives as 44, that is 300 -
            // 256. The display pads every octet to three digits.
            ParameterIpAdr ip = new ParameterIpAdr { ParaId = 1010, SelectedIp = new DRANOREXIpAdr(10, 0, 300, 7) };
            ip.WriteToDevice(dev);
            Assert.Equal(new[] { "10", "0", "44", "7" }, dev.Parameters[1010].ReadFromDevice<string>());
            Assert.Equal("192.168.001.100", new ParameterIpAdr { RawValue = "192|168|1|100" }.Value);
        }

        [Fact]
        public void FehlerHinweisUndMeldungen()
        {
            // ErrorId and ErrorSubId are looked up in ErrorList, and the third field adds the date
            // and time after the text. An unknown pair such as 12|4 falls back to
            // UnknownErrorString.
            ReadOnlyParameterError fehler = new ReadOnlyParameterError
            {
                ErrorList = new List<ErrorDefinition> { new ErrorDefinition { ErrorId = 12, ErrorSubId = 3, ErrorText = "Filter wechseln" } },
                UnknownErrorString = "Unbekannter Fehler",
                RawValue = "12|3|" + 0x03C6A90C
            };
            Assert.Equal("Filter wechseln  21.02.2012    15:06 Uhr", fehler.Value);
            fehler.RawValue = "12|4|0";
            Assert.Equal("Unbekannter Fehler", fehler.Value);
            // Vor dem ersten Lesen: kein oder ein leerer Wert.
            foreach (string leer in new[] { null, "" })
            {
                fehler.RawValue = leer;
                Assert.Equal("Unbekannter Fehler", fehler.Value);
            }

            // A hint shows the text of its key; an unknown key 7 shows "-".
            ReadOnlyParameterHinweis hinweis = new ReadOnlyParameterHinweis { ParameterStates = Zustaende("2", "Filter prüfen"), RawValue = "2" };
            Assert.Equal("Filter prüfen", hinweis.Value);
            hinweis.RawValue = "7";
            Assert.Equal("-", hinweis.Value);

            // The message follows ViewState: the enter message at the start, none once entered,
            // and the leave message in ViewState_MessageOnLeaveHome.
            ParameterGroupWithMsgAndAction gruppe = new ParameterGroupWithMsgAndAction { MessageOnEnter = "Hinein", MessageOnLeave = "Hinaus" };
            Assert.Equal("Hinein", gruppe.ActualMessage);
            gruppe.ViewState = ParameterGroupWithMsgAndAction.ViewState_e.ViewState_GroupEntered;
            Assert.Equal("", gruppe.ActualMessage);
            gruppe.ViewState = ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveHome;
            Assert.Equal("Hinaus", gruppe.ActualMessage);
        }

        [Fact]
        public void FullObservableCollection_MeldetGeaendertenEintragAlsReplace()
        {
            // A property change of an item is reported as Replace at that item's index, 1 here,
            // with the item itself as the new item.
            FullObservableCollection<ParameterBase> liste = new FullObservableCollection<ParameterBase>();
            ParameterBase eintrag = new ParameterBase();
            liste.Add(new ParameterBase());
            liste.Add(eintrag);
            NotifyCollectionChangedEventArgs meldung = null;
            liste.CollectionChanged += (s, e) => meldung = e;

            eintrag.RawValue = "1";

            Assert.Equal(NotifyCollectionChangedAction.Replace, meldung.Action);
            Assert.Equal(1, meldung.NewStartingIndex);
            Assert.Same(eintrag, meldung.NewItems[0]);

            // Nach Clear meldet ein entfernter Eintrag nichts mehr.
            liste.Clear();
            // Reset after Clear, so a null afterwards shows that the removed item raises nothing.
            meldung = null;
            eintrag.RawValue = "2";
            Assert.Null(meldung);
        }
    }
}
