/*
 * Extends the identifier-driven multi-state parameter with a settable message and a check that is
 * true only when RawValue is exactly "4" or "5". Reads and writes pass straight through to the
 * base.
 */
using System;
using HERMES.Interface;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterVirtualMultiStateBetriebsart : ParameterVirtualMultiState
    {


        public bool CheckEcoBeforeChange()
        {
            if (this.RawValue == "5")
                return true;
            if (this.RawValue == "4")
                return true;
            return false;
        }

       
        public string ActualMessage { get; set; }

        public override void WriteToDevice(Device dev)
        {
            base.WriteToDevice(dev);
        }

        public override void ReadFromDevice(Device dev, Generic.ParameterCrawler crawler)
        {
            base.ReadFromDevice(dev, crawler);
        }
    }
}
