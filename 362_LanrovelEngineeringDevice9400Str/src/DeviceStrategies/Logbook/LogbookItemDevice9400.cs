namespace Lanrovel.Engineering.Device9400.Strategies.DeviceStrategies.Logbook
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Reflection;
    using Lanrovel.Engineering.ComponentModel;
    using Lanrovel.Engineering.ComponentModel.Result;
    using Lanrovel.Engineering.Device.Contracts.Model;
    using Lanrovel.Engineering.Device.Contracts.Strategies;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Strategies;
    using Lanrovel.Engineering.FunctionExtensions;
    using Lanrovel.Engineering.GciManager.Contracts.Model;
    using Lanrovel.Engineering.GciManager.Contracts.Services;
    using Lanrovel.Engineering.Motor.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Engineering.ProjectManager.Model;
    using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
    using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.ProjectManager;

    using Properties;

    // Implementation of model and strategy classes for 9400
    internal class LogbookItemDevice9400 : ILogbookItem, IComparable
    {
        /// <summary>
        /// Shared by all instances and incremented without synchronisation; Reset sets it back to
        /// zero so ids restart for a new read.
        /// </summary>
        private static int nextId;

        private readonly int id;

        private uint lineNumber;

        private readonly uint errorCode;

        private uint powerUpTime;

        private uint timeStampSeconds;

        private ushort timeStampMilliSeconds;

        private byte eventTypeCounter;

        private readonly string text;

        private uint reactionId;

        private uint moduleId;

        private uint errorId;

        private uint instanceId;

        public LogbookItemDevice9400(
            uint lineNumber,
            uint errorCode,
            uint powerUpTime,
            uint timeStampSeconds,
            ushort timeStampMilliSeconds,
            byte eventTypeCounter,
            string text)
        {
            this.lineNumber = lineNumber;
            this.errorCode = errorCode;
            this.powerUpTime = powerUpTime;
            this.timeStampSeconds = timeStampSeconds;
            this.timeStampMilliSeconds = timeStampMilliSeconds;
            this.eventTypeCounter = eventTypeCounter;
            this.text = text;

            // The id is unique per created item, not per logbook entry, so two items built from
            // the same entry get different ids.
            this.id = nextId++;
            // Must run after errorCode is set, because the reaction, module, error and instance
            // ids are all derived from it.
            this.SplitErrorCode();
        }

        /// <summary>
        /// Gets the error/status text for the Logbook item.
        /// </summary>
        /// <value>The error/status text.</value>
        public string Text
        {
            get
            {
                return this.text;
            }
        }

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>The values.</value>
        public ReadOnlyCollection<string> Values
        {
            get
            {
                // The order here matches the column order used by GetValue: reaction, text,
                // counter, operating time, time, module.
                return new ReadOnlyCollection<string>(
                    new List<string>
                    {
                        this.Reaction, this.Text, this.EventTypeCounter.ToString(CultureSettings.RegionalSettings),
                        this.OperatingTime, this.DateTime, this.ModuleName
                    });
            }
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <value>
        /// The error code.
        /// </value>
        public uint? ErrorCode
        {
            get
            {
                return this.errorCode;
            }
        }

        /// <summary>
        /// Gets the of the specified column.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>
        /// Value with formatting for display
        /// </returns>
        public string GetValue(string columnName)
        {
            switch (columnName)
            {
                case "Reaction":
                    return this.Reaction;
                case "Text":
                    return this.Text;
                case "Counter":
                    return this.EventTypeCounter.ToString(CultureSettings.RegionalSettings);
                case "PowerUpTime":
                    return this.OperatingTime;
                case "Time":
                    return this.DateTime;
                case "Module":
                    return this.ModuleName;
            }

            // Unknown column names yield null rather than an exception.
            return null;
        }

        /// <summary>
        /// Compares the item to another.
        /// </summary>
        /// <param name="value">Another instance of the item.</param>
        /// <returns></returns>
        public int CompareTo(object value)
        {
            // CompareTo only reports equal (0) or not equal (1); it never returns a negative
            // value, so it gives no sort order.
            LogbookItemDevice9400 other = value as LogbookItemDevice9400;
            if (other == null)
            {
                return 1;
            }

            // Matching uses error code, seconds and counter but ignores milliseconds, unlike
            // Equals, which also compares milliseconds.
            if (this.errorCode == other.errorCode && this.timeStampSeconds == other.timeStampSeconds
                && this.eventTypeCounter == other.eventTypeCounter)
            {
                return 0;
            }

            return 1;
        }

        public override string ToString()
        {
            // Semicolon-separated fields in the order line number, error code, reaction, text,
            // counter, operating time, time, module.
            return string.Format(
                CultureSettings.RegionalSettings,
                "{0};{1};{2};{3};{4};{5};{6};{7}",
                this.lineNumber,
                this.errorCode,
                this.Reaction,
                this.text,
                this.eventTypeCounter,
                this.OperatingTime,
                this.DateTime,
                this.ModuleName);
        }

        internal static void Reset()
        {
            nextId = 0;
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        public int Id
        {
            get
            {
                return this.id;
            }
        }

        /// <summary>
        /// Gets or sets the line number.
        /// </summary>
        /// <value>The line number.</value>
        public uint LineNumber
        {
            get
            {
                return this.lineNumber;
            }

            set
            {
                this.lineNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets the power up time.
        /// </summary>
        /// <value>The power up time.</value>
        public uint PowerUpTime
        {
            get
            {
                return this.powerUpTime;
            }

            set
            {
                this.powerUpTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the time stamp seconds.
        /// </summary>
        /// <value>The time stamp seconds.</value>
        public uint TimeStampSeconds
        {
            get
            {
                return this.timeStampSeconds;
            }

            set
            {
                this.timeStampSeconds = value;
            }
        }

        /// <summary>
        /// Gets or sets the time stamp milli seconds.
        /// </summary>
        /// <value>The time stamp milli seconds.</value>
        public ushort TimeStampMilliSeconds
        {
            get
            {
                return this.timeStampMilliSeconds;
            }

            set
            {
                this.timeStampMilliSeconds = value;
            }
        }

        /// <summary>
        /// Gets or sets the event type counter.
        /// </summary>
        /// <value>The event type counter.</value>
        public byte EventTypeCounter
        {
            get
            {
                return this.eventTypeCounter;
            }

            set
            {
                this.eventTypeCounter = value;
            }
        }

        /// <summary>
        /// Gets the reaction.
        /// </summary>
        /// <value>The reaction.</value>
        public string Reaction
        {
            get
            {
                // Looks up a resource named "Reaction" plus the decimal id, for example
                // "Reaction3"; returns null when no such resource exists.
                return Resources.ResourceManager.GetString("Reaction" + this.reactionId);
            }
        }

        /// <summary>
        /// Gets the operating time.
        /// </summary>
        /// <value>The operating time.</value>
        public string OperatingTime
        {
            get
            {
                // Splits the seconds since power-up into hours, minutes and seconds, for example
                // 3725 becomes "1:02:05".
                uint hours = this.powerUpTime / 3600;
                uint mins = (this.powerUpTime % 3600) / 60;
                // Equivalent to powerUpTime % 60; hours are not wrapped into days, so the hour
                // field can exceed 24.
                uint secs = this.powerUpTime - ((hours * 3600) + (mins * 60));

                return string.Format(CultureSettings.RegionalSettings, "{0}:{1:00}:{2:00}", hours, mins, secs);
            }
        }

        /// <summary>
        /// Gets the date time.
        /// </summary>
        /// <value>The date time.</value>
        public string DateTime
        {
            get
            {
                // The device timestamp counts seconds from 1970-01-01; the milliseconds part is
                // not included in the displayed time.
                System.DateTime dt = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
                dt = dt.AddSeconds(this.timeStampSeconds);

                return dt.ToString(CultureSettings.RegionalSettings);
            }
        }

        /// <summary>
        /// Gets the name of the module.
        /// </summary>
        /// <value>The name of the module.</value>
        public string ModuleName
        {
            get
            {
                // The key uses the module id in lowercase hex, for example id 26 gives "Module1a".
                string key = string.Format(
                    CultureSettings.RegionalSettings,
                    "Module{0:x}",
                    this.moduleId);
                string value = Resources.ResourceManager.GetString(key);
                if (string.IsNullOrEmpty(value))
                {
                    // Fallback when no resource exists shows the localized word for module plus
                    // the decimal id, for example "Module 26".
                    value = string.Format(CultureSettings.RegionalSettings, "{0} {1}", Resources.Module, this.moduleId);
                }

                return value;
            }
        }

        /// <summary>
        /// Gets the ReactionId.
        /// </summary>
        /// <value>
        /// The reaction id.
        /// </value>
        public uint ReactionId
        {
            get
            {
                return this.reactionId;
            }
        }

        /// <summary>
        /// Gets the ModuleId.
        /// </summary>
        /// <value>
        /// The module id.
        /// </value>
        public uint ModuleId
        {
            get
            {
                return this.moduleId;
            }
        }

        /// <summary>
        /// Gets the ErrorId.
        /// </summary>
        /// <value>
        /// The error id.
        /// </value>
        public uint ErrorId
        {
            get
            {
                return this.errorId;
            }
        }

        /// <summary>
        /// Gets the InstanceId.
        /// </summary>
        /// <value>
        /// The instance id.
        /// </value>
        public uint InstanceId
        {
            get
            {
                return this.instanceId;
            }
        }

        /// <summary>
        /// Splits the error code.
        /// </summary>
        private void SplitErrorCode()
        {
            // Bit layout of the error code: bits 0-15 error id, 16-25 module id (10 bits), 26-28
            // instance id, 29-31 reaction id.
            this.errorId = this.errorCode & 0xffff;
            // For example 0x601A0005 gives error 5, module 0x1A, instance 0 and reaction 3.
            this.moduleId = (this.errorCode >> 16) & 0x3ff;
            this.instanceId = (this.errorCode >> 26) & 0x7;
            this.reactionId = (this.errorCode >> 29) & 0x7;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hashes on the read-only error code, which Equals also compares, so two equal items
            // always have the same hash code.
            return this.errorCode.GetHashCode();
        }

        /// <summary>
        /// Equalses the specified obj.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            LogbookItemDevice9400 item = obj as LogbookItemDevice9400;
            if (item == null)
            {
                return false;
            }

            // Equality is based on the entry content (code, counter, seconds and milliseconds),
            // not on line number or id.
            if ((this.errorCode == item.errorCode) && (this.eventTypeCounter == item.eventTypeCounter)
                && (this.timeStampSeconds == item.timeStampSeconds)
                && (this.timeStampMilliSeconds == item.timeStampMilliSeconds))
            {
                return true;
            }

            return false;
        }
    }
}
