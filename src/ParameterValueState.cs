using System;

namespace VelraLix.Model
{
    /// <summary>
    /// Ein Zustand eines Auswahlparameters: Key ist der Gerätewert, Value der angezeigte Text.
    /// </summary>
    [Serializable]
    public class ParameterValueState
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Zustand mit Auswahl, z.B. ein Tag in der Tagesliste des Zeitprogramms.
    /// </summary>
    [Serializable]
    public class ParameterValueStateSelection : ParameterValueState
    {
        public bool Selected { get; set; }
    }
}
