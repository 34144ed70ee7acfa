/*
 * Adds a confirmation text to the multi-state parameter.
 */
using System;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterVirtualMultiStateWithConfirmation : ParameterVirtualMultiState
    {
        public String ConfirmMessage { get; set; }
        public String ActualMessage
        {
            get { return ConfirmMessage; }
            // Assignments are discarded, so ActualMessage always reads back ConfirmMessage.
            set { }
        }
    }
}
