using System;

namespace VelraLix.Steuerelemente.Picker
{
    /// <summary>
    /// Die vier Teile einer IPv4-Adresse, wie der Picker sie bearbeitet.
    /// </summary>
    [Serializable]
    public class DRANOREXIpAdr
    {
        public int IpAdr1 { get; set; }
        public int IpAdr2 { get; set; }
        public int IpAdr3 { get; set; }
        public int IpAdr4 { get; set; }

        public DRANOREXIpAdr()
        {
        }

        public DRANOREXIpAdr(int ipAdr1, int ipAdr2, int ipAdr3, int ipAdr4)
        {
            IpAdr1 = ipAdr1;
            IpAdr2 = ipAdr2;
            IpAdr3 = ipAdr3;
            IpAdr4 = ipAdr4;
        }
    }
}
