/*
 * Common base for the entries of the parameter definitions, read from XML. It holds the device
 * address (ParaId, SubId, SubIdCount), the raw text, and the view flags. Every setter raises
 * PropertyChanged so a bound view updates. ReadFromDevice fills RawValue through the cycle's
 * ParameterCrawler. Value is derived from RawValue and can be overridden by subclasses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using HERMES.Interface;
using VelraLix.Generic;

namespace VelraLix.Model
{
    /// <summary>
    /// Basis aller Einträge der Parameterdefinitionen. Die Definitionen nennen die Klasse mit
    /// xsi:type, darum steht jede Parameterklasse in der XmlInclude-Liste.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(EditableParameterBase))]
    [XmlInclude(typeof(ReadOnlyParameterBase))]
    [XmlInclude(typeof(ParameterGroup))]
    [XmlInclude(typeof(ParameterGroupWithEnterMsgIfDisabled))]
    [XmlInclude(typeof(ParameterGroupWithMsgAndAction))]
    [XmlInclude(typeof(ParameterHomeLeftGroup))]
    [XmlInclude(typeof(ParameterHomeRightGroup))]
    [XmlInclude(typeof(ParameterVirtualGroup))]
    [XmlInclude(typeof(ParameterBinary))]
    [XmlInclude(typeof(ParameterCodeInput))]
    [XmlInclude(typeof(ParameterDataset))]
    [XmlInclude(typeof(ParameterDate))]
    [XmlInclude(typeof(ParameterEnOceanAnlernmodus))]
    [XmlInclude(typeof(ParameterEnOceanDeviceEdit))]
    [XmlInclude(typeof(ParameterFerienDatum))]
    [XmlInclude(typeof(ParameterFloat))]
    [XmlInclude(typeof(ParameterFloatWithMinMaxDependency))]
    [XmlInclude(typeof(ParameterInbetriebnahmeAbschluss))]
    [XmlInclude(typeof(ParameterIpAdr))]
    [XmlInclude(typeof(ParameterMultiState))]
    [XmlInclude(typeof(ParameterMultiStateWithConfirmation))]
    [XmlInclude(typeof(ParameterMultiStateWithEnterMsg))]
    [XmlInclude(typeof(ParameterScheduleEdit))]
    [XmlInclude(typeof(ParameterString))]
    [XmlInclude(typeof(ParameterTime))]
    [XmlInclude(typeof(ParameterTimeZoneSelection))]
    [XmlInclude(typeof(ParameterVirtualFloat))]
    [XmlInclude(typeof(ParameterVirtualMultiState))]
    [XmlInclude(typeof(ParameterVirtualMultiStateBetriebsart))]
    [XmlInclude(typeof(ParameterVirtualMultiStateWithConfirmation))]
    [XmlInclude(typeof(ReadOnlyParameterDatumUhrzeit))]
    [XmlInclude(typeof(ReadOnlyParameterEnOceanDeviceStatus))]
    [XmlInclude(typeof(ReadOnlyParameterError))]
    [XmlInclude(typeof(ReadOnlyParameterHinweis))]
    [XmlInclude(typeof(ReadOnlyParameterVirtual))]
    public class ParameterBase : INotifyPropertyChanged
    {
        // field: NonSerialized applies to the event's backing field, so subscribed handlers are
        // not carried along when the object is binary-serialized.
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the handler is null, and raising the event does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        // ParaId 0 marks an entry with no device parameter, such as a group; ReadFromDevice skips
        // it.
        public UInt16 ParaId { get; set; }
        public UInt16 SubId { get; set; }
        // A nonzero SubIdCount overrides SubId: the entry reads sub ids 0 to SubIdCount−1.
        public UInt16 SubIdCount { get; set; }
        public UInt16 GroupId { get; set; }

        // Starts as empty text, so Value is not null before the first assignment.
        private string _rawValue = "";
        public string RawValue
        {
            get { return _rawValue; }
            set
            {
                _rawValue = value;
                OnPropertyChanged("RawValue");
                // Value is derived from RawValue, so it is announced as well, including when a
                // subclass overrides it. Both events fire even if the text is unchanged.
                OnPropertyChanged("Value");
            }
        }

        // Here the raw text is returned unchanged. ProtocollGenerator prints Value and skips
        // entries whose Value is null or empty.
        public virtual string Value
        {
            get { return RawValue; }
        }

        // Sichtbar und bedienbar, bis die Abhängigkeiten anderes sagen.
        protected bool isElementVisible = true;
        protected bool isElementEnabled = true;
        protected bool isElementEnabledStyle = true;

        // XmlIgnore keeps these flags out of the definitions; they are runtime state set from the
        // dependency lists.
        [XmlIgnore]
        public bool IsElementVisible
        {
            get { return isElementVisible; }
            set
            {
                isElementVisible = value;
                OnPropertyChanged("IsElementVisible");
            }
        }

        [XmlIgnore]
        public bool IsElementEnabled
        {
            get { return isElementEnabled; }
            set
            {
                isElementEnabled = value;
                OnPropertyChanged("IsElementEnabled");
            }
        }

        [XmlIgnore]
        public bool IsElementEnabledStyle
        {
            get { return isElementEnabledStyle; }
            set
            {
                isElementEnabledStyle = value;
                OnPropertyChanged("IsElementEnabledStyle");
            }
        }

        // The constructor creates all three lists, so code iterating them need not test for null.
        public List<ParameterVisibilityDependency> VisibilityDependency { get; set; }
        public List<ParameterVisibilityDependency> EnabledDependency { get; set; }
        public List<ParameterVisibilityDependency> EnabledStyleDependency { get; set; }

        public ParameterBase()
        {
            VisibilityDependency = new List<ParameterVisibilityDependency>();
            EnabledDependency = new List<ParameterVisibilityDependency>();
            EnabledStyleDependency = new List<ParameterVisibilityDependency>();
        }

        /// <summary>
        /// Weitere Eigenschaften für die Ansicht; ohne Eintrag null.
        /// </summary>
        public virtual object GetProperty(string Property)
        {
            return null;
        }

        /// <summary>
        /// Liest ParaId über den Crawler: mit SubIdCount alle SubIds mit "|" verbunden, sonst den
        /// Wert an SubId. Einträge ohne ParaId (Gruppen) lesen nichts.
        /// </summary>
        public virtual void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            // Groups and other entries without a device parameter read nothing and keep their
            // RawValue.
            if (ParaId == 0)
                return;

            // The crawler reads the parameter from the device at most once per cycle; later calls
            // reuse the stored values.
            crawler.ReadFromDevice(ParaId);

            string val = "";
            if (SubIdCount > 0)
            {
                // Example: SubIdCount 3 with sub values "1", "0" and "5" gives "1|0|5".
                for (ushort i = 0; i < SubIdCount; i++)
                {
                    if (i != 0)
                    {
                        val += "|";
                    }
                    // A null sub value concatenates as empty text, so "1", null and "5" give
                    // "1||5".
                    val += crawler.RawValue(ParaId, i);
                }
            }
            else
            {
                val = crawler.RawValue(ParaId, SubId);
            }

            // Assigning through the property raises the notifications for both RawValue and Value.
            RawValue = val;
        }
    }
}
