/*
 * Models an EnOcean learn-mode screen that is backed by device parameters 981 to 986 and 1006.
 * ReadFromDevice pulls the learn state, device id, three EEP bytes and sensor byte through the
 * crawler into private fields. Their setters raise change notifications for the derived display
 * strings, and RawValue is then set on the UI dispatcher. WriteToDevice acts on whatever
 * ParameterCommand holds: it toggles learn mode, drops received data, submits the chosen EEP or
 * sensor name, or triggers a save. Most display text is looked up in application resources by
 * learn state.
 */
using HERMES.Interface;
using VelraLix.Generic;
using System;
using System.Collections.Generic;
using System.Windows;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterEnOceanAnlernmodus : ParameterMultiState
    {
        #region public
        public string FallbackValue;
        public string Identifier;

        //Icon
        public string IconPath { get; set; }

        //Name
        public string VirtualName { get; set; }

        //Learn Status
        public bool IsLearnmodeActive
        {
            get
            {
                return _isLearnmodeActive;
            }
            // Notifies ButtonState and InfoState on every assignment, whether or not the value
            // changed, so the button caption follows the mode.
            set
            {
                _isLearnmodeActive = value;
                OnPropertyChanged("ButtonState");
                OnPropertyChanged("InfoState");
            }
        }

        /// <summary>
        /// Holds the learn state byte read from parameter 981. A new value refreshes
        /// LearnStateString, InfoText and ButtonSaveEnabled.
        /// </summary>
        private byte LearnState
        {
            get
            {
                return _learnState;
            }

            set
            {
                // The equality guard keeps repeated reads of the same state from raising
                // notifications.
                if (_learnState != value)
                {
                    _learnState = value;
                    OnPropertyChanged("LearnState");
                    OnPropertyChanged("LearnStateString");
                    OnPropertyChanged("InfoText");
                    OnPropertyChanged("ButtonSaveEnabled");
                }
            }
        }

        public string LearnStateString
        {
            get
            {
                // RECEIVED_DATA and SAVE_DATA still show as on, which is consistent with
                // ReadFromDevice treating every state other than OFF as active. States without a
                // case here, such as the specific error states, fall through to the error text.
                switch (LearnState)
                {
                    case (byte)EnOceanLearnState_e.e_EOL_STATE_OFF:
                        return App.Instance.TryFindResource("AUS") as string;
                    case (byte)EnOceanLearnState_e.e_EOL_STATE_ON:
                    case (byte)EnOceanLearnState_e.e_EOL_STATE_RECEIVED_DATA:
                    case (byte)EnOceanLearnState_e.e_EOL_STATE_SAVE_DATA:
                        return App.Instance.TryFindResource("EIN") as string;
                    case (byte)EnOceanLearnState_e.e_EOL_STATE_ERROR:
                        return App.Instance.TryFindResource("Fehler") as string;
                }
                return App.Instance.TryFindResource("Fehler") as string;
            }
        }

        //VirtualValue
        public string VirtualValue
        {
            get
            {
                // Uses the same state mapping as LearnStateString, but looks up resource keys with
                // different casing.
                switch (LearnState)
                {
                    case (byte)EnOceanLearnState_e.e_EOL_STATE_OFF:
                        return App.Instance.TryFindResource("Aus") as string;
                    case (byte)EnOceanLearnState_e.e_EOL_STATE_ON:
                    case (byte)EnOceanLearnState_e.e_EOL_STATE_RECEIVED_DATA:
                    case (byte)EnOceanLearnState_e.e_EOL_STATE_SAVE_DATA:
                        return App.Instance.TryFindResource("Ein") as string;
                    case (byte)EnOceanLearnState_e.e_EOL_STATE_ERROR:
                        return App.Instance.TryFindResource("Fehler") as string;
                }
                return App.Instance.TryFindResource("Fehler") as string;
            }
        }

        //Save Button Enabled
        public bool ButtonSaveEnabled
        {
            get
            {
                // Saving is offered only while the device reports received data waiting for
                // confirmation.
                if (LearnState == (byte)EnOceanLearnState_e.e_EOL_STATE_RECEIVED_DATA)
                    return true;
                return false;
            }
        }

        public string ButtonState
        {
            get
            {
                // The caption changes resource key with IsLearnmodeActive, matching
                // SwitchLearnMode in WriteToDevice, which writes the opposite of the current mode.
                if (IsLearnmodeActive)
                    return App.Instance.TryFindResource("deaktivieren") as string;
                return App.Instance.TryFindResource("aktivieren") as string;
            }
        }

        //Device Id
        public string DeviceIdString
        {
            get
            {
                // Formats the id as eight uppercase hex digits, zero-padded; for example 0x1A2B
                // becomes "00001A2B".
                return DeviceId.ToString("X8");
            }
        }

        /// <summary>
        /// The device id read from parameter 982. Changing it also notifies DeviceIdString.
        /// </summary>
        private UInt32 DeviceId
        {
            get
            {
                return _deviceId;
            }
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

        //Device Type
        public ParameterValueState SelectedSensorValue { get; set; }
        /// <summary>
        /// Lookup table for SensorNameString, whose keys are parsed as integers to match the sensor
        /// byte.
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
                if (_sensorName != value)
                {
                    _sensorName = value;
                    OnPropertyChanged("SensorName");
                    OnPropertyChanged("SensorNameString");
                }
            }
        }

        public string SensorNameString
        {
            get
            {
                // Does a linear search that compares the sensor byte with each key parsed as an
                // int. A key that fails to parse counts as 0, so it matches a SensorName of 0.
                // Returns "-" when nothing matches, and throws if SensorTypesListed is null.
                foreach (ParameterValueState state in SensorTypesListed)
                {
                    int id = 0;
                    int.TryParse(state.Key, out id);
                    if (SensorName == id)
                        return state.Value;
                }
                return "-";
            }
        }

        //EEP
        public byte eepRORG
        {
            get
            {
                return _eepRORG;
            }
            set
            {
                // Each of the three EEP bytes also notifies EEPstring, so the combined display
                // updates when any one of them changes.
                if (_eepRORG != value)
                {
                    _eepRORG = value;
                    OnPropertyChanged("eepRORG");
                    OnPropertyChanged("EEPstring");
                }
            }
        }

        public byte eepFUNC
        {
            get
            {
                return _eepFUNC;
            }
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

        public byte eepTYP
        {
            get
            {
                return _eepTYP;
            }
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

        public string EEPstring
        {
            get
            {
                // Each byte becomes two uppercase hex digits separated by four spaces; for example
                // RORG 0xA5, FUNC 0x02 and TYP 0x05 give "A5    02    05".
                return eepRORG.ToString("X2") + "    " + eepFUNC.ToString("X2") + "    " + eepTYP.ToString("X2");
            }
        }

        /// <summary>
        /// The user's EEP choice, kept apart from the read eep fields and written only by the
        /// SubmitEEpData command.
        /// </summary>
        public byte SelectedEEpRORG { get; set; }
        public byte SelectedEEpFUNC { get; set; }
        public byte SelectedEEpTYP { get; set; }


        // Teach in OK Button 
        public bool IsTeachInOkVisible()
        {
            // Uses the same condition as ButtonSaveEnabled and is reachable by name through
            // GetProperty.
            if (LearnState == (byte)EnOceanLearnState_e.e_EOL_STATE_RECEIVED_DATA)
                return true;
            return false;
        }

        //Info Text
        public string InfoText
        {
            get
            {
                // OFF and the generic ERROR state both yield an empty string here, unlike
                // LearnStateString. Only the three specific error states get their own message.
                switch (LearnState)
                {
                    case (byte)EnOceanLearnState_e.e_EOL_STATE_OFF:
                        return "";
                    case (byte)EnOceanLearnState_e.e_EOL_STATE_ON:
                        return App.Instance.TryFindResource("EinlerntasteDruecken") as string;
                    case (byte)EnOceanLearnState_e.e_EOL_STATE_RECEIVED_DATA:
                        return App.Instance.TryFindResource("EEpUeberpruefen") as string;
                    case (byte)EnOceanLearnState_e.e_EOL_STATE_SAVE_DATA:
                        return App.Instance.TryFindResource("EEpEingeben") as string;
                    case (byte)EnOceanLearnState_e.e_EOL_STATE_ERROR_NOT_SUPPORTED:
                        return App.Instance.TryFindResource("GeraetNichtUnterstuetzt") as string;
                    case (byte)EnOceanLearnState_e.e_EOL_STATE_ERROR_ALREADY_EXISTS:
                        return App.Instance.TryFindResource("GeraetBereitsVorhanden") as string;
                    case (byte)EnOceanLearnState_e.e_EOL_STATE_ERROR_LIST_FULL:
                        return App.Instance.TryFindResource("GeraeteListeVoll") as string;
                }
                return "";
            }
        }



        public override string Value
        {
            get
            {
                // Returns "-" while the element is disabled. Otherwise it matches only
                // ParameterStates and ignores the display list that the base class would prefer.
                if (!isElementEnabled)
                    return "-";
                int rawValueInt = 0;
                // Unparsable raw values and keys both become 0, so they match each other.
                int.TryParse(RawValue, out rawValueInt);
                foreach (ParameterValueState pvs in ParameterStates)
                {
                    int IntKey = 0;
                    int.TryParse(pvs.Key, out IntKey);
                    if (rawValueInt == IntKey)
                        return pvs.Value;
                }
                return "-";
            }
        }

        /// <summary>
        /// Selects the action WriteToDevice performs; it is set by the caller before each write.
        /// </summary>
        public string ParameterCommand { get; set; }
        #endregion

        #region Overrides
        public override void WriteToDevice(Device dev)
        {
            // Nothing is written when no command is set or no device is given, and unknown
            // commands are ignored.
            if (ParameterCommand != null && dev != null)
                switch (ParameterCommand)
                {
                    case "SwitchLearnMode":
                        // Does not change IsLearnmodeActive locally. The flag follows the device
                        // only after the next ReadFromDevice reads 981.
                        if (IsLearnmodeActive)
                            dev.Parameters[981].WriteToDevice("0");
                        else
                            dev.Parameters[981].WriteToDevice("1");
                        break;
                    case "DropLastReceivedData":
                        // Keeps learn mode running by setting the state to ON, then zeroes the
                        // device id (982), the three EEP bytes (983 to 985) and the sensor name
                        // (986).
                        dev.Parameters[981].WriteToDevice((byte)EnOceanLearnState_e.e_EOL_STATE_ON);
                        dev.Parameters[982].WriteToDevice((UInt32)0);
                        dev.Parameters[983].WriteToDevice((byte)0);
                        dev.Parameters[984].WriteToDevice((byte)0);
                        dev.Parameters[985].WriteToDevice((byte)0);
                        dev.Parameters[986].WriteToDevice((byte)0);   //device name
                        break;
                    case "SaveDeviceData":
                        // Writes only parameter 1006 and leaves 981 to 986 untouched.
                        dev.Parameters[1006].WriteToDevice((byte)1);
                        break;
                    case "SubmitEEpData":
                        // Sends the user-selected EEP bytes, not the eep values last read from the
                        // device.
                        dev.Parameters[983].WriteToDevice(SelectedEEpRORG);
                        dev.Parameters[984].WriteToDevice(SelectedEEpFUNC);
                        dev.Parameters[985].WriteToDevice(SelectedEEpTYP);
                        break;
                    case "SubmitSensorName":
                        // Requires SelectedSensorValue to be non-null; its Key string is written
                        // as it stands.
                        dev.Parameters[986].WriteToDevice(SelectedSensorValue.Key);
                        break;
                }
        }

        public override object GetProperty(string Property)
        {
            // Only the name "IsOkButtonVisible" is recognised; any other name returns null.
            if (Property == "IsOkButtonVisible")
                return IsTeachInOkVisible();
            return null;
        }

        public override void ReadFromDevice(Device dev, Generic.ParameterCrawler crawler)
        {
            // Refreshes this parameter's own id in the crawler, then takes the learn state from
            // the cached raw value of 981, subindex 0. Parameters 982 to 986 are each refreshed
            // explicitly before their typed reads below.
            crawler.ReadFromDevice(ParaId);
            string learnStateString = crawler.RawValue(981, 0);

            byte learnStateValue = (byte)EnOceanLearnState_e.e_EOL_STATE_OFF;
            // When parsing fails, byte.TryParse leaves 0 in learnStateValue.
            byte.TryParse(learnStateString, out learnStateValue);
            LearnState = learnStateValue;
            // Every state other than OFF, including error states, counts as active learn mode.
            if (LearnState == (byte)EnOceanLearnState_e.e_EOL_STATE_OFF)
                this.IsLearnmodeActive = false;
            else
                this.IsLearnmodeActive = true;
            crawler.ReadFromDevice(982);
            DeviceId = crawler.ReadFromDevice<UInt32>(982, 0);
            crawler.ReadFromDevice(983);
            crawler.ReadFromDevice(984);
            crawler.ReadFromDevice(985);

            eepRORG = crawler.ReadFromDevice<byte>(983, 0);
            eepFUNC = crawler.ReadFromDevice<byte>(984, 0);
            eepTYP = crawler.ReadFromDevice<byte>(985, 0);

            crawler.ReadFromDevice(986);
            SensorName = crawler.ReadFromDevice<byte>(986, 0);

            // The fields above are set on the calling thread, but RawValue is assigned through the
            // application dispatcher. Without a current application RawValue keeps its old value,
            // and exceptions from the dispatcher call are swallowed.
            if (Application.Current != null)
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        RawValue = learnStateString;
                    });
                }
                catch { }
            }
        }

        private byte _learnState;
        private UInt32 _deviceId;
        private byte _sensorName;
        private bool _isLearnmodeActive;
        private byte _eepRORG;
        private byte _eepFUNC;
        private byte _eepTYP;
        #endregion
    }
}
