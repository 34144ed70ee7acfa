/*
 * Shows and edits one slot of the device's EnOcean device list. ReadFromDevice pulls the slot's
 * entries from parameters 987 to 995 at SubId into change-notifying properties, each of which also
 * notifies its derived display string. It then builds a type summary for RawValue and a device-ID
 * caption for Name. The slot used for those two strings comes from Identifier ("EditEnOceanDev1"
 * to "EditEnOceanDev8" select slots 0 to 7), not from SubId. WriteToDevice acts on
 * ParameterCommand, either sending the chosen sensor name to parameter 991 or writing the slot to
 * parameter 1007 for "DeleteDevice".
 */
using VelraLix.Generic;
using HERMES.Interface;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterEnOceanDeviceEdit : EditableParameterBase
    {
        public String DisplayName { get; set; }
        public String DisplayValue { get; set; }
        public String Identifier { get; set; }
        public String FallbackValue { get; set; }

        /// <summary>
        /// Binding aliases: VirtualValue mirrors RawValue and VirtualName mirrors FallbackValue.
        /// </summary>
        public String VirtualValue { get { return RawValue; } }
        public String VirtualName { get { return FallbackValue; } }

        /// <summary>
        /// SensorTypesListed supplies the key/text pairs used by SensorNameString;
        /// SelectedSensorValue is the entry whose key "SubmitSensorName" writes.
        /// </summary>
        public ParameterValueState SelectedSensorValue { get; set; }
        public List<ParameterValueState> SensorTypesListed { get; set; }

        #region EditDevLists
        private byte _sensorName;                               //0
        /// <summary>
        /// Setters in this region raise notifications only on a real change, and they also notify
        /// the matching display string so that bound text refreshes with its source value.
        /// </summary>
        public byte SensorName
        {
            get { return _sensorName; }
            set
            {
                if (_sensorName != value)
                {
                    _sensorName = value;
                    OnPropertyChanged("SensorName");
                    OnPropertyChanged("SensorNameString");
                }
            }
        }
        /// <summary>
        /// Returns the text of the first listed entry whose key parses to SensorName, or "-" when
        /// none matches; keys that fail to parse count as 0. SensorTypesListed must be set before
        /// this is read.
        /// </summary>
        public String SensorNameString
        {
            get
            {
                foreach (ParameterValueState item in this.SensorTypesListed) 
                {
                    int key = 0;
                    int.TryParse(item.Key, out key);
                    if (SensorName == key) return item.Value;
                }
                return "-";
            }
        }

        private uint _deviceId;                                 //1
        /// <summary>
        /// Eight upper-case hex digits, e.g. 0x180ABCD gives "0180ABCD".
        /// </summary>
        public String DeviceIdString { get { return DeviceId.ToString("X8"); } }
        /// <summary>
        /// Private, so only ReadFromDevice sets it; bindings see it through DeviceIdString.
        /// </summary>
        private uint DeviceId
        {
            get { return _deviceId; }
            set
            {
                if (_deviceId != value)
                {
                    _deviceId = value;
                    OnPropertyChanged("DeviceId");
                    OnPropertyChanged("DeviceIdString");
                }
            }
        }
        private byte _eepRORG;                                  //2
        public byte eepRORG
        {
            get { return _eepRORG; }
            set
            {
                if (_eepRORG != value)
                {
                    _eepRORG = value;
                    OnPropertyChanged("eepRORG");
                    OnPropertyChanged("EEPstring");
                }
            }
        }
        private byte _eepFUNC;                                  //3
        public byte eepFUNC
        {
            get { return _eepFUNC; }
            set
            {
                if (_eepFUNC != value)
                {
                    _eepFUNC = value;
                    OnPropertyChanged("eepFUNC");
                    OnPropertyChanged("EEPstring");
                }
            }
        }
        private byte _eepTYP;                                   //4
        public byte eepTYP
        {
            get { return _eepTYP; }
            set
            {
                if (_eepTYP != value)
                {
                    _eepTYP = value;
                    OnPropertyChanged("eepTYP");
                    OnPropertyChanged("EEPstring");
                }
            }
        }
        /// <summary>
        /// Three two-digit hex bytes separated by four spaces, e.g. A5, 02, 05 gives "A5    02
        /// 05".
        /// </summary>
        public String EEPstring { get { return (eepRORG.ToString("X2") + "    " + eepFUNC.ToString("X2") + "    " + eepTYP.ToString("X2")); } }


        private uint _measurement1Type;                         //5
        public UInt32 Measurement1Type
        {
            get { return _measurement1Type; }
            set
            {
                if (_measurement1Type != value)
                {
                    _measurement1Type = value;
                    OnPropertyChanged("Measurement1Type");
                    OnPropertyChanged("Measurement1String");
                }
            }
        }

        /// <summary>
        /// Maps type codes 0 to 6 to localized resource texts and any other code to an empty
        /// string; a missing resource yields null. Code 1 uses a different resource here than in
        /// Measurement2String.
        /// </summary>
        public String Measurement1String
        {
            get
            {
                switch (Measurement1Type)
                {
                    case 0: return App.Instance.TryFindResource("EnOceanKeinMesswert") as String;
                    case 1: return App.Instance.TryFindResource("EnOceanTasterTCode") as String;
                    case 2: return App.Instance.TryFindResource("EnOceanTemperatur") as String;
                    case 3: return App.Instance.TryFindResource("EnOceanFeuchtigkeit") as String;
                    case 4: return App.Instance.TryFindResource("EnOceanCo2ppm") as String;
                    case 5: return App.Instance.TryFindResource("EnOceanVocppm") as String;
                    case 6: return App.Instance.TryFindResource("EnOceanVocId") as String;
                }
                return "";
            }
        }

        private uint _measurement2Type;                         //6
        public UInt32 Measurement2Type
        {
            get { return _measurement2Type; }
            set
            {
                if (_measurement2Type != value)
                {
                    _measurement2Type = value;
                    OnPropertyChanged("Measurement2Type");
                    OnPropertyChanged("Measurement2String");
                }
            }
        }
        public String Measurement2String
        {
            get
            {
                switch (Measurement2Type)
                {
                    case 0: return App.Instance.TryFindResource("EnOceanKeinMesswert") as String;
                    case 1: return App.Instance.TryFindResource("EnOceanTasterDauer") as String;
                    case 2: return App.Instance.TryFindResource("EnOceanTemperatur") as String;
                    case 3: return App.Instance.TryFindResource("EnOceanFeuchtigkeit") as String;
                    case 4: return App.Instance.TryFindResource("EnOceanCo2ppm") as String;
                    case 5: return App.Instance.TryFindResource("EnOceanVocppm") as String;
                    case 6: return App.Instance.TryFindResource("EnOceanVocId") as String;
                }
                return "";
            }
        }


        private float _measurement1Value;                       //7
        public float Measurement1Value
        {
            get { return _measurement1Value; }
            set
            {
                if (_measurement1Value != value)
                {
                    _measurement1Value = value;
                    OnPropertyChanged("Measurement1Value");
                    OnPropertyChanged("Measurement1ValueString");
                }
            }
        }
        /// <summary>
        /// One decimal place, e.g. 21.46 gives "21.5".
        /// </summary>
        public String Measurement1ValueString { get { return String.Format("{0:0.0}", Measurement1Value); } }


        private float _measurement2Value;                       //8
        public float Measurement2Value
        {
            get { return _measurement2Value; }
            set
            {
                if (_measurement2Value != value)
                {
                    _measurement2Value = value;
                    OnPropertyChanged("Measurement2Value");
                    OnPropertyChanged("Measurement2ValueString");
                }
            }
        }
        public String Measurement2ValueString { get { return String.Format("{0:0.0}", Measurement2Value); } }


        private byte _deviceStatus;                             //9
        public byte DeviceStatus
        {
            get { return _deviceStatus; }
            set
            {
                if (_deviceStatus != value)
                {
                    _deviceStatus = value;
                    OnPropertyChanged("DeviceStatus");
                    OnPropertyChanged("DeviceStatusString");
                }
            }
        }
        /// <summary>
        /// Status values 0, 1 and 2 map to resource texts; any other value shows as empty.
        /// </summary>
        public String DeviceStatusString
        {
            get
            {
                switch (DeviceStatus)
                {
                    case 0: return App.Instance.TryFindResource("GeraetOhneTimeout") as String;
                    case 1: return App.Instance.TryFindResource("OK") as String;
                    case 2: return App.Instance.TryFindResource("inaktiv") as String;
                }
                return "";
            }
        }

        #endregion EditDevLists


        public override String Value
        {
            get
            {
                return RawValue;
            }
        }

        /// <summary>
        /// Each parameter is first passed to crawler.ReadFromDevice, and then its element at SubId
        /// is read typed; every field below follows the same pairing.
        /// </summary>
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            crawler.ReadFromDevice(987);
            this.DeviceId = crawler.ReadFromDevice<UInt32>(987, this.SubId);

            crawler.ReadFromDevice(988);
            crawler.ReadFromDevice(989);
            crawler.ReadFromDevice(990);
            this.eepRORG = crawler.ReadFromDevice<Byte>(988, this.SubId); 
            this.eepFUNC = crawler.ReadFromDevice<Byte>(989, this.SubId); 
            this.eepTYP = crawler.ReadFromDevice<Byte>(990, this.SubId);

            crawler.ReadFromDevice(991);
            this.SensorName = crawler.ReadFromDevice<Byte>(991, this.SubId);

            crawler.ReadFromDevice(995);
            byte msr = crawler.ReadFromDevice<Byte>(995, this.SubId);
            // Byte 995 packs both measurement types as nibbles: 0x32 gives type 2 for measurement
            // 1 (low nibble) and type 3 for measurement 2 (high nibble).
            this.Measurement1Type = (UInt32)((msr >> 0) & 0xF);
            this.Measurement2Type = (UInt32)((msr >> 4) & 0xF);

            crawler.ReadFromDevice(993);
            crawler.ReadFromDevice(994);
            this.Measurement1Value = crawler.ReadFromDevice<float>(993, this.SubId);
            this.Measurement2Value = crawler.ReadFromDevice<float>(994, this.SubId);

            crawler.ReadFromDevice(992);
            this.DeviceStatus = crawler.ReadFromDevice<Byte>(992, this.SubId);

            // These helpers read 980, 987 and 993 to 995 through the crawler again, using the slot
            // taken from Identifier.
            String newValue = CreateValueString(this.Identifier, dev, crawler);
            String newName = CreateNameString(this.Identifier, dev, crawler);

            if (Application.Current != null)
            {
                try
                {
                    // Applied on the UI thread in two separate calls; without a running
                    // application, or if a call throws, the values stay as they were.
                    Application.Current.Dispatcher.Invoke(() => { RawValue = newValue; });
                    Application.Current.Dispatcher.Invoke(() => { Name = newName; });
                }
                catch
                {

                }
            }
        }
        public String ParameterCommand { get; set; }



        /// <summary>
        /// Does nothing when ParameterCommand or dev is null or the command is not one of the two
        /// below.
        /// </summary>
        public override void WriteToDevice(Device dev)
        {
            if (this.ParameterCommand != null && dev != null)
            {
                switch(this.ParameterCommand) 
                {
                    case "SubmitSensorName":
                        // Writes the selected entry's key to parameter 991 at this slot, so
                        // SelectedSensorValue must be set.
                        dev.Parameters[991].WriteToDevice(SelectedSensorValue.Key, SubId);
                        break;
                    case "DeleteDevice":
                        // The slot is sent one-based in sub-index 0 of parameter 1007: SubId 2 is
                        // written as 3.
                        dev.Parameters[1007].WriteToDevice<Byte>((Byte)(this.SubId + 1), 0);
                        break;
                }
            }
        }

        #region ReadMesswertAnzeigen

        /// <summary>
        /// Maps Identifier to a slot index; any other identifier falls back to FallbackValue.
        /// </summary>
        private String CreateNameString(String Ident, Device dev, ParameterCrawler crawler)
        {
            switch (Ident)
            {
                case "EditEnOceanDev1": return CreateActNameStringEnOcean(dev, 0, crawler);
                case "EditEnOceanDev2": return CreateActNameStringEnOcean(dev, 1, crawler);
                case "EditEnOceanDev3": return CreateActNameStringEnOcean(dev, 2, crawler);
                case "EditEnOceanDev4": return CreateActNameStringEnOcean(dev, 3, crawler);
                case "EditEnOceanDev5": return CreateActNameStringEnOcean(dev, 4, crawler);
                case "EditEnOceanDev6": return CreateActNameStringEnOcean(dev, 5, crawler);
                case "EditEnOceanDev7": return CreateActNameStringEnOcean(dev, 6, crawler);
                case "EditEnOceanDev8": return CreateActNameStringEnOcean(dev, 7, crawler);
            }
            return this.FallbackValue;
        }

        /// <summary>
        /// Parameter 980 is read as a count. A caption is built only when that count parses above
        /// zero and the slot's ID in 987 is non-zero; otherwise FallbackValue is returned.
        /// </summary>
        private String CreateActNameStringEnOcean(Device dev, UInt16 SubId, ParameterCrawler crawler)
        {
            crawler.ReadFromDevice(980);
            String sensorCountText = crawler.RawValue(980);
            UInt16 sensorCount = 0;
            UInt16.TryParse(sensorCountText, out sensorCount);
            if (sensorCount > 0)
            {
                crawler.ReadFromDevice(987);
                uint devId = crawler.ReadFromDevice<UInt32>(987, SubId);
                if (devId > 0)
                {
                    // The localized "DeviceID" text becomes part of the format string and is
                    // followed by the ID in eight hex digits, e.g. that text plus " 0180ABCD".
                    return String.Format((App.Instance.TryFindResource("DeviceID") as String) + " {0:X8}", devId);
                }
            }
            return this.FallbackValue;
        }
        /// <summary>
        /// Builds "Typ:" plus labels for both measurement types. With a count of zero or an
        /// unparsable count it returns "Typ:" alone, and a type code of 7 or more in either nibble
        /// returns an empty string.
        /// </summary>
        private String CreateActValueStringEnOcean(Device dev, UInt16 SubId, ParameterCrawler crawler)
        {
            crawler.ReadFromDevice(980);
            String sensorCountText = crawler.RawValue(980);
            UInt16 sensorCount = 0;
            UInt16.TryParse(sensorCountText, out sensorCount);
            String act = "Typ:";
            if (sensorCount > 0)
            {
                crawler.ReadFromDevice(995);
                crawler.ReadFromDevice(993);
                crawler.ReadFromDevice(994);
                byte msr = crawler.ReadFromDevice<Byte>(995, SubId);
                UInt32 measurement1Type = (UInt32)((msr >> 0) & 0xF);
                UInt32 measurement2Type = (UInt32)((msr >> 4) & 0xF);

                if (measurement1Type >= 7)
                {
                    return "";
                }
                else if (measurement2Type >= 7)
                {
                    return "";
                }
                else
                {
                    // The first label follows "Typ:" directly; UNKNOWN0, UNKNOWN6 and any value
                    // without a case add nothing.
                    switch ((EnOceanDeviceType_e)measurement1Type)
                    {
                        case EnOceanDeviceType_e.ENOCEAN_DEVICE_UNKNOWN0:
                        case EnOceanDeviceType_e.ENOCEAN_DEVICE_UNKNOWN6:
                            break;
                        case EnOceanDeviceType_e.ENOCEAN_DEVICE_CO2:
                            act = string.Format("{0}{1}", act, App.Instance.TryFindResource("CO2") as String);
                            break;
                        case EnOceanDeviceType_e.ENOCEAN_DEVICE_RF:
                            act = string.Format("{0}{1}", act, App.Instance.TryFindResource("rF") as String);
                            break;
                        case EnOceanDeviceType_e.ENOCEAN_DEVICE_VOC:
                            act = string.Format("{0}{1}", act, App.Instance.TryFindResource("VOC") as String);
                            break;
                        case EnOceanDeviceType_e.ENOCEAN_DEVICE_TASTER:
                            act = string.Format("{0}{1}", act, App.Instance.TryFindResource("EnOceanTaster") as String);
                            break;
                        case EnOceanDeviceType_e.ENOCEAN_DEVICE_TEMPERATUR:
                            act = string.Format("{0}{1}", act, "T");
                            break;
                    }
                    // The second label is preceded by four spaces, e.g. temperature and rF give
                    // "Typ:T    " followed by the rF text.
                    switch ((EnOceanDeviceType_e)measurement2Type)
                    {
                        case EnOceanDeviceType_e.ENOCEAN_DEVICE_UNKNOWN0:
                        case EnOceanDeviceType_e.ENOCEAN_DEVICE_UNKNOWN6:
                            break;
                        case EnOceanDeviceType_e.ENOCEAN_DEVICE_CO2:
                            act = string.Format("{0}    {1}", act, App.Instance.TryFindResource("CO2") as String);
                            break;
                        case EnOceanDeviceType_e.ENOCEAN_DEVICE_RF:
                            act = string.Format("{0}    {1}", act, App.Instance.TryFindResource("rF") as String);
                            break;
                        case EnOceanDeviceType_e.ENOCEAN_DEVICE_VOC:
                            act = string.Format("{0}    {1}", act, App.Instance.TryFindResource("VOC") as String);
                            break;
                        case EnOceanDeviceType_e.ENOCEAN_DEVICE_TASTER:
                            act = string.Format("{0}    {1}", act, App.Instance.TryFindResource("EnOceanTaster") as String);
                            break;
                        case EnOceanDeviceType_e.ENOCEAN_DEVICE_TEMPERATUR:
                            act = string.Format("{0}    {1}", act, "T");
                            break;
                    }
                }
            }
            return act;
        }


        /// <summary>
        /// Uses the same slot mapping as CreateNameString, but an unknown identifier yields an
        /// empty string.
        /// </summary>
        private String CreateValueString(String Ident, Device dev, ParameterCrawler crawler)
        {
            switch (Ident)
            {
                case "EditEnOceanDev1": return CreateActValueStringEnOcean(dev, 0, crawler);
                case "EditEnOceanDev2": return CreateActValueStringEnOcean(dev, 1, crawler);
                case "EditEnOceanDev3": return CreateActValueStringEnOcean(dev, 2, crawler);
                case "EditEnOceanDev4": return CreateActValueStringEnOcean(dev, 3, crawler);
                case "EditEnOceanDev5": return CreateActValueStringEnOcean(dev, 4, crawler);
                case "EditEnOceanDev6": return CreateActValueStringEnOcean(dev, 5, crawler);
                case "EditEnOceanDev7": return CreateActValueStringEnOcean(dev, 6, crawler);
                case "EditEnOceanDev8": return CreateActValueStringEnOcean(dev, 7, crawler);
            }
            return "";
        }
        #endregion ReadMesswertAnzeigen

    }
}
