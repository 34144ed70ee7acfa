// Stand-in for the device library HERMES.Interface: the ventilation unit, its parameters held in
// memory. A data set file (XML) holds each parameter's id, sub count, access modes and values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace HERMES.Interface
{
    public class Device
    {
        public Dictionary<UInt16, Parameter> Parameters { get; private set; }

        internal bool Verbunden = true;

        public Device()
        {
            Parameters = new Dictionary<UInt16, Parameter>();
        }

        public bool ParameterExists(UInt16 paraId)
        {
            return Parameters.ContainsKey(paraId);
        }

        /// <summary>
        /// Liest die Werte aller Parameter; ohne erneutLesen nur die, die noch keinen Wert haben.
        /// </summary>
        public void ReadAllParameterValues(bool erneutLesen)
        {
            foreach (Parameter para in Parameters.Values)
            {
                if (erneutLesen || para.Values.All(x => x == null))
                    para.ReadFromDevice();
            }
        }

        public void WriteToDevice(UInt16 paraId, UInt16 subId, string value)
        {
            Parameters[paraId].WriteToDevice(value, subId);
        }

        public void Disconnect()
        {
            Verbunden = false;
        }

        /// <summary>
        /// Schreibt die zuletzt gelesenen Werte als Datensatz.
        /// </summary>
        public void WriteToFile(string path)
        {
            using (StreamWriter writer = new StreamWriter(path))
            {
                DatensatzSerializer().Serialize(writer, Parameters.Values.ToList());
            }
        }

        /// <summary>
        /// Gibt null, wenn die Datei kein lesbarer Datensatz ist.
        /// </summary>
        public static Device ReadFromFile(string path)
        {
            try
            {
                Device dev = new Device();
                using (StreamReader reader = new StreamReader(path))
                {
                    foreach (Parameter para in (List<Parameter>)DatensatzSerializer().Deserialize(reader))
                    {
                        para.Values = para.Values ?? new string[para.SubIDCount];
                        para.GeraeteWerte = (string[])para.Values.Clone();
                        para.Geraet = dev;
                        dev.Parameters.Add(para.ParameterID, para);
                    }
                }
                return dev;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static XmlSerializer DatensatzSerializer()
        {
            return new XmlSerializer(typeof(List<Parameter>), new XmlRootAttribute("Datensatz"));
        }
    }
}
