/*
 * Sends a text value to sub-index SubId of parameter ParaId and shows RawValue unchanged; reading
 * uses the inherited ReadFromDevice.
 */
using System;
using HERMES.Interface;
using VelraLix.Generic;

using VelraLix.Steuerelemente.Picker;
using System.Windows;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterString : EditableParameterBase
    {
        public override string Value
        {
            get
            {
                return RawValue;
            }
        }

        public String SelectedValue { get; set; }


        public override void WriteToDevice(Device dev)
        {
            // Does nothing when no device is given.
            if (dev != null)
            {
               dev.Parameters[this.ParaId].WriteToDevice<String>(SelectedValue, this.SubId);
            }
        }
    }
}
