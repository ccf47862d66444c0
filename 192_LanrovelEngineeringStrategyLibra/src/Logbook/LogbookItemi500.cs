/*
 * Extends the EtherCAT logbook entry for i500 devices with a message count and a different time
 * display. After the base decoding, the last parsed parameter is read as the count. GetValue,
 * Values and ToString each add the count as an extra field, matching the Count column of
 * Logbooki500. Time stamps are shown as elapsed days:hours:minutes:seconds instead of a calendar
 * date.
 */
using Lanrovel.Engineering.DeviceStrategies.Strategies.Logbook;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Lanrovel.Engineering.StrategyLibrary.Logbook
{
    internal class LogbookItemi500 : LogbookItemEtherCAT
    {
        public LogbookItemi500(LogbookReaderEtherCAT logbookReader, byte[] diagnosisMessage, IDevice context, CultureInfo culture)
            : base(logbookReader, diagnosisMessage, context, culture)
        {
        }

        /// <summary>
        /// Remains 0 when no parameter was parsed; set to 1 when the last parameter cannot be
        /// converted to a byte.
        /// </summary>
        public byte MessageCount { get; private set; }

        #region Overrides of LogbookItem

        protected override void Initialize()
        {
            base.Initialize();

            if (NumberOfParameters == 0)
            {
                return;
            }

            try
            {
                // NumberOfParameters is at least 1 here, so the index is valid and the parameter
                // is never null.
                MessageParameter lastMessageParameter = this.GetParameter(NumberOfParameters - 1);
                // Convert.ToByte throws for a value above 255 or for non-numeric text, for example
                // an Unsigned16 of 300. That exception lands in the catch below.
                this.MessageCount = Convert.ToByte(lastMessageParameter.Value);
            }
            catch
            {
                this.MessageCount = 1;
            }
        }

        public override string GetValue(string columnName)
        {
            string value = base.GetValue(columnName);
            if (value == null)
            {
                // Answers only the extra Count key, and only after the base class returned null
                // for it.
                if (columnName == "Count")
                {
                    value = this.MessageCount.ToString(CultureInfo.InvariantCulture);
                }
            }

            return value;
        }

        protected override string CalculateDateTime(ulong nanoseconds)
        {
            // Whole seconds are split into days, hours, minutes and seconds. For example, 90 061 s
            // gives "1:01:01:01". No start date or time zone is applied.
            uint timeVal = Convert.ToUInt32(nanoseconds / 1000000000);

            uint days = timeVal / 86400;
            uint remains = timeVal - (days * 24 * 60 * 60);
            uint hours = remains / 3600;
            remains = remains - (hours * 60 * 60);
            uint minutes = remains / 60;
            uint seconds = remains - (minutes * 60);

            return string.Format(CultureSettings.RegionalSettings, "{0}:{1:D2}:{2:D2}:{3:D2}"
                                 , days, hours, minutes, seconds);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0};{1}", base.ToString(), this.MessageCount);
        }

        public override ReadOnlyCollection<string> Values
        {
            get
            {
                // The count is appended after the base class's five values, matching the sixth
                // column of Logbooki500.
                return new ReadOnlyCollection<string>(new List<string>(base.Values) { this.MessageCount.ToString(CultureInfo.InvariantCulture) });
            }
        }
        #endregion
    }
}
