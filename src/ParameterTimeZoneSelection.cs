using VelraLix.Generic;
using HERMES.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using static VelraLix.Model.EnumTable.EnummRepository;
using TimeZoneConverter;

namespace VelraLix.Model
{
    /// <summary>
    /// Editable parameter holding an IANA zone name. On write it also sends the base UTC offset to
    /// parameter 5101 and a daylight-saving flag to 5103.
    /// </summary>
    [Serializable]
    public class ParameterTimeZoneSelection : EditableParameterBase
    {
        TimeZoneSelection timeZones;
        TimeZoneSelection ianaTimeZones;

        /// <summary>
        /// Returns RawValue only if it is one of the offered zone names. Otherwise it returns "-".
        /// </summary>
        public override string Value
        {
            get
            {
                // normaler Enum-Parameter
                foreach (ParameterValueState _state in ParameterStates)
                {
                    if (RawValue == _state.Value)
                    {
                        return _state.Value;
                    }
                }
                return "-";
            }
        }

        public List<ParameterValueState> ParameterStates { get; set; }

        /// <summary>
        /// Returns null when RawValue matches no Key.
        /// </summary>
        public ParameterValueState ActualState()
        {
            return ParameterStates.FirstOrDefault(x => x.Key == this.RawValue);
        }
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (dev == null) return;
            crawler.ReadFromDevice(ParaId);
            RawValue = crawler.RawValue(ParaId, SubId);
        }
        /// <summary>
        /// Nothing is written when no zone name equals RawValue.
        /// </summary>
        public override void WriteToDevice(Device dev)
        {
            if (dev == null) return;
            int zoneIndex = ianaTimeZones.IanaTimeZone.FindIndex(x=>x == RawValue);
            if (zoneIndex >= 0)
            {
                // BaseUtcOffset ignores daylight saving. For example, a zone at UTC+01:00 sends 60
                // and one at UTC-03:30 sends -210.
                var offset = (Int32)ianaTimeZones.timeZoneInfo[zoneIndex].BaseUtcOffset.TotalMinutes;
                // The zone name is written first, then the offset, then the daylight-saving flag.
                dev.WriteToDevice(ParaId, SubId, RawValue);
                dev.Parameters[5101].WriteToDevice(offset);

                #region Sommerzeitregelung          
                //Zeitzone     
                if (RawValue.Contains("Africa/Juba")) 
                {
                     //This zone has not observed DST since it was created in 2011.
                    dev.Parameters[5103].WriteToDevice(0);
                } 
                else if (RawValue.Contains("Africa/Khartoum"))
                {
                    //This zone has not observed DST since it was created in 2011.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Africa/Sao_Tome"))
                {
                    //This zone has not observed DST since 1982.
                   dev.Parameters[5103].WriteToDevice(0);
                } 
                else if (RawValue.Contains("Africa/Tripoli"))
                {
                    //Last observed DST in 2012-10; no information after that.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Africa/Windhoek"))
                {
                    // This zone has observed DST between 1994 and 2017, but has not observed DST since 2018.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("America/Araguaina"))
                {
                    //This zone has not observed DST since 2012.
                    dev.Parameters[5103].WriteToDevice(0);
                } 
                else if (RawValue.Contains("America/Argentina/Buenos_Aires"))
                {
                    //This zone has not observed DST since 2009.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("America/Bahia"))
                {
                    //This zone has not observed DST since 2003.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("America/Cancun"))
                {
                    // This zone never observed DST until 2015-02; observed DST between 2015-02 and 2023-10;
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("America/Caracas"))
                {
                    //This zone has not observed DST since 2016.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("America/Cuiaba"))
                {
                    //DST was observed between 2012-10 and 2019-04.
                    dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("America/Mazatlan"))
                {
                   //This zone has observed DST between 1970 and 2022-10, but has not observed DST since 2022-10.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("America/Mexico_City"))
                {
                    //This zone has observed DST between 1939 and 2022-10, but has not observed DST since 2022-10.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("America/Montevideo"))
                {
                   //This zone has observed DST between 1920 and 2015, but has not observed DST since 2016.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("America/Punta_Arenas"))
                {
                   //This zone has observed DST between 1969 and 2021, but has not observed DST since 2022.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("America/Sao_Paulo"))
                {
                    //This zone has not observed DST since 2018.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("America/Whitehorse"))
                {
                   //This zone has not observed DST since 2020-11.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Amman"))
                {
                   //This zone has not observed DST since 2017.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Baghdad"))
                {
                   //This zone has not observed DST since 1984.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Baku"))
                {
                    //This zone never observed DST until 1997; observed DST between 1997 and 2015;
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Barnaul"))
                {
                    // This zone never observed DST until 1981; observed DST between 1981 and 1995;
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Chita"))
                {
                   //This zone has not observed DST since 1981.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Damascus"))
                {
                    // This zone never observed DST until 1983; observed DST between 1983 and 2023-10;
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Dhaka"))
                {
                   //This zone has not observed DST since 2009.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Hovd"))
                {
                   //This zone has not observed DST since 2017.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Irkutsk"))
                {
                   //This zone has not observed DST since 1983.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Kamchatka"))
                {
                   //This zone has not observed DST since 1995.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Karachi"))
                {
                   //This zone has not observed DST since 2008.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Krasnoyarsk"))
                {
                   //This zone never observed DST until 1988; observed DST between 1988 and 1991;
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Magadan"))
                {
                   //This zone has not observed DST since 1991.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Novosibirsk"))
                {
                   //This zone never observed DST until 1983; observed DST between 1983 and 1993;
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Omsk"))
                {
                   //This zone has not observed DST since 1992.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Pyongyang"))
                {
                   //This zone observed DST between 1973 and 2018.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Qyzylorda"))
                {
                   //This zone never observed DST until 1982; observed DST between 1982 and 1991;
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Sakhalin"))
                {
                   //This zone has not observed DST since 1997.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Srednekolymsk"))
                {
                   //This zone has not observed DST since 1991.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Tehran"))
                {
                    // This zone uses Persian calendar, but will not observe DST Farvardin 1, 1404 AP.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Tomsk"))
                {
                   //This zone never observed DST until 1981; observed DST between 1981 and 1995;
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Ulaanbaatar"))
                {
                    // This zone observed DST between 1984 and 2016, but has not observed DST since 2017.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Vladivostok"))
                {
                   //This zone has not observed DST since 1997.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Yakutsk"))
                {
                   //This zone has not observed DST since 1981.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Yekaterinburg"))
                {
                   //This zone has not observed DST since 1984.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Asia/Yerevan"))
                {
                    // This zone has observed DST between 1957 and 2011, but has not observed DST since 2012.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Australia/Perth"))
                {
                   //This zone has not observed DST since 2009.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Europe/Astrakhan"))
                {
                    // This zone never observed DST until 1981; observed DST between 1981 and 1996;
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Europe/Istanbul"))
                {
                   //This zone observed DST between 1910 and 2016.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Europe/Kaliningrad"))
                {
                   //This zone has not observed DST since 2011.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Europe/Minsk"))
                {
                   //This zone never observed DST until 1982; observed DST between 1982 and 2014;
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Europe/Moscow"))
                {
                   //This zone has not observed DST since 2014.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Europe/Samara"))
                {
                    // This zone observed DST between 1981 and 1990 and not since 2010.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Europe/Saratov"))
                {
                   //This zone never observed DST until 1981; observed DST between 1981 and 1988;
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Europe/Volgograd"))
                {
                    // This zone observed DST between 1981 and 1988 and not after 2011.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Indian/Mauritius"))
                {
                   //This zone has not observed DST since 2008.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Pacific/Apia"))
                {
                   //This zone has not observed DST since 2021-09.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Pacific/Bougainville"))
                {
                    // This zone has not observed DST since 2014.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Pacific/Fiji"))
                {
                   //This zone has not observed DST since 2021.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                else if (RawValue.Contains("Pacific/Tongatapu"))
                {
                   //This zone has observed DST between 1999 and 2016, but has not observed DST since 2017.
                   dev.Parameters[5103].WriteToDevice(0);
                }
                #endregion

                #region DST Regel
                else if (ianaTimeZones.timeZoneInfo[zoneIndex].SupportsDaylightSavingTime == true)
                {
                    // Zones not listed above get the flag from the Windows zone's
                    // SupportsDaylightSavingTime. The listed zones are forced to 0 whatever
                    // Windows reports.
                    dev.Parameters[5103].WriteToDevice(1);
                }
                else
                {
                    dev.Parameters[5103].WriteToDevice(0);
                }
                #endregion
            }
        }



        /// <summary>
        /// Starts from the Windows zones held in TimeZoneSelection and keeps only those that
        /// TZConvert maps to an IANA name under the "001" territory. ianaTimeZones starts empty,
        /// and its timeZoneInfo and IanaTimeZone are filled together, so their indices stay
        /// aligned; WriteToDevice relies on this.
        /// </summary>
        public ParameterTimeZoneSelection()
        {
            timeZones = new TimeZoneSelection();
            ianaTimeZones = new TimeZoneSelection();
            ianaTimeZones.timeZoneInfo.Clear();
            List<ParameterValueState> parameterValueStates = new List<ParameterValueState>();
            foreach (var timezone in timeZones.timeZoneInfo)
            {
                string ianaZoneName = TZConvert.WindowsToIana(timezone.Id, "001");
                if (ianaZoneName != null)
                {
                    ianaTimeZones.timeZoneInfo.Add(timezone);
                    ianaTimeZones.IanaTimeZone.Add(ianaZoneName);
                }
            }
            
            this.ParameterStates = new List<ParameterValueState>();
            foreach (var timezone in ianaTimeZones.timeZoneInfo)
            {
                ParameterValueState state = new ParameterValueState();
                // Looks up by DisplayName, so if two Windows zones share a display name, both
                // resolve to the first one's IANA name.
                var index = ianaTimeZones.timeZoneInfo.FindIndex(x => x.DisplayName == timezone.DisplayName);
                state.Value = ianaTimeZones.IanaTimeZone[index];
                state.Key = ianaTimeZones.IanaTimeZone[index];
                parameterValueStates.Add(state);
            }
            // Several Windows zones can map to the same IANA name. Grouping keeps one entry per
            // name, and the list is sorted by name with ordinal-insensitive default ordering.
            this.ParameterStates = parameterValueStates
            .GroupBy(g => g.Value)
            .Select(s => s.First())
            .ToList()
            .OrderBy(o => o.Value).ToList();

        }
    }
}
