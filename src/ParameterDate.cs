/*
 * Edits a device date stored in sub-indices 0 (year), 1 (month) and 2 (day) of parameter 92,
 * keeping RawValue as "day|month|year" and showing it dot-separated.
 */
using System;
using System.Linq;
using HERMES.Interface;
using VelraLix.Generic;

using System.Windows;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterDate : EditableParameterBase
    {
        public DateTime SelectedDate { get; set; }

        /// <summary>
        /// Only the three date fields are sent; the time fields that ParameterTime uses in the same
        /// parameter are left untouched.
        /// </summary>
        public override void WriteToDevice(Device dev)
        {
            dev.Parameters[92].WriteToDevice((UInt16)SelectedDate.Year, 0);
            dev.Parameters[92].WriteToDevice((UInt16)SelectedDate.Month, 1);
            dev.Parameters[92].WriteToDevice((UInt16)SelectedDate.Day, 2);
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            crawler.ReadFromDevice(92);

            String jahr = crawler.RawValue(92, 0);
            String monat = crawler.RawValue(92, 1);
            String tag = crawler.RawValue(92, 2);

            // Built in display order, e.g. "5|3|2024".
            String newValue = tag + "|" + monat + "|" + jahr;

            if (Application.Current != null)
            {
                try
                {
                    // RawValue is set on the UI thread; without a running application, or if the
                    // call throws, RawValue keeps its old value.
                    Application.Current.Dispatcher.Invoke(() => { this.RawValue = newValue; });
                }
                catch
                {

                }
            }
        }

        public override string Value
        {
            get
            {
                string returnString = "";

                // Each part is padded to at least two digits, so "5|3|2024" gives "05.03.2024"; a
                // part that doesn't parse shows as 00.
                string[] teile = RawValue.Split('|');

                for (int i = 0; i < teile.Count(); i++)
                {
                    UInt16 zahl = 0;
                    UInt16.TryParse(teile[i], out zahl);
                    if (i != 0)
                    {
                        returnString += ".";
                    }
                    returnString += String.Format("{0:00.}", zahl);
                }

                return returnString;
            }
        }

        public ParameterDate()
        {
            this.SelectedDate = DateTime.Now.Date;
        }


    }
}
