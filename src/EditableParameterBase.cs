/*
 * Base for user-editable entries: it holds the editing range and step, and writes the entry's
 * RawValue to the device parameter at ParaId, SubId.
 */
using System;
using HERMES.Interface;

namespace VelraLix.Model
{
    [Serializable]
    public class EditableParameterBase : ParameterBase
    {
        public virtual float MinValue { get; set; }
        public virtual float MaxValue { get; set; }
        public float Increment { get; set; }

        /// <summary>
        /// Text des Bearbeitungsdialogs.
        /// </summary>
        public string EditText { get; set; }

        /// <summary>
        /// Schreibt RawValue an ParaId, SubId.
        /// </summary>
        public virtual void WriteToDevice(Device dev)
        {
            // A ParaId the device lacks makes this dictionary lookup throw; ParameterCodeInput
            // overrides the method to write nothing.
            dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
        }
    }
}
