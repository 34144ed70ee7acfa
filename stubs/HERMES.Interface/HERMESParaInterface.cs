// Stand-in for the device library HERMES.Interface: the connection to the units. The stand-in's
// unit is a data set file: the one the environment variable HERMES_DATENSATZ names, else
// Geraet.xml beside the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace HERMES.Interface
{
    public class HERMESParaInterface
    {
        public List<Device> Devices { get; private set; }

        public HERMESParaInterface()
        {
            Devices = new List<Device>();
        }

        /// <summary>
        /// Verbindet das Gerät; gibt null, wenn keines gefunden wird.
        /// </summary>
        public Device FindDevice()
        {
            string pfad = Environment.GetEnvironmentVariable("HERMES_DATENSATZ");
            if (String.IsNullOrEmpty(pfad))
                pfad = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Geraet.xml");

            Device dev = Device.ReadFromFile(pfad);
            if (dev != null)
                Devices.Add(dev);
            return dev;
        }

        public void DropDevice(Device dev)
        {
            if (!Devices.Remove(dev))
                throw new InvalidOperationException("Gerät ist nicht verbunden");
            dev.Disconnect();
        }
    }
}
