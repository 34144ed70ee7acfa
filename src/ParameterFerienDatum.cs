/*
 * Edits a date held in one UInt32 in sub-index 0 of parameter ParaId. The year offset from 2000 is
 * packed into bits 14 to 20, the month into bits 21 to 24 and the day into bits 25 to 29. RawValue
 * keeps "day|month|year", and Value shows it dot-separated.
 */
using System;
using System.Linq;
using HERMES.Interface;
using VelraLix.Generic;

using System.Windows;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterFerienDatum : EditableParameterBase
    {
        public DateTime SelectedDate { get; set; }

        public override void WriteToDevice(Device dev)
        {
            UInt32 WriteHolidayDate = 0;
            // Packs the date: 15 July 2024 gives (24 << 14) + (7 << 21) + (15 << 25) = 518389760,
            // and bits 0 to 13 stay zero.
            WriteHolidayDate |= (UInt32)(SelectedDate.Year - 2000) << 14;
            WriteHolidayDate |= (UInt32)SelectedDate.Month << 21;
            WriteHolidayDate |= (UInt32)SelectedDate.Day << 25;

            dev.Parameters[this.ParaId].WriteToDevice(WriteHolidayDate, 0);
            // Reads the stored word back after the write, so RawValue shows what the device holds
            // rather than SelectedDate itself.
            WriteHolidayDate = dev.Parameters[ParaId].ReadFromDevice<UInt32>((UInt16)0);

            String tag = (((WriteHolidayDate >> 25) & 0x00001F)).ToString();
            String monat = (((WriteHolidayDate >> 21) & 0x00000F)).ToString();
            // The 7-bit year field covers 2000 to 2127; higher bits are dropped by the mask.
            String jahr =  (((WriteHolidayDate >> 14) & 0x00007F) + 2000).ToString();

            String newValue = tag + "|" + monat + "|" + jahr;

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

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            crawler.ReadFromDevice(this.ParaId);
            // Decoded with the same field layout as WriteToDevice, from the crawler's copy of the
            // parameter.
            UInt32 ReadHolidayDate = crawler.ReadFromDevice<UInt32>(this.ParaId, 0);

            String jahr =  (((ReadHolidayDate >> 14) & 0x00007F) + 2000).ToString();
            String monat = (((ReadHolidayDate >> 21) & 0x00000F)).ToString();
            String tag =   (((ReadHolidayDate >> 25) & 0x00001F)).ToString();
            String newValue = tag + "|" + monat + "|" + jahr;

            if (Application.Current != null)
            {
                try
                {
                    // Set on the UI thread; without a running application, or if the call throws,
                    // RawValue is unchanged.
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

                // Each part is padded to two digits, so "15|7|2024" shows as "15.07.2024";
                // unparsable parts show as 00.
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

        public ParameterFerienDatum()
        {
            this.SelectedDate = DateTime.Now.Date;
        }
        

    }
}
