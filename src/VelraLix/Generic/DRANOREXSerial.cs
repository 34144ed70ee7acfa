using System;
using System.Globalization;

namespace VelraLix.Generic
{
    /// <summary>
    /// Liest die Geräteoptionen aus der Seriennummer. Das fünfte Zeichen ist eine Hex-Ziffer mit
    /// je einem Bit je Option: 1 Enthalpie-WRG, 2 Vorheizregister an SSR, 4 Nachheizregister an
    /// SSR, 8 Nachheizregister an ZP1. Beispiel "VLX2" + "5" + ... hat Enthalpie-WRG und
    /// Nachheizregister an SSR. Eine kürzere Nummer oder ein anderes Zeichen hat keine Option.
    /// </summary>
    public class DRANOREXSerial
    {
        public bool HasEnthalpieHru { get; private set; }
        public bool HasPreHeaterOnSSR { get; private set; }
        public bool HasPostHeaterOnSSR { get; private set; }
        public bool HasPostHeaterOnZP1 { get; private set; }

        public DRANOREXSerial(string serial)
        {
            int optionen = 0;
            if (serial != null && serial.Length >= 5)
            {
                int.TryParse(serial.Substring(4, 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out optionen);
            }

            HasEnthalpieHru = (optionen & 1) != 0;
            HasPreHeaterOnSSR = (optionen & 2) != 0;
            HasPostHeaterOnSSR = (optionen & 4) != 0;
            HasPostHeaterOnZP1 = (optionen & 8) != 0;
        }
    }
}
