/*
 * Holds commissioning data as a virtual multi-state parameter: four info objects, free-text notes,
 * a flag and a view state, each with change notification for bindings. The device read and write
 * overrides do nothing, so these values live only in this object and whatever serializes it.
 */
namespace VelraLix.Model
{
    using System;

    using HERMES.Interface;
    using VelraLix.Generic;
    using VelraLix.Properties;
    using System.Windows.Controls;
    using System.Windows;
    using System.Resources;
    using System.Windows.Media.TextFormatting;

    [Serializable]
    public class ParameterInbetriebnahmeAbschluss : ParameterVirtualMultiState
    {
        public InbetriebnameProjekt Projekt { get; set; }
        public InbetriebnamePlanerInfo Planer { get; set; }
        public InbetriebnameInstallateurInfo Installateur { get; set; }
        public InbetriebnameKundeInfo Kunde { get; set; }


        private String _Notizen;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged;
        /// the other notifying properties here behave the same way.
        /// </summary>
        public String Notizen
        {
            set
            {
                _Notizen = value;
                OnPropertyChanged("Notizen");
            }
            get
            {
                return _Notizen;
            }
        }
  

        private bool _IstInbetriebnahme;
        public bool IstInbetriebnahme
        {
            get
            {
                return _IstInbetriebnahme;
            }
            set
            {
                _IstInbetriebnahme = value;
                OnPropertyChanged("IstInbetriebnahme");
            }
        }

        /// <summary>
        /// Integer copy of ViewState. The ViewState setter keeps it in step, but assigning it
        /// directly does not change ViewState.
        /// </summary>
        private int _ViewStateAsInt;
        public int ViewStateAsInt
        {
            get
            {
                return _ViewStateAsInt;
            }
            set
            {
                _ViewStateAsInt = value;
                OnPropertyChanged("ViewStateAsInt");
            }
        }


        private InbetriebnahmeViewState _ViewState;
        public InbetriebnahmeViewState ViewState
        {
            get
            {
                return _ViewState;
            }
            set
            {
                _ViewState = value;
                // The integer copy is updated first, so listeners see ViewStateAsInt change before
                // ViewState.
                ViewStateAsInt = (int)value;
                OnPropertyChanged("ViewState");
            }
        }

        /// <summary>
        /// Left empty, so a device read leaves every field as it is.
        /// </summary>
        public override void ReadFromDevice(Device dev, Generic.ParameterCrawler crawler)
        {

        }

        /// <summary>
        /// Left empty, so nothing here is sent to the device.
        /// </summary>
        public override void WriteToDevice(Device dev)
        {
         
        }


        /// <summary>
        ///Initializes a new instance of the <see cref="ParameterInbetriebnahmeAbschluss"/> class.
        /// </summary>
        public ParameterInbetriebnahmeAbschluss()
            : base()
        {
            // All four info objects are created here, so none is null right after construction.
            Projekt = new InbetriebnameProjekt();

            Planer = new InbetriebnamePlanerInfo();
            Installateur = new InbetriebnameInstallateurInfo();
            Kunde = new InbetriebnameKundeInfo();
        
            // Notes start from the NotizenIBS application setting. Because they are assigned
            // through the properties, change events already fire during construction.
            Notizen = Properties.Settings.Default.NotizenIBS;
            ViewState = InbetriebnahmeViewState.InbetriebnahmeViewState_Auswahl;
            IstInbetriebnahme = true;
        }



    }
}
