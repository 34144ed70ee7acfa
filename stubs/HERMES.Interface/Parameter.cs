// Stand-in for the device library HERMES.Interface: one parameter of the unit. The unit's
// values are held in memory as text; nothing else of the unit is simulated.
using System;
using System.Linq;
using System.Xml.Serialization;

namespace HERMES.Interface
{
    [Flags]
    public enum ParameterAccessMode
    {
        Unknown = 0,
        Read = 1,
        Write = 2
    }

    public class Parameter
    {
        public UInt16 ParameterID { get; set; }

        public UInt16 SubIDCount { get; set; }

        public ParameterAccessMode AccessModes { get; set; }

        /// <summary>
        /// Die zuletzt gelesenen Werte, ein Eintrag je SubId; null heißt kein Wert.
        /// </summary>
        public string[] Values { get; set; }

        /// <summary>
        /// Was das Gerät selbst hält; ReadFromDevice holt es in Values.
        /// </summary>
        [XmlIgnore]
        internal string[] GeraeteWerte;

        [XmlIgnore]
        internal Device Geraet;

        public string RawValue(UInt16 subId)
        {
            return Values[subId];
        }

        public void ReadFromDevice()
        {
            PruefeVerbindung();
            Values = (string[])GeraeteWerte.Clone();
        }

        public T ReadFromDevice<T>(UInt16 subId)
        {
            ReadFromDevice();
            return AlsTyp<T>(Values[subId]);
        }

        public T[] ReadFromDevice<T>()
        {
            ReadFromDevice();
            return Values.Select(AlsTyp<T>).ToArray();
        }

        public void WriteToDevice<T>(T value)
        {
            WriteToDevice(value, 0);
        }

        /// <summary>
        /// Der Wert wird als Text gehalten, so liest er sich unter jedem passenden Typ zurück.
        /// </summary>
        public void WriteToDevice<T>(T value, UInt16 subId)
        {
            PruefeVerbindung();
            GeraeteWerte[subId] = Convert.ToString(value);
            Values[subId] = GeraeteWerte[subId];
        }

        /// <summary>
        /// Schreibt ab SubId 0, ein Wert je SubId.
        /// </summary>
        public void WriteToDevice<T>(T[] values)
        {
            for (UInt16 i = 0; i < values.Length; i++)
            {
                WriteToDevice(values[i], i);
            }
        }

        private static T AlsTyp<T>(string text)
        {
            if (text == null)
                return default(T);
            return (T)Convert.ChangeType(text, typeof(T));
        }

        private void PruefeVerbindung()
        {
            if (!Geraet.Verbunden)
                throw new InvalidOperationException("Gerät ist getrennt");
        }
    }
}
