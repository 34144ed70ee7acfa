using System;
using System.Collections.Generic;
using System.Linq;
using HERMES.Interface;

namespace VelraLix.Generic
{
    /// <summary>
    /// Liest die Gerätewerte für einen Aktualisierungszyklus des Models: jeder Parameter wird je
    /// Zyklus höchstens einmal aus dem Gerät gelesen, wie viele Einträge ihn auch fragen. Eine Id,
    /// die das Gerät nicht hat, wirft wie das Gerät selbst.
    /// </summary>
    public class ParameterCrawler
    {
        private Device Device;

        private HashSet<UInt16> GeleseneParameter = new HashSet<UInt16>();

        public ParameterCrawler(Device dev)
        {
            Device = dev;
        }

        /// <summary>
        /// Beginnt einen neuen Zyklus.
        /// </summary>
        public void ParameterCrawlerDoWork()
        {
            GeleseneParameter.Clear();
        }

        public void ReadFromDevice(UInt16 paraId)
        {
            Parameter para = Device.Parameters[paraId];
            if (GeleseneParameter.Add(paraId))
            {
                para.ReadFromDevice();
            }
        }

        public string ReadFromDevice(UInt16 paraId, UInt16 subId)
        {
            ReadFromDevice(paraId);
            return RawValue(paraId, subId);
        }

        public T ReadFromDevice<T>(UInt16 paraId, UInt16 subId)
        {
            return AlsTyp<T>(ReadFromDevice(paraId, subId));
        }

        public T[] ReadFromDevice<T>(UInt16 paraId)
        {
            ReadFromDevice(paraId);
            return Device.Parameters[paraId].Values.Select(AlsTyp<T>).ToArray();
        }

        /// <summary>
        /// Der zuletzt gelesene Text.
        /// </summary>
        public string RawValue(UInt16 paraId, UInt16 subId)
        {
            return Device.Parameters[paraId].RawValue(subId);
        }

        public string RawValue(UInt16 paraId)
        {
            return RawValue(paraId, 0);
        }

        private static T AlsTyp<T>(string text)
        {
            if (text == null)
                return default(T);
            return (T)Convert.ChangeType(text, typeof(T));
        }
    }
}
