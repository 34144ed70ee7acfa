/*
 * A multi-state parameter whose entry message can be conditional. On each read it compares another
 * parameter, named by MessageDependency, with an expected value and records whether the message
 * should be shown. ShowMessage reports that flag.
 */
using System;
using HERMES.Interface;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterMultiStateWithEnterMsg : ParameterMultiState
    {
        public string MessageOnEnter { get; set; }

        public string ActualMessage
        {
            get
            {
                return MessageOnEnter;
            }
            set { }
        }

        public ParameterCheck MessageDependency { get; set; }

        private bool ShouldShowMessage { get; set; }
        
        public bool ShowMessage()
        {
            return ShouldShowMessage;
        }

        public override void ReadFromDevice(Device dev, Generic.ParameterCrawler crawler)
        {
            // The message defaults to shown: a missing dependency, a missing device or any
            // exception during the check all set the flag true. Only a successful read whose raw
            // value differs from MessageDependency.Value hides it.
            if (MessageDependency != null)
            {
                if (dev != null) 
                {

                    try
                    {
                        ushort ParaId = 0;
                        // ParaId or SubId strings that fail to parse become 0.
                        ushort.TryParse(MessageDependency.ParaId, out ParaId);

                        ushort SubId = 0;
                        ushort.TryParse(MessageDependency.SubId, out SubId);

                        crawler.ReadFromDevice(ParaId);

                        // Uses exact string equality on the crawler's cached raw value.
                        if (crawler.RawValue(ParaId, SubId) == MessageDependency.Value)
                        {
                            ShouldShowMessage = true;
                        }
                        else
                        {
                            ShouldShowMessage = false;
                        }
                    }
                    catch (Exception)
                    {
                        ShouldShowMessage = true;
                    }

                }
                else
                {
                    ShouldShowMessage = true;
                }
            }
            else
            {
                ShouldShowMessage = true;
            }

             // The base read runs in every case, after the flag has been decided.
             base.ReadFromDevice(dev, crawler);
        }
    }
}
