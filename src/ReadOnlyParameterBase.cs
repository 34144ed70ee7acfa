using System;

namespace VelraLix.Model
{
    /// <summary>
    /// Basis der Anzeigeeinträge, die nichts in das Gerät schreiben.
    /// </summary>
    [Serializable]
    public class ReadOnlyParameterBase : ParameterBase
    {
    }
}
