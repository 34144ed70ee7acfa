/*
 * Shows a numeric raw value as one of two labels: a parsed value above zero gives OnState, and
 * anything else, including text that does not parse, gives OffState. The constructor fixes the
 * range to 0 to 1 in steps of 1.
 */
using System;
using VelraLix.Model;
using HERMES.Interface;
using VelraLix.Generic;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterBinary : EditableParameterBase
    {
        public string OnState { get; set; }
        public string OffState { get; set; }

        public override string Value
        {
            get
            {
                float wert = 0;
                float.TryParse(RawValue, out wert);
                if (wert > 0)
                    return OnState;
                else
                    return OffState;
            }
        }

        public ParameterBinary()
        {
            MinValue = 0;
            MaxValue = 1;
            Increment = 1;
        }
    }
}
