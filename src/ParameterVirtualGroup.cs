/*
 * A read-only parameter whose displayed value is built from device parameters according to its
 * Identifier. ReadFromDevice builds the string on the calling thread through CreateValueString and
 * assigns it to RawValue on the application dispatcher; Value returns RawValue unchanged. BACnet
 * identifiers read this parameter's own id and subindex, and sensor identifiers look up parameters
 * 250 and 251 at a per-sensor subindex. Unrecognised identifiers yield FallbackValue.
 */
using VelraLix.Generic;
using VelraLix.Model;
using HERMES.Interface;
using System;
using System.Windows;


namespace VelraLix.Model
{
    [Serializable]
    public class ParameterVirtualGroup : ParameterBase
    {
        public string FallbackValue;
        public string Identifier;
        public  string IconPath { get; set; }

        public override string Value
        {
            get
            {
                return RawValue;
            }
        }

        public string VirtualName { get; set; }

        public override void ReadFromDevice(Device dev, Generic.ParameterCrawler crawler)
        {
            string ValueString = CreateValueString(Identifier, dev, crawler);
            // Without a current application the computed string is discarded, and dispatcher
            // exceptions are swallowed.
            if(Application.Current!=null)
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                            RawValue = ValueString;
                    });
                }
                catch { }
            }
        }

        private string CreateValueString(string Ident,Device dev, ParameterCrawler crawler)
        {
            switch (Ident)
            {
                case "BacNetAnalogInput":
                case "BacNetAnalogValue":
                case "BacNetBinaryValue":
                case "BacNetBinaryInput":
                case "BacNetMultiStateInput":
                case "BacNetMultiStateValue":
                    string val = crawler.ReadFromDevice(ParaId, SubId);
                    // An empty reading falls back to FallbackValue, while a null reading is
                    // returned as it is.
                    if (val != "")
                        return val;
                    else
                        return FallbackValue;

                // CfgSensor1 to CfgSensor4 map to subindices 0 to 3 of parameters 250 and 251.
                case "CfgSensor1":
                    return CreateTypeValueStringSensor( dev,0,  crawler);

                case "CfgSensor2":
                    return CreateTypeValueStringSensor(dev, 1, crawler);

                case "CfgSensor3":
                    return CreateTypeValueStringSensor(dev, 2, crawler);

                case "CfgSensor4":
                    return CreateTypeValueStringSensor(dev, 3, crawler);

                case "EnOceanAnlern":
                    crawler.ReadFromDevice(ParaId);
                    // Only the exact raw "0" counts as off; any other text, including an empty
                    // string, selects the on resource.
                    if (crawler.RawValue(ParaId, SubId) == "0")
                        return App.Instance.TryFindResource("AusKlein") as string;
                    else
                        return App.Instance.TryFindResource("EinKlein") as string;

                case "EnOceanGeraet":
                    return "";
            }
            return FallbackValue;
        }

        private string CreateTypeValueStringSensor(Device dev, ushort SubId, ParameterCrawler crawler)
        {
            // read values from device so that the value we get string is actually right
            crawler.ReadFromDevice(250);
            crawler.ReadFromDevice(251);

            // get the string of the sensor in question from our parameter list
            // this is kinda ugly but we don't keep a reference to the actual parameters here
            // so we have to fetch it again ...

            string RawString_AktiveSensoren = crawler.RawValue(250, SubId);
            string RawString_SensorTyp = crawler.RawValue(251, SubId);

            // Parameter 250 at the sensor's subindex gates the result: zero or unparsable text
            // means inactive, and "-" is shown.
            ushort v_AktiveSensoren = 0;
            ushort.TryParse(RawString_AktiveSensoren, out v_AktiveSensoren);
            if (v_AktiveSensoren > 0)
            {

                ushort v_SensorTyp = 0;
                ushort.TryParse(RawString_SensorTyp, out v_SensorTyp);
                // The type number is cast to SensorTyp_e, and any value other than the four
                // handled members yields "-".
                SensorTyp_e Typ = (SensorTyp_e)v_SensorTyp;
                switch (Typ)
                {
                    case SensorTyp_e.SENSOR_TYP_CO2:
                        return App.Instance.TryFindResource("CO2") as string;
                    case SensorTyp_e.SENSOR_TYP_RF:
                        return App.Instance.TryFindResource("rF") as string;
                    case SensorTyp_e.SENSOR_TYP_VOC:
                        return App.Instance.TryFindResource("VOC") as string;
                    case SensorTyp_e.SENSOR_TYP_DIGITAL:
                        return App.Instance.TryFindResource("Digital") as string;
                }
            }


            return "-";
        }
    }

}
