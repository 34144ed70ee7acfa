using System;

namespace VelraLix.Model
{
    /// <summary>
    /// Ein Gerätewert an ParaId, SubId, als Text wie in den Definitionen.
    /// </summary>
    [Serializable]
    public class ParameterCheck
    {
        public string ParaId { get; set; }
        public string SubId { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Was eine Gruppe beim Betreten oder Verlassen in das Gerät schreibt: Value an ParaId, SubId.
    /// </summary>
    [Serializable]
    public class ParameterAction : ParameterCheck
    {
    }
}
