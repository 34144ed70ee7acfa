/*
 * Builds a float parameter's raw value and a display name from its Identifier rather than from its
 * own device parameter. For "HomeTemperatur" the value is the raw text of parameter 550, and the
 * name is parameter 552 rounded to half degrees and formatted. Any other identifier gives an empty
 * value and FallbackValue as the name. Both are assigned on the UI dispatcher before the base
 * class read runs.
 */
using System;

using HERMES.Interface;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterVirtualFloat : ParameterFloat
    {
        private string _VirtualName;
        public string VirtualName
        {
            get
            {
                return this._VirtualName;
            }

            set
            {
                this._VirtualName = value;
            }
        }

        private string _VirtualValue;
        public string VirtualValue
        {
            get
            {
                return this._VirtualValue;
            }

            set
            {
                this._VirtualValue = value;
            }
        }

        /// <summary>
        /// Used as the name for any Identifier other than "HomeTemperatur".
        /// </summary>
        public string FallbackValue;

        /// <summary>
        /// Compared by exact, case-sensitive match against "HomeTemperatur"; a null identifier
        /// takes the fallback path.
        /// </summary>
        public string Identifier;

        public override void ReadFromDevice(Device dev, Generic.ParameterCrawler crawler)
        {
            string val = CreateValueString(this.Identifier, dev, crawler);
            string name = CreateNameString(this.Identifier, dev, crawler);
            // Both strings are built before this check, so the crawler reads happen even without a
            // WPF application. Any exception from the dispatcher calls is swallowed, and the base
            // read still runs.
            if (System.Windows.Application.Current != null)
            {
                try
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.RawValue = val;
                    });
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.VirtualName = name;
                    });
                }
                catch
                {
                }
            }
            // Runs after the virtual value and name are assigned, whether or not those assignments
            // succeeded.
            base.ReadFromDevice(dev, crawler);
        }

        private string CreateNameString(string Ident, Device dev, Generic.ParameterCrawler crawler)
        {
            if (Ident == "HomeTemperatur")
            {
                crawler.ReadFromDevice(552);
                float temperatur;
                // If parsing fails, temperatur is 0.
                float.TryParse(crawler.RawValue(552, 0), out temperatur);
                // Converts to 16.16 fixed point. The int cast truncates toward zero, then masking
                // off the low 16 bits floors, so ganzzahl holds the whole part and bruch holds the
                // fraction in the range 0 to 0xFFFF.
                int festkomma = (int)(temperatur * 65536);
                int ganzzahl = (int)(festkomma & 0xFFFF0000);
                int bruch = festkomma & 0x0000FFFF;
                // The top two fraction bits pick a quarter. Below .25 goes to .0, .25 to .75 goes
                // to .5, and .75 or more goes to the next whole degree, for every sign. Examples:
                // 21.3 has fraction 0x4CCC, quarter 0x4000, so 21.5; -3.3 floors to -4 with
                // fraction .7, quarter 0x8000, so -3.5.
                switch (bruch & 0xC000)
                {
                    case 0x0000: 
                        bruch = 0; 
                        break;
                    case 0x4000: 
                        bruch = 0x8000; 
                        break;
                    case 0x8000: 
                        bruch = 0x8000; 
                        break;
                    case 0xC000: 
                        bruch = 0; 
                        ganzzahl += 0x00010000; 
                        break;
                }
                // Recombining the whole and fraction parts gives the rounded value, which is
                // rendered with the inherited Format string.
                temperatur = ((float)ganzzahl + (float)bruch) / 65536;
                return string.Format(Format, temperatur);


            }
            else
            return FallbackValue;
        }
        /// <summary>
        /// Returns the raw sub-id 0 of parameter 550 for "HomeTemperatur" and an empty string for
        /// every other identifier.
        /// </summary>
        private string CreateValueString(string Ident, Device dev, Generic.ParameterCrawler crawler)
        {
            if (Ident == "HomeTemperatur")
            {
                crawler.ReadFromDevice(550);
                return crawler.RawValue(550, 0);
            }
            return "";
        }
    }
}
