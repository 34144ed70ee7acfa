/*
 * Reads a float parameter whose lower and upper limits come from two other device parameters. The
 * crawler loads both limit sources first, and their parsed raw text replaces MinValue and
 * MaxValue. Only then is the parameter's own raw value read and handed to RawValue on the UI
 * dispatcher.
 */
namespace VelraLix.Model
{
    using System;
    using HERMES.Interface;
    using System.Windows;

    [Serializable]
    public class ParameterFloatWithMinMaxDependency : ParameterFloat
    {
        public ushort MaxValueSourceParaId { get; set; }

        public ushort MaxValueSourceSubId { get; set; }

        public ushort MinValueSourceParaId { get; set; }

        public ushort MinValueSourceSubId { get; set; }

        public override float MinValue { get; set; }

        public override float MaxValue { get; set; }

        public override void ReadFromDevice(Device dev, Generic.ParameterCrawler crawler)
        {
            string val = "";
            crawler.ReadFromDevice(this.MaxValueSourceParaId);
            crawler.ReadFromDevice(this.MinValueSourceParaId);
            // A limit whose text fails to parse becomes 0 rather than keeping its previous value.
            float.TryParse(crawler.RawValue(this.MaxValueSourceParaId, this.MaxValueSourceSubId), out float tempUpdateMax);
            float.TryParse(crawler.RawValue(this.MinValueSourceParaId, this.MinValueSourceSubId), out float tempUpdateMin);
            this.MinValue = tempUpdateMin;
            this.MaxValue = tempUpdateMax;

            crawler.ReadFromDevice(this.ParaId);
            // With sub-ids, the raw values of sub-ids 0 to SubIdCount-1 are joined with "|" (three
            // subs give "a|b|c"); otherwise only SubId is read.
            if (this.SubIdCount > 0)
            {
                for (ushort i = 0; i < this.SubIdCount; i++)
                {
                    if (i != 0)
                    {
                        val += "|";
                    }

                    val += crawler.RawValue(this.ParaId, i);
                }
            }
            else
            {
                val = crawler.RawValue(this.ParaId, this.SubId);
            }

            // Without a running WPF application RawValue is left unchanged, though the limits
            // above were already updated.
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    this.RawValue = val;
                });
            }
        }
    }
}
