/*
 * Edits a weekly time program that the device keeps as one parameter: two programs of seven days,
 * and each day has six segments made of a start byte and a mode byte. ReadFromDevice decodes the
 * device words into ZeitprogrammDaten. The ParameterStatesSelection list marks which days are
 * being edited, and ZeitprogrammAktuellerTag together with the AktuellesSegment properties exposes
 * the first selected day. CreateGraphDataFromSchedule turns one day into six four-point outlines
 * plus display styles for drawing. WriteToDevice reads the parameter again, overlays the segments
 * held in StoreZp onto the days it flags, and writes the whole block back, so unflagged days and
 * the other program keep their device values.
 */
using VelraLix.Generic;
using HERMES.Interface;
using System.Collections.Generic;
using System.Linq;

namespace VelraLix.Model
{
	[System.Serializable]
	public class ParameterScheduleEdit : EditableParameterBase
	{
		/// <summary>
		/// Parameter number under which the schedule block is addressed; both ReadFromDevice and
		/// WriteToDevice use it, so reading and writing act on the same block.
		/// </summary>
		private const ushort ParameterZp = 549;

		/// <summary>
		/// Graph outlines, one per day segment, filled by CreateGraphDataFromSchedule: four points
		/// each, with IndependentValue in minutes of the day and DependentValue the drawn level. A
		/// segment that is not drawn has all four points at zero.
		/// </summary>
		public MultiDataValue[] ZpGraphDataSeg1 { get; set; }
		public MultiDataValue[] ZpGraphDataSeg2 { get; set; }
		public MultiDataValue[] ZpGraphDataSeg3 { get; set; }
		public MultiDataValue[] ZpGraphDataSeg4 { get; set; }
		public MultiDataValue[] ZpGraphDataSeg5 { get; set; }
		public MultiDataValue[] ZpGraphDataSeg6 { get; set; }


		/// <summary>
		/// Display style chosen per segment from its mode in CreateGraphDataFromSchedule; modes 5
		/// to 11 each get their own style, and every other mode uses ZpDisplayStyleNormal.
		/// </summary>
		public ZpDisplayStyle ZpGraphDataSeg1Style { get; set; }
		public ZpDisplayStyle ZpGraphDataSeg2Style { get; set; }
		public ZpDisplayStyle ZpGraphDataSeg3Style { get; set; }
		public ZpDisplayStyle ZpGraphDataSeg4Style { get; set; }
		public ZpDisplayStyle ZpGraphDataSeg5Style { get; set; }
		public ZpDisplayStyle ZpGraphDataSeg6Style { get; set; }

		public ZpSelectedElementType ZpElemtenType;

		/// <summary>
		/// Set back to the day-selection state by ClearSelection.
		/// </summary>
		public ZpViewState_e ViewState;

		/// <summary>
		/// Schedule decoded by ReadFromDevice; ZpType index 0 is the program read when Identifier
		/// is "Regelzeitprogramm", index 1 otherwise. WriteToDevice builds its data from a fresh
		/// device read, not from this object.
		/// </summary>
		public Zeitprogramm ZeitprogrammDaten;

		/// <summary>
		/// Edit buffer consumed by WriteToDevice: its AuswahlTage is a per-day flag array (not the
		/// string property of this class), and its Tag holds the six segments copied onto each
		/// flagged day.
		/// </summary>
		public ZeitprogrammEdit StoreZp { get; set; }

		/// <summary>
		/// Day entries whose Key is parsed as a day index and whose Selected flag marks the days
		/// being edited. The constructor does not create this list, so it must be assigned before
		/// ActualState, the day properties or ClearSelection run.
		/// </summary>
		public List<ParameterValueStateSelection> ParameterStatesSelection { get; set; }

		/// <summary>
		/// Returns the first entry whose Key equals RawValue, or null when none matches.
		/// </summary>
		public ParameterValueStateSelection ActualState()
		{
			return ParameterStatesSelection.FirstOrDefault(x => x.Key == this.RawValue);
		}

		/// <summary>
		/// Compared with "Regelzeitprogramm" to choose program 0; any other value, including null,
		/// selects program 1.
		/// </summary>
		public string Identifier { get; set; }

		/// <summary>
		/// Returns the day whose key is the first selected entry in ParameterStatesSelection, taken
		/// from program 0 when Identifier is "Regelzeitprogramm" and from program 1 otherwise. With
		/// no entry selected, or a key that does not parse, keyNumber stays 0.
		/// </summary>
		public ZeitprogrammTag ZeitprogrammAktuellerTag
		{
			get
			{
				uint keyNumber;

				uint.TryParse(ParameterStatesSelection.FirstOrDefault(x => x.Selected)?.Key, out keyNumber);

				if (Identifier == "Regelzeitprogramm")
				{
					return ZeitprogrammDaten.ZpType[0].Tag[keyNumber];
				}

				return ZeitprogrammDaten.ZpType[1].Tag[keyNumber];
			}
		}

		private bool[] _auswahlTageBoolean;
		/// <summary>
		/// Rebuilt on every read from the selected entries: each Key parsed as an index from 0 to 6
		/// sets that slot, and parsed values outside that range are ignored. With keys "1" and "3"
		/// selected, the result is false, true, false, true, false, false, false.
		/// </summary>
		public bool[] AuswahlTageBoolean
		{
			get
			{
				bool[] ret = new bool[7] {false, false, false, false, false, false, false };

				List<ParameterValueStateSelection> currentSelection = new List<ParameterValueStateSelection>();

				currentSelection.AddRange(ParameterStatesSelection.Where(x => x.Selected == true));

				foreach (ParameterValueStateSelection item in currentSelection)
				{
					int index;
					int.TryParse(item.Key, out index);

					if ((index < ret.Length) && (index >= 0))
					{
						ret[index] = true;
					}
				}

				return ret;
			}
			set
			{
				_auswahlTageBoolean = value;
			}
		}

		/// <summary>
		/// Comma-separated label for the selected days. With more than three selected, each Key
		/// from 0 to 6 is replaced by a short day-name resource, from SonntagKurz for 0 through
		/// SamstagKurz for 6. With three or fewer, each entry's own Value text is used. No
		/// selection gives an empty string.
		/// </summary>
		public string AuswahlTage
		{
			get
			{
				string retVal = "";

				List<ParameterValueStateSelection> currentSelection = new List<ParameterValueStateSelection>();

				currentSelection.AddRange(ParameterStatesSelection.Where(x => x.Selected == true));

				if (currentSelection.Count > 3)
				{
					for(int k = 0; k < currentSelection.Count; k++)
					{
						if (k != 0)
						{
							retVal += ",";
						}

						// A key outside 0 to 6 adds no name. A missing resource yields null from
						// the as cast, and string concatenation treats that null as empty.
						switch (currentSelection[k].Key)
						{
							case "0":
								retVal += App.Instance.TryFindResource("SonntagKurz") as string;
								break;
							case "1":
								retVal += App.Instance.TryFindResource("MontagKurz") as string;
								break;
							case "2":
								retVal += App.Instance.TryFindResource("DienstagKurz") as string;
								break;
							case "3":
								retVal += App.Instance.TryFindResource("MittwochKurz") as string;
								break;
							case "4":
								retVal += App.Instance.TryFindResource("DonnerstagKurz") as string;
								break;
							case "5":
								retVal += App.Instance.TryFindResource("FreitagKurz") as string;
								break;
							case "6":
								retVal += App.Instance.TryFindResource("SamstagKurz") as string;
								break;
							default:
								break;
						}
					}
				}
				else
				{
					for (int k = 0; k < currentSelection.Count; k++)
					{
						if (k != 0)
						{
							retVal += ",";
						}

						retVal += currentSelection[k].Value;
					}
				}

				return retVal;
			}
		}

		/// <summary>
		/// Localized captions looked up in the application resources on each read; each returns
		/// null when the key is missing or the resource is not a string.
		/// </summary>
		public string Zone1Text
		{
			get
			{
				return App.Instance.TryFindResource("Zone1") as string;
			}
		}
		public string Zone2Text
		{
			get
			{
				return App.Instance.TryFindResource("Zone2") as string;
			}
		}
		public string ZoneSensorText
		{
			get
			{

				return App.Instance.TryFindResource("ZoneSensor") as string;
			}
		}
		public string LuftstufeText
		{
			get
			{
				return App.Instance.TryFindResource("Lueftungsstufe") as string;
			}
		}
		public string NachtkuehlungText
		{
			get
			{
				return App.Instance.TryFindResource("Nachtkuehlung") as string;
			}
		}
		public string SpuelbetriebText
		{
			get
			{
				return App.Instance.TryFindResource("Spuelbetrieb") as string;
			}
		}
		public string SensorbetriebText
		{
			get
			{
				return App.Instance.TryFindResource("Sensorbetrieb") as string;
			}
		}
		public string BewegungsmelderText
		{
			get
			{
				return App.Instance.TryFindResource("Bewegungsmelder") as string;
			}
		}

		public bool IsZonenbetrieb { get; set; }

		/// <summary>
		/// Segments 0 to 5 of the day returned by ZeitprogrammAktuellerTag; each read re-evaluates
		/// the selection, so the result follows whichever day is first selected at that moment.
		/// </summary>
		public ZeitProgrammSegment AktuellesSegment1
		{
			get
			{
				return ZeitprogrammAktuellerTag.Segment[0];
			}
		}
		public ZeitProgrammSegment AktuellesSegment2
		{
			get
			{
				return ZeitprogrammAktuellerTag.Segment[1];
			}
		}
		public ZeitProgrammSegment AktuellesSegment3
		{
			get
			{
				return ZeitprogrammAktuellerTag.Segment[2];
			}
		}
		public ZeitProgrammSegment AktuellesSegment4
		{
			get
			{
				return ZeitprogrammAktuellerTag.Segment[3];
			}
		}
		public ZeitProgrammSegment AktuellesSegment5
		{
			get
			{
				return ZeitprogrammAktuellerTag.Segment[4];
			}
		}
		public ZeitProgrammSegment AktuellesSegment6
		{
			get
			{
				return ZeitprogrammAktuellerTag.Segment[5];
			}
		}

		/// <summary>
		/// Decodes the schedule words into ZeitprogrammDaten in place. The parameter is read
		/// through the crawler as uint values, and Buffer.BlockCopy lays them out as raw bytes in
		/// the machine's byte order, so the byte pairs follow the in-memory order of each word.
		/// </summary>
		public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
		{
			// Zeitprogramm in ein uint-Array auslesen
			uint[] zpData = crawler.ReadFromDevice<uint>(ParameterZp);

			// uint[]-Array in Bytes umwandeln
			byte[] zpBytes = new byte[zpData.Length * 4];
			System.Buffer.BlockCopy(zpData, 0, zpBytes, 0, zpBytes.Length);

			// Each even offset k is one segment: byte k is StartZeit and byte k+1 is ZpModus. Six
			// segments make a 12-byte day; the first half of the buffer is program 0 and the
			// second half is program 1. With 168 bytes, half is 84. Then k = 38 gives segment 19 %
			// 6 = 1, day 38 / 12 = 3, program 0, and k = 84 gives segment 0, day 7 % 7 = 0,
			// program 1.
			for (uint k = 0; k < zpBytes.Length; k = k + 2)
			{
				uint currentSegment = (k / 2) % 6;
				uint currentDay = (k / 12) % 7;
				uint zpType = k / (((uint)zpBytes.Length) / 2);
				ZeitprogrammDaten.ZpType[zpType].Tag[currentDay].Segment[currentSegment].StartZeit = zpBytes[k];
				ZeitprogrammDaten.ZpType[zpType].Tag[currentDay].Segment[currentSegment].ZpModus = zpBytes[k + 1];
			}
		}
		/// <summary>
		/// Read-modify-write of the whole schedule parameter. The current device block is decoded
		/// into a fresh Zeitprogramm rather than into ZeitprogrammDaten, so only the flagged days
		/// of the chosen program change. All other days and the other program are written back as
		/// they were read.
		/// </summary>
		public override void WriteToDevice(Device dev)
		{
			// Indexed straight after construction, so the Zeitprogramm constructor has to provide
			// ZpType, Tag and Segment ready to use.
			Zeitprogramm zp = new Zeitprogramm();

			int currentZpType = 0;

			// Same Identifier rule as ZeitprogrammAktuellerTag, so the program written is the one
			// whose day is shown.
			if (this.Identifier == "Regelzeitprogramm")
			{
				currentZpType = 0;
			}
			else
			{
				currentZpType = 1;
			}

			// Zeitprogramm in ein uint-Array auslesen
			uint[] zpData = dev.Parameters[ParameterZp].ReadFromDevice<uint>();

			// uint[]-Array in Bytes umwandeln
			byte[] zpBytes = new byte[zpData.Length * 4];
			System.Buffer.BlockCopy(zpData, 0, zpBytes, 0, zpBytes.Length);

			// Same offset mapping as ReadFromDevice: StartZeit and ZpModus per two bytes, 12 bytes
			// per day, and the program chosen by buffer half.
			for (uint k = 0; k < zpBytes.Length; k = k + 2)
			{
				uint currentSegment = (k / 2) % 6;
				uint currentDay = (k / 12) % 7;
				uint zpType = k / (((uint)zpBytes.Length) / 2);
				zp.ZpType[zpType].Tag[currentDay].Segment[currentSegment].StartZeit = zpBytes[k];
				zp.ZpType[zpType].Tag[currentDay].Segment[currentSegment].ZpModus = zpBytes[k + 1];
			}

			// Each flagged day index k receives all six segments from StoreZp.Tag, so one edited
			// day is copied to every flagged day. k indexes Tag directly, so the flag positions
			// are the day indices used by the decode loop.
			for (int k = 0; k < StoreZp.AuswahlTage.Length; k++)
			{
				if (StoreZp.AuswahlTage[k])
				{
					for (int j = 0; j < 6; j++)
					{
						zp.ZpType[currentZpType].Tag[k].Segment[j].StartZeit = StoreZp.Tag.Segment[j].StartZeit;
						zp.ZpType[currentZpType].Tag[k].Segment[j].ZpModus = StoreZp.Tag.Segment[j].ZpModus;
					}
				}
			}

			// Encodes zp back into the same byte positions it was decoded from, so the buffer
			// length and layout stay exactly as read from the device.
			for (uint k = 0; k < zpBytes.Length; k = k + 2)
			{
				uint currentSegment = (k / 2) % 6;
				uint currentDay = (k / 12) % 7;
				uint zpType = k / (((uint)zpBytes.Length) / 2);
				zpBytes[k] = zp.ZpType[zpType].Tag[currentDay].Segment[currentSegment].StartZeit;
				zpBytes[k+1] = zp.ZpType[zpType].Tag[currentDay].Segment[currentSegment].ZpModus;
			}

			// Bytes in das uint[]-Array kopieren
			System.Buffer.BlockCopy(zpBytes, 0, zpData, 0, zpBytes.Length);

			// ...und das Gerät schreiben
			dev.Parameters[ParameterZp].WriteToDevice(zpData);
		}


		/// <summary>
		/// Builds the six graph outlines and styles for one day. Each drawn segment is four points:
		/// (start, 0), (start, level), (end, level), (end, 0). Times are StartZeit * 15 minutes,
		/// and 24 * 60 = 1440 closes the day. The end is the start of the next later segment with a
		/// non-zero StartZeit. Segment 1 is always drawn. Segments 2 to 6 are drawn only when the
		/// previous lookup found a non-zero start (hasData) and their own StartZeit is non-zero;
		/// otherwise all four of their points are zero.
		/// </summary>
		public void CreateGraphDataFromSchedule(ZeitprogrammTag Tag)
		{
			// Carries forward whether a later segment with a non-zero start was found. A skipped
			// segment leaves it unchanged, so drawing resumes at the next non-zero start.
			bool hasData = false;

			ZpGraphDataSeg1 = new MultiDataValue[4];

			for (int k = 0; k < ZpGraphDataSeg1.Length; k++)
			{
				ZpGraphDataSeg1[k] = new MultiDataValue();
			}

			byte currentMode = Tag.Segment[0].ZpModus;

			// Modes 0 to 4 and any unknown mode are drawn at a height equal to the mode value,
			// with the normal style. Modes 5 to 11 are all drawn at height 3 and are told apart
			// only by their style.
			switch (currentMode)
			{
				case 0:             // ZP_MODUS_NORMALBEBTRIEB
				case 1:             // ZP_MODUS_ECONOMYBETRIEB
				case 2:             // ZP_MODUS_NACHBETRIEBSZEITEN
				case 3:             // ZP_MODUS_AUS
				case 4:             // ZP_MODUS_KOMFORTBETRIEB
				default:

					ZpGraphDataSeg1Style = ZpDisplayStyle.ZpDisplayStyleNormal;
					ZpGraphDataSeg1[1].DependentValue = Tag.Segment[0].ZpModus;
					ZpGraphDataSeg1[2].DependentValue = Tag.Segment[0].ZpModus;
					break;
				case 5:             // ZP_MODUS_ZONE1

					ZpGraphDataSeg1Style = ZpDisplayStyle.ZpDisplayStyleZone1;
					ZpGraphDataSeg1[1].DependentValue = 3;
					ZpGraphDataSeg1[2].DependentValue = 3;
					break;
				case 6:             // ZP_MODUS_ZONE2

					ZpGraphDataSeg1Style = ZpDisplayStyle.ZpDisplayStyleZone2;
					ZpGraphDataSeg1[1].DependentValue = 3;
					ZpGraphDataSeg1[2].DependentValue = 3;
					break;
				case 7:             // ZP_MODUS_ZONE_SENSOR

					ZpGraphDataSeg1Style = ZpDisplayStyle.ZpDisplayStyleZoneSensor;
					ZpGraphDataSeg1[1].DependentValue = 3;
					ZpGraphDataSeg1[2].DependentValue = 3;
					break;
				case 8:             // ZP_MODUS_NACHTKUEHLUNG

					ZpGraphDataSeg1Style = ZpDisplayStyle.ZpDisplayStyleNachtkuehlung;
					ZpGraphDataSeg1[1].DependentValue = 3;
					ZpGraphDataSeg1[2].DependentValue = 3;
					break;
				case 9:             // ZP_MODUS_SPUELBETRIEB			Spuelbetrieb

					ZpGraphDataSeg1Style = ZpDisplayStyle.ZpDisplayStyleSpuelbetrieb;
					ZpGraphDataSeg1[1].DependentValue = 3;
					ZpGraphDataSeg1[2].DependentValue = 3;
					break;
				case 10:             // ZP_MODUS_SENSORBETRIEB

					ZpGraphDataSeg1Style = ZpDisplayStyle.ZpDisplayStyleSensor;
					ZpGraphDataSeg1[1].DependentValue = 3;
					ZpGraphDataSeg1[2].DependentValue = 3;
					break;
				case 11:             // ZP_MODUS_BEWEGUNGSMELDER

					ZpGraphDataSeg1Style = ZpDisplayStyle.ZpDisplayStyleBewegungsmelder;
					ZpGraphDataSeg1[1].DependentValue = 3;
					ZpGraphDataSeg1[2].DependentValue = 3;
					break;
			}

			ZpGraphDataSeg1[0].DependentValue = 0;
			ZpGraphDataSeg1[3].DependentValue = 0;
			// StartZeit counts 15-minute steps, so StartZeit 24 starts at 24 * 15 = 360 minutes.
			// Segment 1 is drawn even when its StartZeit is 0, in which case it starts at minute
			// 0.
			ZpGraphDataSeg1[0].IndependentValue = Tag.Segment[0].StartZeit * 15;
			ZpGraphDataSeg1[1].IndependentValue = Tag.Segment[0].StartZeit * 15;

			// Searches for the end: the first later segment with a non-zero StartZeit. If none
			// exists, the end stays at 1440 and hasData stays false, so no later segment is drawn.
			for (int k = 1; k < 6;k++)
			{
				if (Tag.Segment[k].StartZeit != 0)
				{
					ZpGraphDataSeg1[2].IndependentValue = Tag.Segment[k].StartZeit * 15;
					ZpGraphDataSeg1[3].IndependentValue = Tag.Segment[k].StartZeit * 15;

					hasData = true;
					break;
				}
				else
				{
					// Written on every zero step, so 1440 remains only when the loop ends without
					// finding a start.
					ZpGraphDataSeg1[2].IndependentValue = 24 * 60;
					ZpGraphDataSeg1[3].IndependentValue = 24 * 60;
				}
			}

			ZpGraphDataSeg2 = new MultiDataValue[4];

			for (int k = 0; k < ZpGraphDataSeg2.Length; k++)
			{
				ZpGraphDataSeg2[k] = new MultiDataValue();
			}

			// Example: starts 24, 40, 0, 72, 0, 0 draw segment 1 from 360 to 600 and start segment
			// 2 at 600. Segment 2's search skips the zero at index 2 and ends it at 72 * 15 =
			// 1080. Segment 3 is then zeroed but hasData stays true, so segment 4 runs from 1080
			// to 1440, and segments 5 and 6 are zeroed.
			if ((hasData) && (Tag.Segment[1].StartZeit!=0))
			{
				// Cleared before the search so it reports only what this segment's own lookup
				// finds.
				hasData = false;
				currentMode = Tag.Segment[1].ZpModus;

				switch (currentMode)
				{
					case 0:             // ZP_MODUS_NORMALBEBTRIEB
					case 1:             // ZP_MODUS_ECONOMYBETRIEB
					case 2:             // ZP_MODUS_NACHBETRIEBSZEITEN
					case 3:             // ZP_MODUS_AUS
					case 4:             // ZP_MODUS_KOMFORTBETRIEB
					default:

						ZpGraphDataSeg2Style = ZpDisplayStyle.ZpDisplayStyleNormal;
						ZpGraphDataSeg2[1].DependentValue = Tag.Segment[1].ZpModus;
						ZpGraphDataSeg2[2].DependentValue = Tag.Segment[1].ZpModus;
						break;
					case 5:             // ZP_MODUS_ZONE1

						ZpGraphDataSeg2Style = ZpDisplayStyle.ZpDisplayStyleZone1;
						ZpGraphDataSeg2[1].DependentValue = 3;
						ZpGraphDataSeg2[2].DependentValue = 3;
						break;
					case 6:             // ZP_MODUS_ZONE2

						ZpGraphDataSeg2Style = ZpDisplayStyle.ZpDisplayStyleZone2;
						ZpGraphDataSeg2[1].DependentValue = 3;
						ZpGraphDataSeg2[2].DependentValue = 3;
						break;
					case 7:             // ZP_MODUS_ZONE_SENSOR

						ZpGraphDataSeg2Style = ZpDisplayStyle.ZpDisplayStyleZoneSensor;
						ZpGraphDataSeg2[1].DependentValue = 3;
						ZpGraphDataSeg2[2].DependentValue = 3;
						break;
					case 8:             // ZP_MODUS_NACHTKUEHLUNG

						ZpGraphDataSeg2Style = ZpDisplayStyle.ZpDisplayStyleNachtkuehlung;
						ZpGraphDataSeg2[1].DependentValue = 3;
						ZpGraphDataSeg2[2].DependentValue = 3;
						break;
					case 9:             // ZP_MODUS_SPUELBETRIEB			Spuelbetrieb

						ZpGraphDataSeg2Style = ZpDisplayStyle.ZpDisplayStyleSpuelbetrieb;
						ZpGraphDataSeg2[1].DependentValue = 3;
						ZpGraphDataSeg2[2].DependentValue = 3;
						break;
					case 10:             // ZP_MODUS_SENSORBETRIEB

						ZpGraphDataSeg2Style = ZpDisplayStyle.ZpDisplayStyleSensor;
						ZpGraphDataSeg2[1].DependentValue = 3;
						ZpGraphDataSeg2[2].DependentValue = 3;
						break;
					case 11:             // ZP_MODUS_BEWEGUNGSMELDER

						ZpGraphDataSeg2Style = ZpDisplayStyle.ZpDisplayStyleBewegungsmelder;
						ZpGraphDataSeg2[1].DependentValue = 3;
						ZpGraphDataSeg2[2].DependentValue = 3;
						break;
				}

				ZpGraphDataSeg2[0].DependentValue = 0;
				ZpGraphDataSeg2[3].DependentValue = 0;
				ZpGraphDataSeg2[0].IndependentValue = Tag.Segment[1].StartZeit * 15;
				ZpGraphDataSeg2[1].IndependentValue = Tag.Segment[1].StartZeit * 15;

				for (int k = 2; k < 6; k++)
				{
					if (Tag.Segment[k].StartZeit != 0)
					{
						ZpGraphDataSeg2[2].IndependentValue = Tag.Segment[k].StartZeit * 15;
						ZpGraphDataSeg2[3].IndependentValue = Tag.Segment[k].StartZeit * 15;
						hasData = true;
						break;
					}
					else
					{
						ZpGraphDataSeg2[2].IndependentValue = 24 * 60;
						ZpGraphDataSeg2[3].IndependentValue = 24 * 60;
					}
				}
			}
			else
			{
				// Not drawn: all four points sit at the origin, so the outline has no area.
				ZpGraphDataSeg2[0].DependentValue = 0;
				ZpGraphDataSeg2[1].DependentValue = 0;
				ZpGraphDataSeg2[2].DependentValue = 0;
				ZpGraphDataSeg2[3].DependentValue = 0;

				ZpGraphDataSeg2[0].IndependentValue = 0;
				ZpGraphDataSeg2[1].IndependentValue = 0;
				ZpGraphDataSeg2[2].IndependentValue = 0;
				ZpGraphDataSeg2[3].IndependentValue = 0;
			}

			ZpGraphDataSeg3 = new MultiDataValue[4];

			for (int k = 0; k < ZpGraphDataSeg3.Length; k++)
			{
				ZpGraphDataSeg3[k] = new MultiDataValue();
			}

			// Segment 3 follows the same rule as segment 2, searching from index 3 onward.
			if ((hasData) && (Tag.Segment[2].StartZeit!=0))
			{
				hasData = false;
				currentMode = Tag.Segment[2].ZpModus;

				switch (currentMode)
				{
					case 0:             // ZP_MODUS_NORMALBEBTRIEB
					case 1:             // ZP_MODUS_ECONOMYBETRIEB
					case 2:             // ZP_MODUS_NACHBETRIEBSZEITEN
					case 3:             // ZP_MODUS_AUS
					case 4:             // ZP_MODUS_KOMFORTBETRIEB
					default:

						ZpGraphDataSeg3Style = ZpDisplayStyle.ZpDisplayStyleNormal;
						ZpGraphDataSeg3[1].DependentValue = Tag.Segment[2].ZpModus;
						ZpGraphDataSeg3[2].DependentValue = Tag.Segment[2].ZpModus;
						break;
					case 5:             // ZP_MODUS_ZONE1

						ZpGraphDataSeg3Style = ZpDisplayStyle.ZpDisplayStyleZone1;
						ZpGraphDataSeg3[1].DependentValue = 3;
						ZpGraphDataSeg3[2].DependentValue = 3;
						break;
					case 6:             // ZP_MODUS_ZONE2

						ZpGraphDataSeg3Style = ZpDisplayStyle.ZpDisplayStyleZone2;
						ZpGraphDataSeg3[1].DependentValue = 3;
						ZpGraphDataSeg3[2].DependentValue = 3;
						break;
					case 7:             // ZP_MODUS_ZONE_SENSOR

						ZpGraphDataSeg3Style = ZpDisplayStyle.ZpDisplayStyleZoneSensor;
						ZpGraphDataSeg3[1].DependentValue = 3;
						ZpGraphDataSeg3[2].DependentValue = 3;
						break;
					case 8:             // ZP_MODUS_NACHTKUEHLUNG

						ZpGraphDataSeg3Style = ZpDisplayStyle.ZpDisplayStyleNachtkuehlung;
						ZpGraphDataSeg3[1].DependentValue = 3;
						ZpGraphDataSeg3[2].DependentValue = 3;
						break;
					case 9:             // ZP_MODUS_SPUELBETRIEB			Spuelbetrieb

						ZpGraphDataSeg3Style = ZpDisplayStyle.ZpDisplayStyleSpuelbetrieb;
						ZpGraphDataSeg3[1].DependentValue = 3;
						ZpGraphDataSeg3[2].DependentValue = 3;
						break;
					case 10:             // ZP_MODUS_SENSORBETRIEB

						ZpGraphDataSeg3Style = ZpDisplayStyle.ZpDisplayStyleSensor;
						ZpGraphDataSeg3[1].DependentValue = 3;
						ZpGraphDataSeg3[2].DependentValue = 3;
						break;
					case 11:             // ZP_MODUS_BEWEGUNGSMELDER

						ZpGraphDataSeg3Style = ZpDisplayStyle.ZpDisplayStyleBewegungsmelder;
						ZpGraphDataSeg3[1].DependentValue = 3;
						ZpGraphDataSeg3[2].DependentValue = 3;
						break;
				}

				ZpGraphDataSeg3[0].DependentValue = 0;
				ZpGraphDataSeg3[3].DependentValue = 0;
				ZpGraphDataSeg3[0].IndependentValue = Tag.Segment[2].StartZeit * 15;
				ZpGraphDataSeg3[1].IndependentValue = Tag.Segment[2].StartZeit * 15;

				for (int k = 3; k < 6; k++)
				{
					if (Tag.Segment[k].StartZeit != 0)
					{
						ZpGraphDataSeg3[2].IndependentValue = Tag.Segment[k].StartZeit * 15;
						ZpGraphDataSeg3[3].IndependentValue = Tag.Segment[k].StartZeit * 15;
						hasData = true;
						break;
					}
					else
					{
						ZpGraphDataSeg3[2].IndependentValue = 24 * 60;
						ZpGraphDataSeg3[3].IndependentValue = 24 * 60;
					}
				}
			}
			else
			{
				ZpGraphDataSeg3[0].DependentValue = 0;
				ZpGraphDataSeg3[1].DependentValue = 0;
				ZpGraphDataSeg3[2].DependentValue = 0;
				ZpGraphDataSeg3[3].DependentValue = 0;

				ZpGraphDataSeg3[0].IndependentValue = 0;
				ZpGraphDataSeg3[1].IndependentValue = 0;
				ZpGraphDataSeg3[2].IndependentValue = 0;
				ZpGraphDataSeg3[3].IndependentValue = 0;
			}

			ZpGraphDataSeg4 = new MultiDataValue[4];

			for (int k = 0; k < ZpGraphDataSeg4.Length; k++)
			{
				ZpGraphDataSeg4[k] = new MultiDataValue();
			}

			// Reset to normal before the check, so when segment 4 is not drawn its style is
			// normal.
			ZpGraphDataSeg4Style = ZpDisplayStyle.ZpDisplayStyleNormal;

			if ((hasData) && (Tag.Segment[3].StartZeit != 0))
			{
				hasData = false;
				currentMode = Tag.Segment[3].ZpModus;

				switch (currentMode)
				{
					case 0:             // ZP_MODUS_NORMALBEBTRIEB
					case 1:             // ZP_MODUS_ECONOMYBETRIEB
					case 2:             // ZP_MODUS_NACHBETRIEBSZEITEN
					case 3:             // ZP_MODUS_AUS
					case 4:             // ZP_MODUS_KOMFORTBETRIEB
					default:

						ZpGraphDataSeg4Style = ZpDisplayStyle.ZpDisplayStyleNormal;
						ZpGraphDataSeg4[1].DependentValue = Tag.Segment[3].ZpModus;
						ZpGraphDataSeg4[2].DependentValue = Tag.Segment[3].ZpModus;
						break;
					case 5:             // ZP_MODUS_ZONE1

						ZpGraphDataSeg4Style = ZpDisplayStyle.ZpDisplayStyleZone1;
						ZpGraphDataSeg4[1].DependentValue = 3;
						ZpGraphDataSeg4[2].DependentValue = 3;
						break;
					case 6:             // ZP_MODUS_ZONE2

						ZpGraphDataSeg4Style = ZpDisplayStyle.ZpDisplayStyleZone2;
						ZpGraphDataSeg4[1].DependentValue = 3;
						ZpGraphDataSeg4[2].DependentValue = 3;
						break;
					case 7:             // ZP_MODUS_ZONE_SENSOR

						ZpGraphDataSeg4Style = ZpDisplayStyle.ZpDisplayStyleZoneSensor;
						ZpGraphDataSeg4[1].DependentValue = 3;
						ZpGraphDataSeg4[2].DependentValue = 3;
						break;
					case 8:             // ZP_MODUS_NACHTKUEHLUNG

						ZpGraphDataSeg4Style = ZpDisplayStyle.ZpDisplayStyleNachtkuehlung;
						ZpGraphDataSeg4[1].DependentValue = 3;
						ZpGraphDataSeg4[2].DependentValue = 3;
						break;
					case 9:             // ZP_MODUS_SPUELBETRIEB			Spuelbetrieb

						ZpGraphDataSeg4Style = ZpDisplayStyle.ZpDisplayStyleSpuelbetrieb;
						ZpGraphDataSeg4[1].DependentValue = 3;
						ZpGraphDataSeg4[2].DependentValue = 3;
						break;
					case 10:             // ZP_MODUS_SENSORBETRIEB

						ZpGraphDataSeg4Style = ZpDisplayStyle.ZpDisplayStyleSensor;
						ZpGraphDataSeg4[1].DependentValue = 3;
						ZpGraphDataSeg4[2].DependentValue = 3;
						break;
					case 11:             // ZP_MODUS_BEWEGUNGSMELDER

						ZpGraphDataSeg4Style = ZpDisplayStyle.ZpDisplayStyleBewegungsmelder;
						ZpGraphDataSeg4[1].DependentValue = 3;
						ZpGraphDataSeg4[2].DependentValue = 3;
						break;
				}

				ZpGraphDataSeg4[0].DependentValue = 0;
				ZpGraphDataSeg4[3].DependentValue = 0;
				ZpGraphDataSeg4[0].IndependentValue = Tag.Segment[3].StartZeit * 15;
				ZpGraphDataSeg4[1].IndependentValue = Tag.Segment[3].StartZeit * 15;

				for (int k = 4; k < 6; k++)
				{
					if (Tag.Segment[k].StartZeit != 0)
					{
						ZpGraphDataSeg4[2].IndependentValue = Tag.Segment[k].StartZeit * 15;
						ZpGraphDataSeg4[3].IndependentValue = Tag.Segment[k].StartZeit * 15;
						hasData = true;
						break;
					}
					else
					{
						ZpGraphDataSeg4[2].IndependentValue = 24 * 60;
						ZpGraphDataSeg4[3].IndependentValue = 24 * 60;
					}
				}
			}
			else
			{
				ZpGraphDataSeg4[0].DependentValue = 0;
				ZpGraphDataSeg4[1].DependentValue = 0;
				ZpGraphDataSeg4[2].DependentValue = 0;
				ZpGraphDataSeg4[3].DependentValue = 0;

				ZpGraphDataSeg4[0].IndependentValue = 0;
				ZpGraphDataSeg4[1].IndependentValue = 0;
				ZpGraphDataSeg4[2].IndependentValue = 0;
				ZpGraphDataSeg4[3].IndependentValue = 0;
			}

			ZpGraphDataSeg5 = new MultiDataValue[4];

			for (int k = 0; k < ZpGraphDataSeg5.Length; k++)
			{
				ZpGraphDataSeg5[k] = new MultiDataValue();
			}

			// Segment 5 checks only index 5 for its end; its own start check uses the hasData left
			// by segment 4's search.
			if ((hasData) && (Tag.Segment[4].StartZeit != 0))
			{
				currentMode = Tag.Segment[4].ZpModus;

				switch (currentMode)
				{
					case 0:             // ZP_MODUS_NORMALBEBTRIEB
					case 1:             // ZP_MODUS_ECONOMYBETRIEB
					case 2:             // ZP_MODUS_NACHBETRIEBSZEITEN
					case 3:             // ZP_MODUS_AUS
					case 4:             // ZP_MODUS_KOMFORTBETRIEB
					default:

						ZpGraphDataSeg5Style = ZpDisplayStyle.ZpDisplayStyleNormal;
						ZpGraphDataSeg5[1].DependentValue = Tag.Segment[4].ZpModus;
						ZpGraphDataSeg5[2].DependentValue = Tag.Segment[4].ZpModus;
						break;
					case 5:             // ZP_MODUS_ZONE1

						ZpGraphDataSeg5Style = ZpDisplayStyle.ZpDisplayStyleZone1;
						ZpGraphDataSeg5[1].DependentValue = 3;
						ZpGraphDataSeg5[2].DependentValue = 3;
						break;
					case 6:             // ZP_MODUS_ZONE2

						ZpGraphDataSeg5Style = ZpDisplayStyle.ZpDisplayStyleZone2;
						ZpGraphDataSeg5[1].DependentValue = 3;
						ZpGraphDataSeg5[2].DependentValue = 3;
						break;
					case 7:             // ZP_MODUS_ZONE_SENSOR

						ZpGraphDataSeg5Style = ZpDisplayStyle.ZpDisplayStyleZoneSensor;
						ZpGraphDataSeg5[1].DependentValue = 3;
						ZpGraphDataSeg5[2].DependentValue = 3;
						break;
					case 8:             // ZP_MODUS_NACHTKUEHLUNG

						ZpGraphDataSeg5Style = ZpDisplayStyle.ZpDisplayStyleNachtkuehlung;
						ZpGraphDataSeg5[1].DependentValue = 3;
						ZpGraphDataSeg5[2].DependentValue = 3;
						break;
					case 9:             // ZP_MODUS_SPUELBETRIEB			Spuelbetrieb

						ZpGraphDataSeg5Style = ZpDisplayStyle.ZpDisplayStyleSpuelbetrieb;
						ZpGraphDataSeg5[1].DependentValue = 3;
						ZpGraphDataSeg5[2].DependentValue = 3;
						break;
					case 10:             // ZP_MODUS_SENSORBETRIEB

						ZpGraphDataSeg5Style = ZpDisplayStyle.ZpDisplayStyleSensor;
						ZpGraphDataSeg5[1].DependentValue = 3;
						ZpGraphDataSeg5[2].DependentValue = 3;
						break;
					case 11:             // ZP_MODUS_BEWEGUNGSMELDER

						ZpGraphDataSeg5Style = ZpDisplayStyle.ZpDisplayStyleBewegungsmelder;
						ZpGraphDataSeg5[1].DependentValue = 3;
						ZpGraphDataSeg5[2].DependentValue = 3;
						break;
				}

				ZpGraphDataSeg5[0].DependentValue = 0;
				ZpGraphDataSeg5[3].DependentValue = 0;
				ZpGraphDataSeg5[0].IndependentValue = Tag.Segment[4].StartZeit * 15;
				ZpGraphDataSeg5[1].IndependentValue = Tag.Segment[4].StartZeit * 15;

				for (int k = 5; k < 6; k++)
				{
					if (Tag.Segment[k].StartZeit != 0)
					{
						// Segment[5] is the same entry as Segment[k] here, since k only takes the
						// value 5.
						ZpGraphDataSeg5[2].IndependentValue = Tag.Segment[5].StartZeit * 15;
						ZpGraphDataSeg5[3].IndependentValue = Tag.Segment[5].StartZeit * 15;
						hasData = true;
						break;
					}
					else
					{
						ZpGraphDataSeg5[2].IndependentValue = 24 * 60;
						ZpGraphDataSeg5[3].IndependentValue = 24 * 60;
					}
				}
			}
			else
			{
				ZpGraphDataSeg5[0].DependentValue = 0;
				ZpGraphDataSeg5[1].DependentValue = 0;
				ZpGraphDataSeg5[2].DependentValue = 0;
				ZpGraphDataSeg5[3].DependentValue = 0;

				ZpGraphDataSeg5[0].IndependentValue = 0;
				ZpGraphDataSeg5[1].IndependentValue = 0;
				ZpGraphDataSeg5[2].IndependentValue = 0;
				ZpGraphDataSeg5[3].IndependentValue = 0;
			}

			ZpGraphDataSeg6 = new MultiDataValue[4];

			for (int k = 0; k < ZpGraphDataSeg6.Length; k++)
			{
				ZpGraphDataSeg6[k] = new MultiDataValue();
			}

			// Segment 6 has no later segment, so when drawn it always ends at 1440 minutes.
			if ((hasData) && (Tag.Segment[5].StartZeit != 0))
			{
				currentMode = Tag.Segment[5].ZpModus;

				switch (currentMode)
				{
					case 0:             // ZP_MODUS_NORMALBEBTRIEB
					case 1:             // ZP_MODUS_ECONOMYBETRIEB
					case 2:             // ZP_MODUS_NACHBETRIEBSZEITEN
					case 3:             // ZP_MODUS_AUS
					case 4:             // ZP_MODUS_KOMFORTBETRIEB
					default:

						ZpGraphDataSeg6Style = ZpDisplayStyle.ZpDisplayStyleNormal;
						ZpGraphDataSeg6[1].DependentValue = Tag.Segment[5].ZpModus;
						ZpGraphDataSeg6[2].DependentValue = Tag.Segment[5].ZpModus;
						break;
					case 5:             // ZP_MODUS_ZONE1

						ZpGraphDataSeg6Style = ZpDisplayStyle.ZpDisplayStyleZone1;
						ZpGraphDataSeg6[1].DependentValue = 3;
						ZpGraphDataSeg6[2].DependentValue = 3;
						break;
					case 6:             // ZP_MODUS_ZONE2

						ZpGraphDataSeg6Style = ZpDisplayStyle.ZpDisplayStyleZone2;
						ZpGraphDataSeg6[1].DependentValue = 3;
						ZpGraphDataSeg6[2].DependentValue = 3;
						break;
					case 7:             // ZP_MODUS_ZONE_SENSOR

						ZpGraphDataSeg6Style = ZpDisplayStyle.ZpDisplayStyleZoneSensor;
						ZpGraphDataSeg6[1].DependentValue = 3;
						ZpGraphDataSeg6[2].DependentValue = 3;
						break;
					case 8:             // ZP_MODUS_NACHTKUEHLUNG

						ZpGraphDataSeg6Style = ZpDisplayStyle.ZpDisplayStyleNachtkuehlung;
						ZpGraphDataSeg6[1].DependentValue = 3;
						ZpGraphDataSeg6[2].DependentValue = 3;
						break;
					case 9:             // ZP_MODUS_SPUELBETRIEB			Spuelbetrieb

						ZpGraphDataSeg6Style = ZpDisplayStyle.ZpDisplayStyleSpuelbetrieb;
						ZpGraphDataSeg6[1].DependentValue = 3;
						ZpGraphDataSeg6[2].DependentValue = 3;
						break;
					case 10:             // ZP_MODUS_SENSORBETRIEB

						ZpGraphDataSeg6Style = ZpDisplayStyle.ZpDisplayStyleSensor;
						ZpGraphDataSeg6[1].DependentValue = 3;
						ZpGraphDataSeg6[2].DependentValue = 3;
						break;
					case 11:             // ZP_MODUS_BEWEGUNGSMELDER

						ZpGraphDataSeg6Style = ZpDisplayStyle.ZpDisplayStyleBewegungsmelder;
						ZpGraphDataSeg6[1].DependentValue = 3;
						ZpGraphDataSeg6[2].DependentValue = 3;
						break;
				}

				ZpGraphDataSeg6[0].DependentValue = 0;
				ZpGraphDataSeg6[3].DependentValue = 0;
				ZpGraphDataSeg6[0].IndependentValue = Tag.Segment[5].StartZeit * 15;
				ZpGraphDataSeg6[1].IndependentValue = Tag.Segment[5].StartZeit * 15;
				ZpGraphDataSeg6[2].IndependentValue = 24 * 60;
				ZpGraphDataSeg6[3].IndependentValue = 24 * 60;
			}
			else
			{
				ZpGraphDataSeg6[0].DependentValue = 0;
				ZpGraphDataSeg6[1].DependentValue = 0;
				ZpGraphDataSeg6[2].DependentValue = 0;
				ZpGraphDataSeg6[3].DependentValue = 0;

				ZpGraphDataSeg6[0].IndependentValue = 0;
				ZpGraphDataSeg6[1].IndependentValue = 0;
				ZpGraphDataSeg6[2].IndependentValue = 0;
				ZpGraphDataSeg6[3].IndependentValue = 0;
			}
		}


		/// <summary>
		/// This parameter reports an empty string as its Value; the schedule content is exposed
		/// through the graph and day properties instead.
		/// </summary>
		public override string Value { get => ""; }
		/// <summary>
		/// Unselects every day entry and returns the view to day selection. Afterwards
		/// AuswahlTageBoolean is all false, AuswahlTage is empty, and ZeitprogrammAktuellerTag
		/// falls back to day 0.
		/// </summary>
		public void ClearSelection()
		{
			foreach (ParameterValueStateSelection item in ParameterStatesSelection)
			{
				item.Selected = false;
			}

			ViewState = ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION;
		}


		/// <summary>
		/// Creates an empty schedule plus four blank points for each graph outline, all with normal
		/// styles, so every graph property is non-null before CreateGraphDataFromSchedule first
		/// runs. ParameterStatesSelection, StoreZp and Identifier are left unset.
		/// </summary>
		public ParameterScheduleEdit()
		{
			ZeitprogrammDaten = new Zeitprogramm();

			ZpGraphDataSeg1 = new MultiDataValue[4];

			for (int k = 0; k < ZpGraphDataSeg1.Length; k++)
			{
				ZpGraphDataSeg1[k] = new MultiDataValue();
			}

			ZpGraphDataSeg2 = new MultiDataValue[4];

			for (int k = 0; k < ZpGraphDataSeg2.Length; k++)
			{
				ZpGraphDataSeg2[k] = new MultiDataValue();
			}

			ZpGraphDataSeg3 = new MultiDataValue[4];

			for (int k = 0; k < ZpGraphDataSeg3.Length; k++)
			{
				ZpGraphDataSeg3[k] = new MultiDataValue();
			}

			ZpGraphDataSeg4 = new MultiDataValue[4];

			for (int k = 0; k < ZpGraphDataSeg4.Length; k++)
			{
				ZpGraphDataSeg4[k] = new MultiDataValue();
			}

			ZpGraphDataSeg5 = new MultiDataValue[4];

			for (int k = 0; k < ZpGraphDataSeg5.Length; k++)
			{
				ZpGraphDataSeg5[k] = new MultiDataValue();
			}

			ZpGraphDataSeg6 = new MultiDataValue[4];

			for (int k = 0; k < ZpGraphDataSeg6.Length; k++)
			{
				ZpGraphDataSeg6[k] = new MultiDataValue();
			}

			ZpGraphDataSeg1Style = ZpDisplayStyle.ZpDisplayStyleNormal;
			ZpGraphDataSeg2Style = ZpDisplayStyle.ZpDisplayStyleNormal;
			ZpGraphDataSeg3Style = ZpDisplayStyle.ZpDisplayStyleNormal;
			ZpGraphDataSeg4Style = ZpDisplayStyle.ZpDisplayStyleNormal;
			ZpGraphDataSeg5Style = ZpDisplayStyle.ZpDisplayStyleNormal;
			ZpGraphDataSeg6Style = ZpDisplayStyle.ZpDisplayStyleNormal;
		}
	}
}
