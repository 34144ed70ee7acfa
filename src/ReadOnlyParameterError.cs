/*
 * Shows one error-stack entry of a device. ReadFromDevice reads the error code, sub-code, packed
 * date and time and pending flag at slot SubId from four configured parameters. It joins the first
 * three as "code|sub|dt" into RawValue on the UI thread and sets IsPending. Value splits that text
 * again, looks up the code pair in ErrorList and appends the decoded date and time, falling back
 * to UnknownErrorString. ErrorList must be set before Value is read once RawValue holds three
 * parts.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using VelraLix.Generic;
using HERMES.Interface;

namespace VelraLix.Model
{
    [Serializable]
    public class ReadOnlyParameterError : ReadOnlyParameterBase
    {
        protected bool _isPending;

		public List<ErrorDefinition> ErrorList { get; set; }
        public UInt16 ErrorStackParaId { get; set; }
        public UInt16 ErrorStackSubId { get; set; }
        public UInt16 ErrorStackDT { get; set; }
        public UInt16 ErrorStackPending { get; set; }
        public string UnknownErrorString { get; set; }

        /// <summary>
        /// Every set raises the change notification, even when the value stays the same.
        /// </summary>
        public bool IsPending
        {
            get { return _isPending; }
            set 
            {
                _isPending = value;
                OnPropertyChanged("IsPending");
            }
        }

        public string IsPendingIconPath { get; set; }
        public string IsNotPendingIconPath { get; set; }

        public override string Value
        {
            get
            {
                // Before the first read RawValue is null or empty; a RawValue with fewer than
                // three parts shows UnknownErrorString.
                string[] items = RawValue?.Split(new char[] { '|' });
                if (items != null && items.Length >= 3)
				{
					UInt16 errorId = 0;
					// A part that fails to parse stays 0, so it can still match an ErrorDefinition
					// whose ids are 0.
					UInt16.TryParse(items[0], out errorId);
					UInt16 errorSubId = 0;
					UInt16.TryParse(items[1], out errorSubId);
					uint errorDT = 0;
					uint.TryParse(items[2], out errorDT);

					// The first definition whose id and sub-id both match wins; when the date text
					// is empty the result ends in two spaces.
					foreach (ErrorDefinition ed in ErrorList)
					{
						if (ed.ErrorId == errorId && ed.ErrorSubId == errorSubId)
						{
							return ed.ErrorText + "  " + GetErrorDTString(errorDT);
						}
                    }
                }

                return UnknownErrorString;
            }
        }

        /// <summary>
        /// The date and time are packed in 32 bits: year-2000 in bits 0-6, month in 7-10, day in
        /// 11-15, minutes in 16-21, hour in 22-26. For example 0x03C6A90C decodes to 21.02.2012
        /// 15:06.
        /// </summary>
        private string GetErrorDTString(uint DT)
        {
            uint year, month, day, hour, minutes;

            year = (DT & 0x7F) + 2000; // 7 Bits
            month = (DT >> 7) & 0xF; // 4 Bits
            day = (DT >> 11) & 0x1F; // 5 Bits
            minutes = (DT >> 16) & 0x3F; // 6 Bits
            hour = ((DT >> 16) >> 6) & 0x1F; // 5 Bits

            // The year field is not checked, so a value with only year bits set, or 0 itself,
            // shows no date at all.
            if (minutes == 0 && hour == 0 && day == 0 && month == 0)
                return "";

            return string.Format("{0:00.}", day) + "." + string.Format("{0:00.}", month) + "." + string.Format("{0:0000.}", year) + "    " + string.Format("{0:00.}", hour) + ":" + string.Format("{0:00.}", minutes) + " Uhr";
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (dev == null)
                return;

            byte errorCode = 0;
            byte errorSubCode = 0;
            UInt32 dateTime = 0;
            UInt16 pendingFlag = 0;
            
            // An exception from any read skips the rest of the block, so RawValue and IsPending
            // keep their earlier values.
            try 
            {
                // Each parameter is read only if the device has it; a missing one stays 0, so a
                // device without the date parameter shows no date.
                if (dev.ParameterExists(ErrorStackParaId))
                {
                    errorCode = crawler.ReadFromDevice<byte>(ErrorStackParaId, SubId);
                }
                if (dev.ParameterExists(ErrorStackSubId))
                {
                    errorSubCode = crawler.ReadFromDevice<byte>(ErrorStackSubId, SubId);
                }
                if (dev.ParameterExists(ErrorStackDT))
                {
                    dateTime = crawler.ReadFromDevice<uint>(ErrorStackDT, SubId);
                }
                if (dev.ParameterExists(ErrorStackPending))
                {
                    pendingFlag = crawler.ReadFromDevice<ushort>(ErrorStackPending, SubId);
                }

                // For example codes 12 and 3 with the packed value 0x03C6A90C give
                // "12|3|63351052".
                string val = errorCode.ToString() + "|" + errorSubCode.ToString() + "|" + dateTime.ToString();

                WriteToRawValue(val);
                // Any non-zero flag counts as pending.
                if (pendingFlag == 0)
                {
                    IsPending = false;
                }
                else
                {
                    IsPending = true;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Assigns RawValue and then clears Name through Dispatcher.Invoke, which runs each on the
        /// UI thread and waits for it; without App.Current nothing is stored.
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
