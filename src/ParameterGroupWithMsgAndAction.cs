/*
 * A parameter group with entry and leave messages and actions. The public ViewState field selects
 * which message ActualMessage returns.
 */
using System;
using VelraLix.Model;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterGroupWithMsgAndAction : ParameterGroup
    {

        public string IconDisabledPath { get; set; }

        public string MessageOnEnter { get; set; }
        public string MessageOnLeave { get; set; }

        public enum ViewState_e
        {
            ViewState_MessageOnEnter      = 0,
            ViewState_GroupEntered        = 1,
            ViewState_MessageOnLeaveBack  = 2,
            ViewState_MessageOnLeaveHome  = 3
        }

        public ViewState_e ViewState;

        public string ActualMessage
        {
            get
            {
                // The enter state gives MessageOnEnter, both leave states (back and home) give
                // MessageOnLeave, and GroupEntered gives an empty string. Assigning ActualMessage
                // has no effect.
                switch (ViewState)
                {
                    case ViewState_e.ViewState_MessageOnEnter:
                        return MessageOnEnter;
                    case ViewState_e.ViewState_MessageOnLeaveBack:
                    case ViewState_e.ViewState_MessageOnLeaveHome:
                        return MessageOnLeave;
                }
                return "";
                
            }
            set { }
        }


        public ParameterAction ActionOnEnter { get; set; }
        public ParameterAction ActionOnLeave { get; set; }
    }
}
