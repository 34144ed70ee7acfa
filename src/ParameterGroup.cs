using System;

namespace VelraLix.Model
{
    /// <summary>
    /// Gruppe im Menü: ihre Einträge tragen ihre GroupId, BaseGroupId ist die übergeordnete Gruppe.
    /// </summary>
    [Serializable]
    public class ParameterGroup : ParameterBase
    {
        public UInt16 BaseGroupId { get; set; }
        public string IconPath { get; set; }
    }
}
