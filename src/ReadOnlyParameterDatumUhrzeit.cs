/*
 * Formats a date and time from UInt16 words of device parameter ParaId: ReadFromDevice stores the
 * text in RawValue, and Value returns it unchanged.
 */
using System;
using System.Windows;
using VelraLix.Generic;
using HERMES.Interface;

namespace VelraLix.Model
{
    [Serializable]
    public class ReadOnlyParameterDatumUhrzeit : ReadOnlyParameterBase
    {
        public override string Value
        {
            get
            {
                return RawValue;
            }
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (dev == null)
                return;

            String val = "";

            if (dev != null)
            {
                crawler.ReadFromDevice(ParaId);
                UInt16[] array = crawler.ReadFromDevice<UInt16>(ParaId);

                if ((array != null) && (array.Length >= 5))
                {
                    // Word 2 comes first, then word 1, then word 0 without padding; words 3 and 4
                    // follow after four spaces, so {2012, 2, 21, 15, 6} gives "21.02.2012
                    // 15:06". A shorter or null array leaves RawValue as it was.
                    val = array[2].ToString("00") + "." + array[1].ToString("00") + "." + array[0].ToString();

                    val += "    ";
                    val = val + array[3].ToString("00") + ":" + array[4].ToString("00");                   
                    RawValue = val;
                }
            }

        }

    }
}
