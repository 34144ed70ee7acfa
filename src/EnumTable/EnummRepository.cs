using System;
using System.Collections.Generic;
using TimeZoneConverter;

namespace VelraLix.Model.EnumTable
{
    public static class EnummRepository
    {
        /// <summary>
        /// Die Windows-Zeitzonen; IanaTimeZone füllt der Aufrufer Index für Index dazu.
        /// </summary>
        public class TimeZoneSelection
        {
            public List<TimeZoneInfo> timeZoneInfo { get; set; }
            public List<string> IanaTimeZone { get; set; }

            public TimeZoneSelection()
            {
                timeZoneInfo = new List<TimeZoneInfo>();
                IanaTimeZone = new List<string>();

                foreach (string windowsId in TZConvert.KnownWindowsTimeZoneIds)
                {
                    TimeZoneInfo zone;
                    try
                    {
                        zone = TZConvert.GetTimeZoneInfo(windowsId);
                    }
                    catch (TimeZoneNotFoundException)
                    {
                        continue;
                    }

                    // Unter Linux trägt die Zone die IANA-Id; die Liste führt die Windows-Id. Mono gibt
                    // als Anzeigenamen Kürzel wie "CET", die sich Zonen teilen, darum wird der
                    // IANA-Name zum Anzeigenamen. Regeln, die am Endtag der vorigen beginnen, weist
                    // CreateCustomTimeZone ab; sie bleiben weg.
                    if (zone.Id != windowsId)
                    {
                        List<TimeZoneInfo.AdjustmentRule> regeln = new List<TimeZoneInfo.AdjustmentRule>();
                        foreach (TimeZoneInfo.AdjustmentRule regel in zone.GetAdjustmentRules())
                        {
                            if (regeln.Count == 0 || regel.DateStart > regeln[regeln.Count - 1].DateEnd)
                                regeln.Add(regel);
                        }
                        zone = TimeZoneInfo.CreateCustomTimeZone(windowsId, zone.BaseUtcOffset, zone.Id,
                            zone.StandardName, zone.DaylightName, regeln.ToArray());
                    }
                    timeZoneInfo.Add(zone);
                }
            }
        }
    }
}
