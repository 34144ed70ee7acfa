/*
 * Edits a four-octet IPv4 address stored in sub-indices 0 to 3 of parameter ParaId. SelectedIp is
 * the editor's copy, RawValue keeps "a|b|c|d", and Value shows it zero-padded.
 */
using System;
using System.Linq;
using HERMES.Interface;
using VelraLix.Generic;

using System.Windows;
using VelraLix.Steuerelemente.Picker;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterIpAdr : EditableParameterBase
    {
        public DRANOREXIpAdr SelectedIp { get; set; }
        
        public override void WriteToDevice(Device dev)
        {
            // The int octets are cast to bytes without a range check, so only the low eight bits
            // are sent: 300 becomes 44. SelectedIp must be set even when dev is null.
            Byte IpAdr1 = (Byte)SelectedIp.IpAdr1;
            Byte IpAdr2 = (Byte)SelectedIp.IpAdr2;
            Byte IpAdr3 = (Byte)SelectedIp.IpAdr3;
            Byte IpAdr4 = (Byte)SelectedIp.IpAdr4;

            if (dev != null)
            {
                dev.Parameters[this.ParaId].WriteToDevice(IpAdr1, 0);
                dev.Parameters[this.ParaId].WriteToDevice(IpAdr2, 1);
                dev.Parameters[this.ParaId].WriteToDevice(IpAdr3, 2);
                dev.Parameters[this.ParaId].WriteToDevice(IpAdr4, 3);
            }
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            crawler.ReadFromDevice(this.ParaId);

            String Part1String = crawler.RawValue(this.ParaId, 0);
            String Part2String = crawler.RawValue(this.ParaId, 1);
            String Part3String = crawler.RawValue(this.ParaId, 2);
            String Part4String = crawler.RawValue(this.ParaId, 3);

            String newValue = Part1String + "|" + Part2String + "|" + Part3String + "|" + Part4String;

            // Parts that fail to parse become 0 in SelectedIp, while RawValue keeps the raw text.
            int Part1Int;
            int.TryParse(Part1String, out Part1Int);
            int Part2Int;
            int.TryParse(Part2String, out Part2Int);
            int Part3Int;
            int.TryParse(Part3String, out Part3Int);
            int Part4Int;
            int.TryParse(Part4String, out Part4Int);

            // SelectedIp is updated on the calling thread; only RawValue goes through the
            // dispatcher.
            this.SelectedIp.IpAdr1 = Part1Int;
            this.SelectedIp.IpAdr2 = Part2Int;
            this.SelectedIp.IpAdr3 = Part3Int;
            this.SelectedIp.IpAdr4 = Part4Int;

            if (Application.Current != null)
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() => { this.RawValue = newValue; });
                }
                catch
                {

                }
            }
        }

        public override string Value
        {
            get
            {
                string returnString = "";

                string[] teile = RawValue.Split('|');

                for (int i = 0; i < teile.Count(); i++)
                {
                    UInt16 zahl = 0;
                    UInt16.TryParse(teile[i], out zahl);
                    if (i != 0)
                    {
                        returnString += ".";
                    }
                    returnString += String.Format("{0:000.}", zahl);
                }

                return returnString;
            }
        }

        public ParameterIpAdr()
        {
            // Default address shown until a read replaces it.
            this.SelectedIp = new DRANOREXIpAdr(192, 168, 1, 100);
        }
    }
}
