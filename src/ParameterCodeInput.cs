using System;
using HERMES.Interface;

namespace VelraLix.Model
{
    /// <summary>
    /// Eingabe des Service- oder OEM-Codes. Der eingegebene Code ist RawValue; die Codes stehen in
    /// der Definition des Eintrags. Model.WriteParameterToDevice übernimmt die Modi.
    /// </summary>
    [Serializable]
    public class ParameterCodeInput : EditableParameterBase
    {
        public string ServiceCode { get; set; }
        public string OemCode { get; set; }

        public bool IsServiceModeEnabled
        {
            get { return IstCode(ServiceCode); }
        }

        public bool IsOemModeEnabled
        {
            get { return IstCode(OemCode); }
        }

        // Ein fehlender Code passt nie, eine leere Eingabe auf nichts.
        private bool IstCode(string code)
        {
            return !String.IsNullOrEmpty(RawValue) && RawValue == code;
        }

        /// <summary>
        /// Der Modus gehört dem Programm, in das Gerät wird nichts geschrieben.
        /// </summary>
        public override void WriteToDevice(Device dev)
        {
        }
    }
}
