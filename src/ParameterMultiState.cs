/*
 * Maps a parameter's raw value to a display label through key/value state lists. It prefers
 * ParameterDisplayStates when that list has entries and otherwise uses ParameterStates.
 */
using HERMES.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterMultiState : EditableParameterBase
    {
        public List<ParameterValueState> ParameterStates{ get; set; }
        public List<ParameterValueState> ParameterDisplayStates { get; set; }

        public ParameterValueState ActualState()
        {
            // Compares keys as exact strings, so "01" does not match "1". Returns null when
            // nothing matches.
            if (ParameterDisplayStates != null && ParameterDisplayStates.Count > 0)  
                return ParameterDisplayStates.FirstOrDefault(x => x.Key == RawValue);
            return ParameterStates.FirstOrDefault(x => x.Key == RawValue);
        }

        public override string Value
        {
            get
            {

                // Value compares keys numerically instead: the raw value and the keys are parsed
                // as ints, and unparsable text becomes 0, so raw "01" matches key "1".
                int rawValueInt = 0;
                int.TryParse(RawValue, out rawValueInt);

                // If the display list has entries but none of them match, ParameterStates is not
                // consulted and "-" is returned.
                if (ParameterDisplayStates != null && ParameterDisplayStates.Count > 0)  // need some safety in case XML doesnt contain displaystate
                {
                    foreach (ParameterValueState pvs in ParameterDisplayStates)
                    {
                        int IntKey = 0;
                        int.TryParse(pvs.Key, out IntKey);
                        if (rawValueInt == IntKey)
                            return pvs.Value;
                    }
                }
                else
                {
                    foreach (ParameterValueState pvs in ParameterStates)
                    {
                        int IntKey = 0;
                        int.TryParse(pvs.Key, out IntKey);
                        if (rawValueInt == IntKey)
                            return pvs.Value;
                    }
                }

                return "-";
            }
        }





    }
}
