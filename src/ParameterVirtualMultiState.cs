/*
 * A multi-state parameter whose behaviour depends on Identifier: it reads from and writes to fixed
 * device parameters chosen per identifier, not only its own ParaId. ReadFromDevice computes a
 * value string and a name string on the calling thread, then updates RawValue and VirtualName on
 * the application dispatcher. VirtualValue puts identifier-specific text in front of the
 * state-list lookup done by Value. WriteToDevice sends RawValue to the parameters that belong to
 * the identifier, and for some identifiers clears tables or starts a process.
 */
using VelraLix.Generic;
using HERMES.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterVirtualMultiState : EditableParameterBase
    {
        public string FallbackValue;
        public string Identifier;

        #region PublicMembers
        public string IconPath { get; set; }

        public string VirtualName { get; set; }

        public string VirtualValue
        {
            get 
            {
                // Schaltkontakt and HomeLuftstufe show fixed text only while the element is
                // disabled and otherwise fall through to Value. The second group of identifiers
                // always shows an empty string. The three filter identifiers map raw "1" to one
                // resource and anything else to another.
                switch (Identifier)
                {
                    case "Schaltkontakt":
                        if (!IsElementEnabled)
                            return App.Instance.TryFindResource("Bypass") as string;
                        break;
                    case "WebserverReset":
                        return "";
                    case "Werkseinstellung":
                    case "EnOceanDeleteAll":
                    case "FilterRaum":
                    case "FilterGeraet":
                    case "FilterAussen":
                    case "Anleitung":
                        return "";
                    case "Geraetefilter":
                    case "Raumfilter":
                    case "Aussenfilter":
                        if (this.RawValue=="1")
                            return App.Instance.TryFindResource("Verschmutzt") as string;
                        return App.Instance.TryFindResource("InOrdnung") as string;
                    case "HomeLuftstufe":
                        if (!IsElementEnabled)
                            return App.Instance.TryFindResource("DruckkonstantBetrieb") as string;
                        break;
                }

                return Value; 
            }
            set { }
        }

        public List<ParameterValueState> ParameterStates { get; set; }


        public ParameterValueState ActualState()
        {
            // Exact string key match that returns null when nothing matches; it throws if
            // ParameterStates is null.
            return ParameterStates.FirstOrDefault(x => x.Key == RawValue);
        }
        #endregion

        #region Overrides
        public override string Value
        {
            get 
            {
                // Numeric match as in ParameterMultiState, so raw "05" matches key "5" and
                // unparsable text counts as 0.
                int rawValueInt = 0;
                int.TryParse(RawValue, out rawValueInt);
                foreach (ParameterValueState pvs in ParameterStates)
                {
                    int IntKey=0;
                    int.TryParse(pvs.Key, out IntKey);
                    if (rawValueInt==IntKey)
                        return pvs.Value;
                }
                // HomeLuftstufe falls back to the disabled text only when no state matches, so a
                // matching key wins even while the element is disabled.
                if (Identifier == "HomeLuftstufe" && !IsElementEnabled)
                    return App.Instance.TryFindResource("DruckkonstantBetrieb") as string;
                return "-"; 
            }
        }

        public override void WriteToDevice(Device dev)
        {
            switch(Identifier)
            {

                case "HomeBetriebsart":
                    // Writes 0 to 229 before the mode goes to 522. Parameter 229 is the flag that
                    // HomeLuftstufe reads back as level "5".
                    dev.Parameters[229].WriteToDevice((byte)0);
                    dev.Parameters[522].WriteToDevice(this.RawValue);

                    
                    break;

                case "HomeLuftstufe":
                    // Raw "5" is sent only as 1 on parameter 229, matching CreateValueString,
                    // which reports "5" when 229 reads 1. Any other value writes 0 to 229 and the
                    // value to 225, while the read side takes the level from 226.
                    if (this.RawValue == "5")
                    {
                        dev.Parameters[229].WriteToDevice((byte)1);

                    }
                    else
                    {
                        dev.Parameters[229].WriteToDevice((byte)0);
                        dev.Parameters[225].WriteToDevice(this.RawValue);

                    }

                    break;

                case "HomeJahreszeit":
                    dev.Parameters[523].WriteToDevice(this.RawValue);
                    break;
                case "Werkseinstellung":
                    // Writes to the parameter's own id without passing SubId, unlike the group
                    // below.
                    dev.Parameters[ParaId].WriteToDevice(this.RawValue);
                    break;
                case "Geraetefilter":
                case "Schaltkontakt":
                case "FilterGeraet":
                case "FilterAussen":
                case "Aussenfilter":
                case "FilterRaum":
                case "Raumfilter":
                case "WebserverReset":
                    // Writes RawValue to this parameter's own id at its SubId.
                    dev.Parameters[ParaId].WriteToDevice(this.RawValue, SubId);
                    break;

                case "EnOceanDeleteAll":
                    // Only raw "1" triggers the clear. Parameters 987 to 995 each receive an array
                    // of eight zero elements: uint for 987, float for 993 and 994, and byte for
                    // the rest.
                    if (this.RawValue=="1")
                    { 

                        dev.Parameters[987].WriteToDevice(new uint[8]);
                        dev.Parameters[988].WriteToDevice(new byte[8]);
                        dev.Parameters[989].WriteToDevice(new byte[8]);
                        dev.Parameters[990].WriteToDevice(new byte[8]);
                        dev.Parameters[991].WriteToDevice(new byte[8]);
                        dev.Parameters[992].WriteToDevice(new byte[8]);
                        dev.Parameters[993].WriteToDevice(new float[8]);
                        dev.Parameters[994].WriteToDevice(new float[8]);
                        dev.Parameters[995].WriteToDevice(new byte[8]);
                    }
                    break;
                case "Anleitung":
                    // RawValue is treated as a path or command and started as a process. Disposing
                    // the Process object afterwards does not end the started program, and any
                    // start failure shows a message box instead of propagating.
                    if (this.RawValue != "")
                    {
                        try
                        {
                            using (System.Diagnostics.Process p = new System.Diagnostics.Process())
                            {
                                System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo(this.RawValue);
                                p.StartInfo = info;
                                p.Start();
                            }
                        }
                        catch
                        {
                            System.Windows.Forms.MessageBox.Show("Datei konnte nicht geöffnet werden");
                        }
                    }
                    break;
            }
        }

        public override void ReadFromDevice(Device dev, Generic.ParameterCrawler crawler)
        {

            // Both strings are computed before the dispatcher is used. For HomeBetriebsart and
            // HomeLuftstufe, CreateNameString also assigns RawValue on the calling thread, so the
            // comparison below uses the value from before the read.
            string alterRawValue = RawValue;
            string ValueString = CreateValueString(Identifier, dev, crawler);
            string NameString = CreateNameString(Identifier, dev, crawler);
            if (Application.Current != null)
            {
                try
                {
                    // The VirtualValue notification is raised only when the read value differs
                    // from RawValue before the read.
                    if (alterRawValue != ValueString)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            RawValue = ValueString;
                        });

                        // Invoke is synchronous, so this notification is raised on the calling
                        // thread after RawValue has been set.
                        OnPropertyChanged("VirtualValue");
                    }
                    // VirtualName is assigned on every read, whether or not it changed.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        VirtualName = NameString;
                    });
                }
                catch { }
            }
        }

        private string CreateNameString(string Ident, Device dev, ParameterCrawler crawler)
        {
            // For the two Home identifiers the name is the current state label, so RawValue is set
            // here and Value is returned. The other listed identifiers return Name, and unlisted
            // ones get FallbackValue.
            switch (Ident)
            {
                case "HomeBetriebsart":
                    crawler.ReadFromDevice(522);
                    RawValue = crawler.RawValue(522, 0);
                    return Value;
                case "HomeLuftstufe":
                    crawler.ReadFromDevice(485);
                    // When 485 reads "1", Name is returned and RawValue is left alone;
                    // CreateValueString gives "6" in the same case.
                    if (crawler.RawValue(485, 0) == "1")
                    {
                        OnPropertyChanged("VirtualValue");
                        return Name;
                    }

                    // Mirrors CreateValueString: 229 set to "1" means level "5", and otherwise the
                    // level comes from 226.
                    crawler.ReadFromDevice(229);
                    if (crawler.RawValue(229, 0) == "1")
                    {
                        RawValue = "5";
                    }
                    else
                    {
                        crawler.ReadFromDevice(226);
                        RawValue = crawler.RawValue(226, 0);
                    }
                    return Value;
                case "Schaltkontakt":
                    return Name;
                case "WebserverReset":
                    return Name;
                case "EnOceanDeleteAll":
                    return Name;
            }
            return FallbackValue;
        }

        private string CreateValueString(string Ident, Device dev, ParameterCrawler crawler)
        {
            // Reads only the parameters each identifier needs, each refresh followed by a cached
            // RawValue lookup on the same id. Unlisted identifiers give an empty string.
            switch (Ident)
            {
                case "HomeBetriebsart":
                    crawler.ReadFromDevice(522);
                    return crawler.RawValue(522, 0).ToString();

                case "HomeLuftstufe":
                    crawler.ReadFromDevice(485);
                    // The order of checks matters: 485 is tested first and yields "6", then 229
                    // yields "5", and only otherwise does 226 supply the value. For example, 485 =
                    // "0" and 229 = "1" gives "5" whatever 226 holds.
                    if (crawler.RawValue(485, 0) == "1")
                    {
                        return "6";
                    }

                    crawler.ReadFromDevice(229);
                    if(crawler.RawValue(229, 0) == "1")
                    {
                        return "5";
                    }

                    crawler.ReadFromDevice(226);
                    return crawler.RawValue(226, 0).ToString();

                case "HomeJahreszeit":
                    crawler.ReadFromDevice(523);
                    return crawler.RawValue(523, 0).ToString();
                case "Schaltkontakt":
                    crawler.ReadFromDevice(524);
                    return crawler.RawValue(524, 0).ToString();
                case "WebserverReset":
                    // The first three filter identifiers use the parameter's own ParaId and SubId,
                    // while Geraetefilter, Aussenfilter and Raumfilter read the fixed ids 243, 244
                    // and 242 at subindex 0.
                    crawler.ReadFromDevice(ParaId);
                    return crawler.RawValue(ParaId, SubId);
                case "FilterGeraet":
                case "FilterAussen":
                case "FilterRaum":
                    crawler.ReadFromDevice(ParaId);
                    return crawler.RawValue(ParaId, SubId);
                case "Geraetefilter":
                    crawler.ReadFromDevice(243);
                    return crawler.RawValue(243, 0);
                case "Aussenfilter":
                    crawler.ReadFromDevice(244);
                    return crawler.RawValue(244, 0);
                case "Raumfilter":
                    crawler.ReadFromDevice(242);
                    return crawler.RawValue(242, 0);
                case "EnOceanDeleteAll":
                    // Always reads as "0", so a delete choice is reset by the next read.
                    return "0";

            }
            return "";
        }
        #endregion
    }
}
