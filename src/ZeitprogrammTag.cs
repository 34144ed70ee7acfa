namespace VelraLix.Model
{
	/// <summary>
	/// Ein Tag des Zeitprogramms: sechs Segmente, alle angelegt.
	/// </summary>
	public class ZeitprogrammTag
	{
		public ZeitProgrammSegment[] Segment;

		public ZeitprogrammTag()
		{
			Segment = new ZeitProgrammSegment[6];
			for (int i = 0; i < Segment.Length; i++)
			{
				Segment[i] = new ZeitProgrammSegment();
			}
		}
	}

	/// <summary>
	/// StartZeit in Viertelstunden, ZpModus der Betrieb ab dort.
	/// </summary>
	public class ZeitProgrammSegment
	{
		public byte StartZeit { get; set; }
		public byte ZpModus { get; set; }
	}

	/// <summary>
	/// Der bearbeitete Tag und die Tage (0 = Sonntag), auf die er geschrieben wird.
	/// </summary>
	public class ZeitprogrammEdit
	{
		public bool[] AuswahlTage { get; set; }
		public ZeitprogrammTag Tag { get; set; }

		public ZeitprogrammEdit()
		{
			AuswahlTage = new bool[7];
			Tag = new ZeitprogrammTag();
		}
	}

	/// <summary>
	/// Ein Punkt im Diagramm: Minuten des Tages und Höhe.
	/// </summary>
	public class MultiDataValue
	{
		public int IndependentValue { get; set; }
		public int DependentValue { get; set; }
	}

	public enum ZpDisplayStyle
	{
		ZpDisplayStyleNormal,
		ZpDisplayStyleZone1,
		ZpDisplayStyleZone2,
		ZpDisplayStyleZoneSensor,
		ZpDisplayStyleNachtkuehlung,
		ZpDisplayStyleSpuelbetrieb,
		ZpDisplayStyleSensor,
		ZpDisplayStyleBewegungsmelder
	}

	public enum ZpViewState_e
	{
		ZP_VIEW_STATE_DAY_SELECTION
	}

	/// <summary>
	/// Das in der Ansicht gewählte Element; die Ansichten gehören nicht zum Model, so bleibt es
	/// hier ungewählt.
	/// </summary>
	public enum ZpSelectedElementType
	{
		ZpSelectedElementTypeNone
	}
}
