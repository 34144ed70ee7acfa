/*
 * Shows one of up to five active hints taken from a 32-bit hint word of the device. ReadFromDevice
 * reads the word at ParaId and SubId, applies two masking rules, then scans bits from low to high.
 * Each recognised bit is one slot, and the slot whose index Identifier selects writes its hint
 * code as text into RawValue, or "0" when there are too few. Value turns RawValue back into a
 * number and looks it up among ParameterStates, showing "-" on no match. Instances with different
 * Identifiers together list the first five hints in bit order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using VelraLix.Generic;
using HERMES.Interface;

namespace VelraLix.Model
{
    [Serializable]
    public class ReadOnlyParameterHinweis : ReadOnlyParameterBase 
    {
        /// <summary>
        /// Each Key is parsed as an integer and compared with the parsed RawValue; Value is the
        /// text shown for that code.
        /// </summary>
        public List<ParameterValueState> ParameterStates { get; set; }
        public string FallbackValue;
        /// <summary>
        /// "Hinweis1" to "Hinweis5" select slot 0 to 4 in ReadFromDevice; any other text, including
        /// null, selects slot 0 like "Hinweis1".
        /// </summary>
        public string Identifier;

        public override string Value
        {
            get
            {
                int i = 0;
                // A RawValue that is null or not a number gives 0, and so does any Key that fails
                // to parse, so such a RawValue matches a Key of "0" or an unparsable Key.
                int.TryParse(RawValue, out i);
                // The first matching entry wins, so a later entry with an equal key is never
                // shown.
                foreach (var item in ParameterStates)
                {
                    int j = 0;
                    int.TryParse(item.Key, out j);
                    // The comparison is numeric, so keys "05" and "5" both match code 5.
                    if (i == j)
                    {
                        return item.Value;
                    }
                }
                // Reached when no Key matches the parsed code.
                return "-";
            }
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (dev == null)
                return;

            // If the device lacks ParaId the word stays 0, no bit is found and RawValue becomes
            // "0".
            UInt32 Hinweise = 0;
            int Id = 0;
            int counterHinweise = 0;

            if (dev.ParameterExists(ParaId))
            {
                Hinweise = crawler.ReadFromDevice<UInt32>(ParaId, SubId);
            }

            // Id is the number of recognised bits to skip before the one this instance shows.
            switch (Identifier)
            {
                case "Hinweis1":
                    {
                        Id = 0;
                    }
                    break;
                case "Hinweis2":
                    {
                        Id = 1;
                    }
                    break;
                case "Hinweis3":
                    {
                        Id = 2;
                    }
                    break;
                case "Hinweis4":
                    {
                        Id = 3;
                    }
                    break;
                case "Hinweis5":
                    {
                        Id = 4;
                    }
                    break;
                default:
                    {
                        Id = 0;
                    }
                    break;
            }

            // When bit 11 is set, bit 5 is cleared, so its hint is neither shown nor counted as a
            // slot; for example 0x820 becomes 0x800.
            if ((Hinweise & 0x00000800) == 0x00000800)
                Hinweise = Hinweise & 0xFFFFFFDF;

            // Bits 7 and 8 are merged into bit 8 alone, so either or both take a single slot:
            // 0x080, 0x100 and 0x180 all become 0x100.
            if ((Hinweise & 0x00000080) == 0x00000080 || (Hinweise & 0x00000100) == 0x00000100)
            {
                Hinweise = (Hinweise & 0xFFFFFF7F);
                Hinweise = (Hinweise & 0xFFFFFEFF);
                Hinweise = (Hinweise | 0x00000100);
            }


            // The single-bit mask is built in UInt64, so every shift from 0 to 31 yields a plain
            // positive mask; Hinweis then holds just bit j of the word, or 0.
            for (int j = 0; j < 32; j++)
            {
                UInt32 Hinweis = (UInt32)(((UInt64)Hinweise) & (((UInt64)1) << j));
                if (Hinweis == 0)
                    continue;

                // Each case that matches a set bit either writes its code and stops, when
                // counterHinweise has reached Id, or counts one slot and goes on. Bits 0, 1, 3, 4
                // and 31 fall to default and take no slot. Example: Id 1 and word 0x244 (bits 2,
                // 6, 9): bit 2 counts as slot 0, bit 6 is slot 1 and writes "3".
                switch (Hinweis)
                {
                    // Bit 2 gives code 25.
                    case 0x000000004:
                        {
                            // This holds only for the (Id+1)-th recognised bit; the return skips
                            // the final write of "0".
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("25");
                                return;
                            }
                            else
                            {
                                // Counting only recognised bits keeps slot numbers dense: with
                                // bits 2 and 9 set, Hinweis2 shows bit 9 although bits 3 to 8 lie
                                // between.
                                counterHinweise++;
                            }
                        }
                        break;
                    // Bit 5 gives code 2; it is never seen when bit 11 is also set.
                    case 0x000000020:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("2");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    // Bit 6 gives code 3.
                    case 0x000000040:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("3");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    // Bit 8, which after the merge above also stands for bit 7, gives code 4.
                    case 0x000000080:
                    case 0x000000100:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("4");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    // Bit 9 gives code 5, the same code bit 27 writes, so both show the same
                    // ParameterStates text.
                    case 0x000000200:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("5");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    // From bit 10 to bit 17 the code is the bit number minus 4, so bit 10 gives 6
                    // and bit 17 gives 13.
                    case 0x000000400:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("6");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    case 0x000000800:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("7");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    case 0x000001000:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("8");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    case 0x000002000:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("9");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    case 0x000004000:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("10");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    case 0x000008000:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("11");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    case 0x000010000:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("12");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    case 0x000020000:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("13");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    // Bits 18 and 19 both give code 14; unlike bits 7 and 8 they are not merged,
                    // so when both are set they take two slots with the same code.
                    case 0x000040000:
                    case 0x000080000:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("14");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    // From bit 20 to bit 26 the code is the bit number minus 5, so bit 20 gives 15
                    // and bit 26 gives 21.
                    case 0x000100000:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("15");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    case 0x000200000:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("16");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    case 0x000400000:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("17");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    case 0x000800000:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("18");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    case 0x001000000:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("19");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    case 0x002000000:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("20");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    case 0x004000000:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("21");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    // Bit 27 repeats code 5 of bit 9 but takes its own slot.
                    case 0x008000000:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("5");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    // Bits 28 to 30 give codes 22 to 24, the bit number minus 6.
                    case 0x010000000:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("22");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    case 0x020000000:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("23");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    case 0x040000000:
                        {
                            if (counterHinweise == Id)
                            {
                                WriteToRawValue("24");
                                return;
                            }
                            else
                            {
                                counterHinweise++;
                            }
                        }
                        break;
                    // Unlisted bits leave counterHinweise unchanged, so they do not shift which
                    // hint later slots show.
                    default:
                        {
                        }
                        break;
                }
            }
            // Reached only when fewer than Id + 1 bits were recognised; for example Id 4 with
            // three recognised bits writes "0", which Value then looks up like any other code.
            WriteToRawValue("0");
        }

        /// <summary>
        /// Stores the code and clears Name on the UI thread through Dispatcher.Invoke, waiting for
        /// each; without App.Current nothing is stored, so RawValue keeps its earlier code.
        /// </summary>
        private void WriteToRawValue(String val)
        {
            if (App.Current != null)
            {
                try
                {
                    App.Current.Dispatcher.Invoke(() => { RawValue = val; });
                    App.Current.Dispatcher.Invoke(() => { Name = ""; });
                }
                catch (Exception ex)
                {
                }
            }
        }
    }
}
