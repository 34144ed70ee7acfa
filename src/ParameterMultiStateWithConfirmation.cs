/*
 * A multi-state parameter with a confirmation text. ActualMessage returns ConfirmMessage and
 * ignores assignments.
 */
using System;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterMultiStateWithConfirmation : ParameterMultiState
    {
        public string ConfirmMessage { get; set; }
        public string ActualMessage
        {
            get
            {
                return ConfirmMessage;
            }
            set { }
        }
    }
}
