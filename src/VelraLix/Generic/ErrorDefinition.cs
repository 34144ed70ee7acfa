/*
 * Holds one error entry: a byte id, a byte sub-id, display text and whether it is confirmable.
 */
using System;

namespace VelraLix.Generic
{
    [Serializable]
    public class ErrorDefinition
    {
        public byte ErrorId { get; set; }
        public byte ErrorSubId { get; set; }
        public string ErrorText { get; set; }
        public bool IsConfirmable { get; set; }
    }
}
