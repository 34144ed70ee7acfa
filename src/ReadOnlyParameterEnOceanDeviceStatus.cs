/*
 * Reads one device slot's identifier, profile bytes, sensor type, two measurements and status into
 * properties that raise change notifications, and turns each of them into a display string.
 * ReadFromDevice requests every parameter id from the crawler before it takes that parameter's
 * typed value at SubId. Each setter notifies both the property and the string derived from it, so
 * notifications fire only on real changes. It then builds a type summary and a name for the slot
 * chosen by Identifier, re-reading some parameters, and assigns them to RawValue and Name on the
 * application dispatcher. Labels are looked up as application resources by key.
 */
using VelraLix.Generic;
using HERMES.Interface;
using System;
using System.Collections.Generic;
using System.Windows;

namespace VelraLix.Model
{
    [Serializable]
    public class ReadOnlyParameterEnOceanDeviceStatus : ReadOnlyParameterVirtual
    {
        /// <summary>
        /// zeigt Sensortype an und wird in der Auflistung an dritter
        /// Stelle beschrieben
        /// </summary>
        private byte _sensorName;
        /// <summary>
        /// Backing fields for the properties below. Each setter compares the new value with its
        /// field first, so assigning the same value raises no notification.
        /// </summary>
        private UInt32 _deviceId;
        private byte _eepRORG;
        private byte _eepFUNC;
        private byte _eepTYP;
        private UInt32 _measurement1Type;
        private UInt32 _measurement2Type;
        private float _measurement1Value;
        private float _measurement2Value;
        private byte _deviceStatus;

        public ParameterValueState SelectedSensorValue { get; set; }
        /// <summary>
        /// Pairs that SensorNameString searches. Each Key is parsed as an integer and compared with
        /// SensorName, and the Value of the match is the text shown.
        /// </summary>
        public List<ParameterValueState> SensorTypesListed { get; set; }
        public byte SensorName
        {
            get
            {
                return _sensorName;
            }
            set
            {
                // The derived SensorNameString is notified as well, because it is computed from
                // this value and would otherwise look unchanged. The other setters follow the same
                // two-notification pattern.
                if (_sensorName != value)
                {
                    _sensorName = value;
                    OnPropertyChanged(nameof(SensorName));
                    OnPropertyChanged(nameof(SensorNameString));
                }
            }
        }

        public string SensorNameString
        {
            get
            {
                // 0 - KeineMesswerte
                // 1 - Taste
                // 2 - Temperatursensor
                // 3 - Feuchtigkeitssensor
                // 4 - CO2ppm
                // 5 - VOCppm
                // 6 - VOCId
                foreach (var item in SensorTypesListed)
                {
                    // If TryParse fails, key stays 0.
                    int key = 0;
                    int.TryParse(item.Key, out key);
                    // Because a non-numeric key parses to 0, such an entry matches when SensorName
                    // is 0. The first matching entry wins, and with no match the text is "-".
                    if (SensorName == key) 
                    {
                        return item.Value;
                    }
                }
                return "-";
            }
        }
        public string DeviceIdString
        {
            get
            {
                // X8 pads to eight upper-case hex digits, e.g. 0x1A2B gives "00001A2B".
                return DeviceId.ToString("X8");
            }
        }
        /// <summary>
        /// Private, so the id reaches outside code only through DeviceIdString, which is notified
        /// alongside it.
        /// </summary>
        private UInt32 DeviceId {  
            get 
            {
                return _deviceId;
            }
            set
            {
                if (_deviceId != value) 
                {
                    _deviceId = value;
                    OnPropertyChanged(nameof(DeviceId));
                    OnPropertyChanged(nameof(DeviceIdString));
                }
            }
        }
        public byte eepRORG
        {
            get { return _eepRORG; }
            set
            {
                if (_eepRORG != value) 
                {
                    _eepRORG = value; 
                    OnPropertyChanged(nameof(eepRORG));
                    OnPropertyChanged(nameof(EEPstring));
                }
            }
        }
        public byte eepFUNC
        {
            get { return _eepFUNC; }
            set
            {
                if (_eepFUNC != value) 
                {
                    _eepFUNC = value; 
                    OnPropertyChanged(nameof(eepFUNC));
                    OnPropertyChanged(nameof(EEPstring));
                }
            }
        }
        public byte eepTYP
        {
            get { return _eepTYP; }
            set
            {
                if (_eepTYP != value) 
                {
                    _eepTYP = value; 
                    OnPropertyChanged(nameof(eepTYP));
                    OnPropertyChanged(nameof(EEPstring));
                }
            }
        }
        public string EEPstring
        {
            get
            {
                // Each byte becomes two upper-case hex digits, separated by four spaces, e.g.
                // 0x10, 0x02 and 0x05 give "10    02    05".
                return eepRORG.ToString("X2") + "    " + eepFUNC.ToString("X2") + "    " + eepTYP.ToString("X2");
            }
        }
        public UInt32 Measurement1Type
        {
            get { return _measurement1Type; }
            set
            {
                if (_measurement1Type != value)
                {
                    _measurement1Type = value;
                    OnPropertyChanged(nameof(Measurement1Type));
                    OnPropertyChanged(nameof(Measurement1String));
                }
            }
        }

        public string Measurement1String
        {
            get
            {
                // Type codes 0 to 6 map to resource texts, and any other code gives an empty
                // string.
                switch (Measurement1Type) 
                {
                    case 0: return App.Instance.TryFindResource("EnOceanKeinMesswert") as string;
                    case 1: return App.Instance.TryFindResource("EnOceanTasterTCode") as string;
                    case 2: return App.Instance.TryFindResource("EnOceanTemperatur") as string;
                    case 3: return App.Instance.TryFindResource("EnOceanFeuchtigkeit") as string;
                    case 4: return App.Instance.TryFindResource("EnOceanCo2ppm") as string;
                    case 5: return App.Instance.TryFindResource("EnOceanVocppm") as string;
                    case 6: return App.Instance.TryFindResource("EnOceanVocId") as string;
                    default: return "";
                }
            }
        }
        public UInt32 Measurement2Type
        {
            get { return _measurement2Type; }
            set
            {
                if (_measurement2Type != value)
                {
                    _measurement2Type = value;
                    OnPropertyChanged(nameof(Measurement2Type));
                    OnPropertyChanged(nameof(Measurement2String));
                }
            }
        }

        public string Measurement2String
        {
            get
            {
                switch (Measurement2Type)
                {
                    case 0: return App.Instance.TryFindResource("EnOceanKeinMesswert") as string;
                    // Code 1 uses a different resource key here than in Measurement1String, so the
                    // same code is labelled differently in the second slot.
                    case 1: return App.Instance.TryFindResource("EnOceanTasterDauer") as string;
                    case 2: return App.Instance.TryFindResource("EnOceanTemperatur") as string;
                    case 3: return App.Instance.TryFindResource("EnOceanFeuchtigkeit") as string;
                    case 4: return App.Instance.TryFindResource("EnOceanCo2ppm") as string;
                    case 5: return App.Instance.TryFindResource("EnOceanVocppm") as string;
                    case 6: return App.Instance.TryFindResource("EnOceanVocId") as string;
                    default: return "";
                }
            }
        }
        public float Measurement1Value
        {
            get { return _measurement1Value; }
            set
            {
                if (_measurement1Value != value)
                {
                    _measurement1Value = value;
                    OnPropertyChanged(nameof(Measurement1Value));
                    OnPropertyChanged(nameof(Measurement1ValueString));
                }
            }
        }

        public string Measurement1ValueString
        {
            get
            {
                // Shows one decimal place with the current culture's separator, e.g. 21.46f shows
                // as "21.5".
                return String.Format("{0:0.0}", Measurement1Value);
            }
        }

        public float Measurement2Value
        {
            get { return _measurement2Value; } 
            set
            {
                if (_measurement2Value != value)
                {
                    _measurement2Value = value;
                    OnPropertyChanged(nameof(Measurement2Value));
                    OnPropertyChanged(nameof(Measurement2ValueString));
                }
            }
        }

        public string Measurement2ValueString
        {
            get
            {
                return String.Format("{0:0.0}", Measurement2Value);
            }
        }
        public byte DeviceStatus {
            get { return _deviceStatus; }
            set
            {
                if (_deviceStatus != value)
                {
                    _deviceStatus = value;
                    OnPropertyChanged(nameof(DeviceStatus));
                    OnPropertyChanged(nameof(DeviceStatusString));
                }
            }
        }
        public string DeviceStatusString
        {
            get
            {
                // Only status values 0, 1 and 2 have texts, and any other value gives an empty
                // string.
                switch (DeviceStatus)
                {
                    case 0: return App.Instance.TryFindResource("GeraetOhneTimeout") as string;
                    case 1: return App.Instance.TryFindResource("OK") as string;
                    case 2: return App.Instance.TryFindResource("inaktiv") as string;
                    default: return "";
                }
            }
        }

        override public string Value
        {
            get
            {
                // RawValue holds the type summary built by CreateActValueStringEnOcean and
                // assigned at the end of ReadFromDevice.
                return RawValue;
            }
        }


        String CreateNameString(String Ident, Device dev, ParameterCrawler crawler)
        {

            // Maps the identifier suffixes 1 to 8 to slots 0 to 7, e.g. "ActEnOceanDev3" reads
            // slot 2. Any other identifier gives FallbackValue without touching the device.
            switch (Ident)
            {
                case "ActEnOceanDev1":
                    return CreateActNameStringEnOcean(dev, 0, crawler);
                case "ActEnOceanDev2":
                    return CreateActNameStringEnOcean(dev, 1, crawler);
                case "ActEnOceanDev3":
                    return CreateActNameStringEnOcean(dev, 2, crawler);
                case "ActEnOceanDev4":
                    return CreateActNameStringEnOcean(dev, 3, crawler);
                case "ActEnOceanDev5":
                    return CreateActNameStringEnOcean(dev, 4, crawler);
                case "ActEnOceanDev6":
                    return CreateActNameStringEnOcean(dev, 5, crawler);
                case "ActEnOceanDev7":
                    return CreateActNameStringEnOcean(dev, 6, crawler);
                case "ActEnOceanDev8":
                    return CreateActNameStringEnOcean(dev, 7, crawler);
                default:
                    return FallbackValue;
            }
        }

        /// <summary>
        /// The parameter named SubId hides the inherited property, so the id is read at the slot
        /// chosen by the identifier rather than at this object's own SubId.
        /// </summary>
        String CreateActNameStringEnOcean(Device dev, UInt16 SubId, ParameterCrawler crawler)
        {
            // Parameter 980 is read at sub-id 0 and parsed as an unsigned count. An unparsable
            // value or a count of 0 skips the id read and returns FallbackValue.
            crawler.ReadFromDevice(980);
            string sensorCountText = crawler.RawValue(980, 0);
            ushort sensorCount = 0;
            ushort.TryParse(sensorCountText, out sensorCount);
            if (sensorCount > 0)
            {
                crawler.ReadFromDevice(987);
                uint deviceId = crawler.ReadFromDevice<uint>(987, SubId);
                // An id of 0 also falls back. Otherwise the result is the DeviceID resource text,
                // a space, and the id as eight hex digits.
                if (deviceId > 0)
                {
                    return String.Format(App.Instance.TryFindResource("DeviceID") as string + " {0:X8}", deviceId);
                }
            }
            return FallbackValue;
        }

        String CreateValueString(String Ident, Device dev, ParameterCrawler crawler)
        {

            // Uses the same slot mapping as CreateNameString, but an unknown identifier yields an
            // empty string instead of FallbackValue.
            switch (Ident)
            {
                case "ActEnOceanDev1":
                    return CreateActValueStringEnOcean(dev, 0,crawler);
                case "ActEnOceanDev2":
                    return CreateActValueStringEnOcean(dev, 1, crawler);
                case "ActEnOceanDev3":
                    return CreateActValueStringEnOcean(dev, 2, crawler);
                case "ActEnOceanDev4":
                    return CreateActValueStringEnOcean(dev, 3, crawler);
                case "ActEnOceanDev5":
                    return CreateActValueStringEnOcean(dev, 4, crawler);
                case "ActEnOceanDev6":
                    return CreateActValueStringEnOcean(dev, 5, crawler);
                case "ActEnOceanDev7":
                    return CreateActValueStringEnOcean(dev, 6, crawler);
                case "ActEnOceanDev8":
                    return CreateActValueStringEnOcean(dev, 7, crawler);
                default:
                    return "";
            }
        }


        String CreateActValueStringEnOcean(Device dev, UInt16 SubId, ParameterCrawler crawler)
        {
            crawler.ReadFromDevice(980);
            string sensorCountText = crawler.RawValue(980, 0);
            ushort sensorCount = 0;
            ushort.TryParse(sensorCountText, out sensorCount);
            // The EnOceanType label is the prefix. When no devices are counted, it is returned
            // unchanged.
            string sensorTypeString = App.Instance.TryFindResource("EnOceanType") as string;
            if (sensorCount > 0)
            {
                crawler.ReadFromDevice(995);
                crawler.ReadFromDevice(993);
                crawler.ReadFromDevice(994);
                // The status byte is read at the slot index the identifier selects.
                var measurementTypes = crawler.ReadFromDevice<byte>(995, SubId);
                // The low nibble is the first type and the high nibble is the second, e.g. 0x42
                // gives a first type of 2 and a second type of 4.
                UInt32 measurement1Type = measurementTypes & 0x0Fu;
                UInt32 measurement2Type = ((UInt32)measurementTypes >> 4) & 0x0F;
                // A nibble can reach 15, so a value of 7 or above in either half makes the whole
                // summary empty instead of being cast to an undefined enum value.
                if (measurement1Type >= 7) return "";
                if (measurement2Type >= 7) return "";
                // The first type's label is appended straight after the prefix, and the unknown
                // members add nothing.
                switch ((EnOceanDeviceType_e)measurement1Type)
                {
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_CO2:
                        sensorTypeString = String.Format("{0}{1}", sensorTypeString, App.Instance.TryFindResource("CO2") as string);
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_RF:
                        sensorTypeString = String.Format("{0}{1}", sensorTypeString, App.Instance.TryFindResource("rF") as string);
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_VOC:
                        sensorTypeString = String.Format("{0}{1}", sensorTypeString, App.Instance.TryFindResource("VOC") as string);
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_TASTER:
                        sensorTypeString = String.Format("{0}{1}", sensorTypeString, App.Instance.TryFindResource("EnOceanTaster") as string);
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_TEMPERATUR:
                        sensorTypeString = String.Format("{0}{1}", sensorTypeString, "T");
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_UNKNOWN0:
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_UNKNOWN6:
                    default:
                        break;
                }
                // The second type's label is appended after four spaces, so a summary reads
                // prefix, first label, spaces, second label. The unknown members again add
                // nothing.
                switch ((EnOceanDeviceType_e)measurement2Type)
                {
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_UNKNOWN0:
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_CO2:
                        sensorTypeString = String.Format("{0}    {1}", sensorTypeString, App.Instance.TryFindResource("CO2") as string);
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_RF:
                        sensorTypeString = String.Format("{0}    {1}", sensorTypeString, App.Instance.TryFindResource("rF") as string);
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_VOC:
                        sensorTypeString = String.Format("{0}    {1}", sensorTypeString, App.Instance.TryFindResource("VOC") as string);
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_TASTER:
                        sensorTypeString = String.Format("{0}    {1}", sensorTypeString, App.Instance.TryFindResource("EnOceanTaster") as string);
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_TEMPERATUR:
                        sensorTypeString = String.Format("{0}    {1}", sensorTypeString, "T");
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_UNKNOWN6:
                    default:
                        break;
                }
            }
            return sensorTypeString;
        }


        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            // With no device nothing is read, and every property keeps its previous value.
            if (dev == null) return;
            // Each parameter is requested from the crawler before its typed value at this object's
            // SubId is taken. The fields use SubId, while the name and summary below use the slot
            // derived from Identifier, so the two can differ.
            crawler.ReadFromDevice(987);
            DeviceId = crawler.ReadFromDevice<UInt32>(987, SubId);
            crawler.ReadFromDevice(988);
            crawler.ReadFromDevice(989);
            crawler.ReadFromDevice(990);
            eepRORG = crawler.ReadFromDevice<byte>(988, SubId);
            eepFUNC = crawler.ReadFromDevice<byte>(989, SubId);
            eepTYP = crawler.ReadFromDevice<byte>(990, SubId);
            crawler.ReadFromDevice(991);
            SensorName = crawler.ReadFromDevice<byte>(991, SubId);
            crawler.ReadFromDevice(995);
            // The byte is split into two 4-bit type codes in the same way as in
            // CreateActValueStringEnOcean.
            var measurementTypes = crawler.ReadFromDevice<byte>(995, SubId);
            Measurement1Type = measurementTypes & 0x0Fu;
            Measurement2Type = ((UInt32)measurementTypes >> 4) & 0x0F;
            crawler.ReadFromDevice(993);
            crawler.ReadFromDevice(994);
            Measurement1Value = crawler.ReadFromDevice<float>(993, SubId);
            Measurement2Value = crawler.ReadFromDevice<float>(994, SubId);
            crawler.ReadFromDevice(992);
            DeviceStatus = crawler.ReadFromDevice<byte>(992, SubId);
            // These helpers request parameters 980, 987, 995, 993 and 994 again through the same
            // crawler.
            string newValue = CreateValueString(Identifier, dev,crawler);
            string newName = CreateNameString(Identifier, dev, crawler);
            // Without a running application the strings are built but never stored, so RawValue
            // and Name keep their old values.
            if (Application.Current != null)
            {
                try
                {
                    // RawValue and Name are set on the dispatcher thread, each in its own blocking
                    // Invoke. An exception from either is discarded, so a failure in the first
                    // also leaves Name unchanged.
                    Application.Current.Dispatcher.Invoke(() => { RawValue = newValue; });
                    Application.Current.Dispatcher.Invoke(() => { Name = newName; });
                }
                catch
                {
                }
            }

        }
    }



}
