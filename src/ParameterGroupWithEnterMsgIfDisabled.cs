/*
 * A parameter group with a disabled-state icon path and an entry message. ActualMessage always
 * returns MessageOnEnter and ignores assignments.
 */
using System;
using System.Windows;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterGroupWithEnterMsgIfDisabled : ParameterGroup
    {
        public string IconDisabledPath { get; set; }

        public string MessageOnEnter { get; set; }
        
        public string ActualMessage
        {
            get
            {
                return MessageOnEnter;
            }
            set { }
        }
    }
}
