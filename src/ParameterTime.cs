/*
 * Edits the time fields of parameter 92: hours in sub-index 3 and minutes in 4, with 5 cleared to
 * 0, beside the date fields that ParameterDate uses in 0 to 2. RawValue keeps "hours|minutes", and
 * Value shows it colon-separated.
 */
using System;
using System.Linq;
using HERMES.Interface;
using VelraLix.Generic;

using System.Windows;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterTime : EditableParameterBase
    {
        private TimeSpan _selectedTime;

        public TimeSpan SelectedTime
        {
            get
            {
                return _selectedTime;
            }
            set
            {
                // Raises the notification on every assignment, even when the value is unchanged.
                _selectedTime = value;
                OnPropertyChanged("SelectedTime");
            } 
        }

        public override void WriteToDevice( Device dev)
        {
            dev.Parameters[92].WriteToDevice((UInt16)SelectedTime.Hours, 3);
            dev.Parameters[92].WriteToDevice((UInt16)SelectedTime.Minutes, 4);
            // Sub-index 5 always receives 0, whatever SelectedTime holds.
            dev.Parameters[92].WriteToDevice((UInt16)0,5);
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            crawler.ReadFromDevice(92);

            String hours = crawler.RawValue(92, 3);
            String mins = crawler.RawValue(92, 4);

            String newValue = hours + "|" + mins;

            if (Application.Current != null)
            {
                try
                {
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

                string[] teile = RawValue.Split('|');

                // Each part is padded to two digits, so "7|5" shows as "07:05"; unparsable parts
                // show as 00.
                for(int i = 0; i < teile.Count(); i++)
                {
                    UInt16 zahl = 0;
                    UInt16.TryParse(teile[i], out zahl);
                    if (i != 0)
                    {
                        returnString += ":";
                    }
                    returnString += String.Format("{0:00.}", zahl);
                }

                return returnString;
            }
        }

        

        public ParameterTime()
        {
            // Defaults to the current time of day, but only its hours and minutes are ever
            // written.
            this.SelectedTime = DateTime.Now.TimeOfDay;
        }
    }
}
