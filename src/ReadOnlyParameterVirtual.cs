/*
 * Builds a read-only display entry whose value and name come from other device parameters rather
 * than from ParaId. Identifier selects the source. "ActSensor1" to "ActSensor4" describe sensor
 * slots 0 to 3 from parameters 250, 251, 255 and a measurement parameter. "ActEnOceanDev1" to
 * "ActEnOceanDev8" describe EnOcean device slots 0 to 7 from parameters 980, 987 and 995.
 * ReadFromDevice computes both texts first and then stores them in RawValue and Name on the UI
 * thread. Most wording comes from application resources looked up by key.
 */
using System;
using System.Windows;
using VelraLix.Generic;
using HERMES.Interface;

namespace VelraLix.Model
{
    [Serializable]
    public class ReadOnlyParameterVirtual : ReadOnlyParameterBase 
    {
        /// <summary>
        /// Name shown when Identifier is unknown or the selected sensor or device yields no
        /// specific name.
        /// </summary>
        public string FallbackValue;
        /// <summary>
        /// Must be one of the twelve identifiers in CreateValueString; any other value gives an
        /// empty value and FallbackValue as name.
        /// </summary>
        public string Identifier;

        /// <summary>
        /// Value has no mapping of its own; the texts are final when stored.
        /// </summary>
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

            // Both builders issue their own reads, so value and name come from separate read
            // calls; they are assigned only after both have finished.
            String val = CreateValueString(Identifier, dev, crawler);
            String name = CreateNameString(Identifier, dev, crawler);

            if (App.Current != null)
            {
                try
                {
                    // Dispatcher.Invoke runs each assignment on the UI thread and waits; without
                    // App.Current both texts are dropped and the old RawValue and Name remain.
                    App.Current.Dispatcher.Invoke(() => { RawValue = val; });
                    App.Current.Dispatcher.Invoke(() => { Name = name; });
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// The digit in Identifier is one-based and the slot passed on is zero-based, so
        /// "ActSensor3" reads slot 2 and "ActEnOceanDev8" reads slot 7.
        /// </summary>
        private string CreateNameString(string Ident, Device dev, ParameterCrawler crawler)
        {
            switch (Ident)
            {
                case "ActSensor1":
                    {
                        return CreateNameStringSensor(dev, 0, crawler);
                    }
                case "ActSensor2":
                    {
                        return CreateNameStringSensor(dev, 1, crawler);
                    }
                case "ActSensor3":
                    {
                        return CreateNameStringSensor(dev, 2, crawler);
                    }
                case "ActSensor4":
                    {
                        return CreateNameStringSensor(dev, 3, crawler);
                    }
                case "ActEnOceanDev1":
                    {
                        return CreateActNameStringEnOcean(dev, 0, crawler);
                    }
                case "ActEnOceanDev2":
                    {
                        return CreateActNameStringEnOcean(dev, 1, crawler);
                    }
                case "ActEnOceanDev3":
                    {
                        return CreateActNameStringEnOcean(dev, 2, crawler);
                    }
                case "ActEnOceanDev4":
                    {
                        return CreateActNameStringEnOcean(dev, 3, crawler);
                    }
                case "ActEnOceanDev5":
                    {
                        return CreateActNameStringEnOcean(dev, 4, crawler);
                    }
                case "ActEnOceanDev6":
                    {
                        return CreateActNameStringEnOcean(dev, 5, crawler);
                    }
                case "ActEnOceanDev7":
                    {
                        return CreateActNameStringEnOcean(dev, 6, crawler);
                    }
                case "ActEnOceanDev8":
                    {
                        return CreateActNameStringEnOcean(dev, 7, crawler);
                    }
                default:
                    {
                        return FallbackValue;
                    }
            }
        }

        /// <summary>
        /// Same mapping as CreateNameString; an unknown Identifier gives an empty value.
        /// </summary>
        private string CreateValueString(string Ident, Device dev, ParameterCrawler crawler)
        {
            switch (Ident)
            {
                case "ActSensor1":
                    {
                        return CreateValueStringSensor(dev, 0, crawler);
                    }
                case "ActSensor2":
                    {
                        return CreateValueStringSensor(dev, 1, crawler);
                    }
                case "ActSensor3":
                    {
                        return CreateValueStringSensor(dev, 2, crawler);
                    }
                case "ActSensor4":
                    {
                        return CreateValueStringSensor(dev, 3, crawler);
                    }
                case "ActEnOceanDev1":
                    {
                        return CreateActValueStringEnOcean(dev, 0, crawler);
                    }
                case "ActEnOceanDev2":
                    {
                        return CreateActValueStringEnOcean(dev, 1, crawler);
                    }
                case "ActEnOceanDev3":
                    {
                        return CreateActValueStringEnOcean(dev, 2, crawler);
                    }
                case "ActEnOceanDev4":
                    {
                        return CreateActValueStringEnOcean(dev, 3, crawler);
                    }
                case "ActEnOceanDev5":
                    {
                        return CreateActValueStringEnOcean(dev, 4, crawler);
                    }
                case "ActEnOceanDev6":
                    {
                        return CreateActValueStringEnOcean(dev, 5, crawler);
                    }
                case "ActEnOceanDev7":
                    {
                        return CreateActValueStringEnOcean(dev, 6, crawler);
                    }
                case "ActEnOceanDev8":
                    {
                        return CreateActValueStringEnOcean(dev, 7, crawler);
                    }
                default:
                    {
                        return "";
                    }
            }
        }

        /// <summary>
        /// Names a sensor slot after its type. Parameter 250 at the slot must parse to a value
        /// above 0, and IsElementEnabledStyle must be true, for the CO2, RF or VOC types to get
        /// their resource text. A digital sensor breaks out of the switch and, like any other type
        /// or an unset slot, gets FallbackValue.
        /// </summary>
        private string CreateNameStringSensor(Device dev, UInt16 SubId, ParameterCrawler crawler)
        {
            // Both parameters are read before their slot values are taken; the type is only used
            // once the slot counts as set.
            crawler.ReadFromDevice(250);
            crawler.ReadFromDevice(251);
            string SensorSollString = crawler.RawValue(250, SubId);
            string SensorTypeString = crawler.RawValue(251, SubId);

            UInt16 sensor_soll;
            // A missing or unparsable value leaves sensor_soll at 0, which counts as unset.
            UInt16.TryParse(SensorSollString, out sensor_soll);

            if (sensor_soll > 0)
            {
                UInt16 sensor_type;
                UInt16.TryParse(SensorTypeString, out sensor_type);
                if (IsElementEnabledStyle)
                {
                    switch ((SensorTyp_e)sensor_type)
                    {
                        case SensorTyp_e.SENSOR_TYP_DIGITAL:
                            {
                                break;
                            }
                        case SensorTyp_e.SENSOR_TYP_CO2:
                            {
                                // TryFindResource returns null when the key is missing, so the
                                // name can become null here.
                                return App.Instance.TryFindResource("Co2Wert") as string;
                            }
                        case SensorTyp_e.SENSOR_TYP_RF:
                            {
                                return App.Instance.TryFindResource("FeuchteWert") as string;
                            }
                        case SensorTyp_e.SENSOR_TYP_VOC:
                            {
                                return App.Instance.TryFindResource("VocWert") as string;
                            }
                    }
                }
            }
            return FallbackValue;
        }

        /// <summary>
        /// Parameter 980 at sub-index 0 holds a count; any count above 0 lets the ID at the slot be
        /// read from 987, and a non-zero ID is shown after the "DeviceID" resource text.
        /// </summary>
        private string CreateActNameStringEnOcean(Device dev, UInt16 SubId, ParameterCrawler crawler)
        {
            crawler.ReadFromDevice(980);
            string SensorCountString = crawler.RawValue(980, 0);

            UInt16 sensorCount;
            UInt16.TryParse(SensorCountString, out sensorCount);

            if (sensorCount > 0)
            {
                crawler.ReadFromDevice(987);

                // The ID is read at the slot index passed in.
                uint sensorId = crawler.ReadFromDevice<uint>(987, SubId);

                // An ID of 0 counts as no device and gives FallbackValue.
                if (sensorId > 0)
                {
                    // X8 gives eight upper-case hex digits with leading zeros, so ID 0x0001A2B3
                    // shows as "0001A2B3".
                    return string.Format((App.Instance.TryFindResource("DeviceID") as string) + " {0:X8}", sensorId);
                }
            }
            return FallbackValue;
        }

        /// <summary>
        /// Builds the value text of a sensor slot: 250 decides whether the slot is set, 251 gives
        /// the sensor type and 255 the room label index, then the measurement parameter matching
        /// the type is read at the same slot.
        /// </summary>
        private string CreateValueStringSensor(Device dev, UInt16 SubId, ParameterCrawler crawler)
        {
            crawler.ReadFromDevice(250);
            crawler.ReadFromDevice(251);
            crawler.ReadFromDevice(255);
            string SensorSollString = crawler.RawValue(250, SubId);
            string SensorTypeString = crawler.RawValue(251, SubId);
            string SensorRoom = crawler.RawValue(255, SubId);

            UInt16 sensor_soll;
            UInt16.TryParse(SensorSollString, out sensor_soll);

            UInt16 sensor_benennung;
            // An unparsable room value is passed on as 0.
            UInt16.TryParse(SensorRoom, out sensor_benennung);

            if (sensor_soll > 0)
            {
                float messwert = 0.0f;
                UInt16 sensor_type;
                UInt16.TryParse(SensorTypeString, out sensor_type);
                // Each type reads its own parameter: CO2 270, RF 272, VOC 274, digital 259; other
                // types fall through to the empty result.
                switch ((SensorTyp_e)sensor_type)
                {
                    case SensorTyp_e.SENSOR_TYP_CO2:
                        {
                            crawler.ReadFromDevice(270);
                            float.TryParse(crawler.RawValue(270, SubId), out messwert);
                            // The format rounds the reading to a whole number and puts two spaces
                            // after the room text, so room text R and 812.6 give "R  813ppm".
                            return string.Format("{0}  {1:0.}ppm", CreateRoomString(sensor_benennung), messwert);
                        }
                    case SensorTyp_e.SENSOR_TYP_RF:
                        {
                            crawler.ReadFromDevice(272);
                            float.TryParse(crawler.RawValue(272, SubId), out messwert);
                            return string.Format("{0}  {1:0.}%", CreateRoomString(sensor_benennung), messwert);
                        }
                    case SensorTyp_e.SENSOR_TYP_VOC:
                        {
                            crawler.ReadFromDevice(274);
                            float.TryParse(crawler.RawValue(274, SubId), out messwert);
                            return string.Format("{0}  {1:0.}ppm", CreateRoomString(sensor_benennung), messwert);
                        }
                    case SensorTyp_e.SENSOR_TYP_DIGITAL:
                        {
                            crawler.ReadFromDevice(259);
                            float.TryParse(crawler.RawValue(259, SubId), out messwert);
                            // Any reading above 0 counts as active; 0 or an unparsable reading
                            // shows inactive.
                            if (messwert > 0)
                            {
                                // The text is the "Digital" resource followed by the "aktiv" or
                                // "inaktiv" resource, separated by one space.
                                return string.Format("{0} {1}", App.Instance.TryFindResource("Digital") as string, App.Instance.TryFindResource("aktiv"));
                            }
                            else
                            {
                                return string.Format("{0} {1}", App.Instance.TryFindResource("Digital") as string, App.Instance.TryFindResource("inaktiv"));
                            }
                        }
                }
            }
            // An unset slot or an unrecognised type gives an empty value.
            return "";
        }

        /// <summary>
        /// Describes the types of an EnOcean slot. The text starts with "Typ:", which is all that
        /// remains when the count in 980 is 0 or neither nibble names a listed type. The type byte
        /// from 995 at the slot holds a first type in its low nibble and a second type in its high
        /// nibble.
        /// </summary>
        private string CreateActValueStringEnOcean(Device dev, UInt16 SubId, ParameterCrawler crawler)
        {
            crawler.ReadFromDevice(980);
            string SensorCountString = crawler.RawValue(980, 0);

            UInt16 sensorCount;
            UInt16.TryParse(SensorCountString, out sensorCount);

            string devtypestr = "Typ:";

            if (sensorCount > 0)
            {
                crawler.ReadFromDevice(995);
                crawler.ReadFromDevice(993);
                crawler.ReadFromDevice(994);

                // As with the ID, the type byte is read at the slot index passed in.
                byte devtype = crawler.ReadFromDevice<byte>(995, SubId);
                
                // For example byte 0x31 gives devtype1 1 and devtype2 3.
                uint devtype1 = (uint)(devtype & 0xF);
                uint devtype2 = (uint)((devtype >> 4) & 0xF);
                
                // Either nibble at 7 or above returns an empty text instead of "Typ:", so the
                // switches only see 0 to 6.
                if (devtype1 >= 7)
                    return "";
                
                if (devtype2 >= 7)
                    return "";
                
                switch ((EnOceanDeviceType_e)devtype1)
                {
                    // The first type follows "Typ:" directly.
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_CO2:
                        {
                            devtypestr = string.Format("{0}{1}", devtypestr, App.Instance.TryFindResource("CO2") as string);
                        }
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_RF:
                        {
                            devtypestr = string.Format("{0}{1}", devtypestr, App.Instance.TryFindResource("rF") as string);
                        }
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_VOC:
                        {
                            devtypestr = string.Format("{0}{1}", devtypestr, App.Instance.TryFindResource("VOC") as string);
                        }
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_TASTER:
                        {
                            devtypestr = string.Format("{0}{1}", devtypestr, App.Instance.TryFindResource("EnOceanTaster") as string);
                        }
                        break;
                    // ENOCEAN_DEVICE_TEMPERATUR is written as the literal "T" instead of a
                    // resource lookup.
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_TEMPERATUR:
                        {
                            devtypestr = string.Format("{0}{1}", devtypestr, "T");
                        }
                        break;

                    // UNKNOWN0, UNKNOWN6 and any other value below 7 add nothing to the text.
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_UNKNOWN0:
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_UNKNOWN6:
                    default:
                        {

                        }
                        break;
                }

                switch ((EnOceanDeviceType_e)devtype2)
                {
                    // The second type is added after four spaces even when the first added
                    // nothing, giving for example "Typ:    " followed by the resource text.
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_CO2:
                        {
                            devtypestr = string.Format("{0}    {1}", devtypestr, App.Instance.TryFindResource("CO2") as string);
                        }
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_RF:
                        {
                            devtypestr = string.Format("{0}    {1}", devtypestr, App.Instance.TryFindResource("rF") as string);
                        }
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_VOC:
                        {
                            devtypestr = string.Format("{0}    {1}", devtypestr, App.Instance.TryFindResource("VOC") as string);
                        }
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_TASTER:
                        {
                            devtypestr = string.Format("{0}    {1}", devtypestr, App.Instance.TryFindResource("EnOceanTaster") as string);
                        }
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_TEMPERATUR:
                        {
                            devtypestr = string.Format("{0}    {1}", devtypestr, "T");
                        }
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_UNKNOWN0:
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_UNKNOWN6:
                    default:
                        {
                        }
                        break;
                }
            }
            return devtypestr;
        }

        /// <summary>
        /// Maps the room index from parameter 255 to a resource text; values of 12 or more, or one
        /// no case lists, give an empty text, and a missing resource key gives null.
        /// </summary>
        private string CreateRoomString(UInt16 val)
        {
            if (val < 12)
            {
                switch ((SensorBenennung_e)val)
                {
                    case SensorBenennung_e.SENSOR_1:
                        return (App.Instance.TryFindResource("Sensor1") as string);
                    case SensorBenennung_e.SENSOR_2:
                        return (App.Instance.TryFindResource("Sensor2") as string);
                    case SensorBenennung_e.SENSOR_3:
                        return (App.Instance.TryFindResource("Sensor3") as string);
                    case SensorBenennung_e.SENSOR_4:
                        return (App.Instance.TryFindResource("Sensor4") as string);
                    case SensorBenennung_e.SENSOR_BAD:
                        return (App.Instance.TryFindResource("Bad") as string);
                    case SensorBenennung_e.SENSOR_WC:
                        return (App.Instance.TryFindResource("WC") as string);
                    case SensorBenennung_e.SENSOR_KINDERZIMMER:
                        return (App.Instance.TryFindResource("Kinderzimmer") as string);
                    case SensorBenennung_e.SENSOR_KUECHE:
                        return (App.Instance.TryFindResource("Küche") as string);
                    case SensorBenennung_e.SENSOR_SCHLAFZIMMER:
                        return (App.Instance.TryFindResource("Schlafzimmer") as string);
                    case SensorBenennung_e.SENSOR_WOHNZIMMER:
                        return (App.Instance.TryFindResource("Wohnzimmer") as string);
                    case SensorBenennung_e.SENSOR_ZONE1:
                        return (App.Instance.TryFindResource("Zone1") as string);
                    case SensorBenennung_e.SENSOR_ZONE2:
                        return (App.Instance.TryFindResource("Zone2") as string);
                }
            }
            return "";
        }
    }
}
