/*
 * Holds one logbook line read from the device: its raw error code, split into error, module,
 * instance and reaction ids, its power-up time and RTC timestamp, the event type counter and a
 * text. Display strings for reaction, module, operating time and date are computed from these
 * fields on each access. Equality compares only the code, the counter and the timestamp, which is
 * what LogReader's Contains checks rely on to recognise a line that has moved to another device
 * index.
 */
using System;
using System.Text;
using Lanrovel.Engineering;

namespace Lanrovel.AddIn.Device9400.Logbook
{
    /// <summary>
    /// Ids come from a static counter shared by all instances, and Reset sets that counter back to
    /// 0.
    /// </summary>
    internal class LogbookEntry : IComparable
    {
        /// <summary>
        /// id of next created instance
        /// </summary>
        private static int nextId;

        /// <summary>
        /// id of this instance
        /// </summary>
        private readonly int id;

        /// <summary>
        /// preprocessed fields
        /// </summary>
        private uint lineNumber;
        /// <summary>
        /// Readonly: when ReadNewEntries merges a repeated error, it changes only the time fields
        /// and the counter.
        /// </summary>
        private readonly uint errorCode;
        private uint powerUpTime;
        private uint timeStampSeconds;
        private ushort timeStampMilliSeconds;
        private byte eventTypeCounter;
        private readonly string text;
        /// <summary>
        /// Set only by SplitErrorCode, from errorCode.
        /// </summary>
        private uint reactionId;
        private uint moduleId;
        private uint errorId;
        private uint instanceId;

        /// <summary>
        /// create new logbook entry
        /// </summary>
        public LogbookEntry(uint lineNumber, uint errorCode, uint powerUpTime, uint timeStampSeconds, ushort timeStampMilliSeconds, byte eventTypeCounter, string text)
        {
            this.lineNumber = lineNumber;
            this.errorCode = errorCode;
            this.powerUpTime = powerUpTime;
            this.timeStampSeconds = timeStampSeconds;
            this.timeStampMilliSeconds = timeStampMilliSeconds;
            this.eventTypeCounter = eventTypeCounter;
            this.text = text;
            // Post-increment, so the first entry created after Reset gets id 0.
            this.id = nextId++;
            // Needs errorCode already assigned. Example: 0x20010005 splits into error 5, module 1,
            // instance 0 and reaction 1.
            this.SplitErrorCode();
        }

        /// <summary>
        /// Called by LogReader's constructor; ids of entries created before the call can then
        /// repeat.
        /// </summary>
        internal static void Reset()
        {
            nextId = 0;
        }

        /// <summary>
        /// get id for this instance
        /// </summary>
        public int Id
        {
            get { return this.id; }
        }

        public uint LineNumber
        {
            get { return this.lineNumber; }
            set { this.lineNumber = value; }
        }

        public uint ErrorCode
        {
            get { return this.errorCode; }
        }

        public uint PowerUpTime
        {
            get { return this.powerUpTime; }
            set { this.powerUpTime = value; }
        }

        public uint TimeStampSeconds
        {
            get { return this.timeStampSeconds; }
            set { this.timeStampSeconds = value; }
        }

        public ushort TimeStampMilliSeconds
        {
            get { return this.timeStampMilliSeconds; }
            set { this.timeStampMilliSeconds = value; }
        }

        public byte EventTypeCounter
        {
            get { return this.eventTypeCounter; }
            set { this.eventTypeCounter = value; }
        }

        public string Text
        {
            get { return this.text; }
        }

        public string Reaction
        {
            // Looks up a resource named "Reaction" followed by the decimal id, e.g. "Reaction1".
            get { return Strings.ResourceManager.GetString("Reaction" + this.reactionId.ToString()); }
        }

        public string OperatingTime
        {
            get
            {
                // Example: 3725 s gives 1 h, 2 min and 5 s, shown as 1:02:05; hours are not
                // wrapped at 24.
                var hours = this.powerUpTime / 3600;
                var minutes = (this.powerUpTime % 3600) / 60;
                var seconds = this.powerUpTime - (hours * 3600 + minutes * 60);

                return string.Format(CultureSettings.RegionalSettings, "{0}:{1:00}:{2:00}", hours, minutes, seconds);
            }
        }

        public string DateTime
        {
            get
            {
                // Treats the seconds as Unix time with no time zone conversion, formatted in the
                // current culture.
                var startTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
                startTime = startTime.AddSeconds(this.timeStampSeconds);

                return startTime.ToString();
            }
        }

        public string ModuleName
        {
            get
            {
                // The key uses lowercase hex, e.g. module 26 gives "Module1a"; when the resource
                // is missing or empty, the fallback puts the decimal id after the Strings.Module
                // text.
                string stringToCheck = string.Format(CultureSettings.RegionalSettings, "Module{0:x}", this.moduleId);
                var result = Strings.ResourceManager.GetString(stringToCheck);
                if (string.IsNullOrEmpty(result))
                {
                    //if the string is not identified then convert the given module id into string and return the string
                    result = string.Format(CultureSettings.RegionalSettings, "{0} {1}", Strings.Module, this.moduleId);
                }
                return result;
            }
        }

        public uint ReactionId
        {
            get { return this.reactionId; }
        }

        public uint ModuleId
        {
            get { return this.moduleId; }
        }

        public uint ErrorId
        {
            get { return this.errorId; }
        }

        public uint InstanceId
        {
            get { return this.instanceId; }
        }

        /// <summary>
        /// preprocesses the error code into errorId, moduleId, insanceId, reactionId
        /// </summary>
        private void SplitErrorCode()
        {
            // error id is bit 0-15
            this.errorId = this.errorCode & 0x0000FFFF;
            // module id is bit 16-25
            this.moduleId = (this.errorCode >> 16) & 0x000003FF;
            //instance id is bit 26-28
            this.instanceId = (this.errorCode >> 26) & 0x00000007;
            // reaction id is bit 29-31
            this.reactionId = (this.errorCode >> 29) & 0x00000007;
        }

        public override int GetHashCode()
        {
            // Uses only the seconds, which Equals also compares, so equal entries always share a
            // hash.
            return unchecked((int)this.timeStampSeconds);
        }

        public override bool Equals(object obj)
        {
            LogbookEntry entry2 = obj as LogbookEntry;
            if (entry2 == null)
            {
                return false;
            }

            // Line number, power-up time, text and id are ignored, so the same device event read
            // at a different index counts as equal.
            if (this.errorCode == entry2.errorCode 
                && this.eventTypeCounter == entry2.eventTypeCounter
                && this.timeStampSeconds == entry2.timeStampSeconds
                && this.timeStampMilliSeconds == entry2.timeStampMilliSeconds)
            {
                return true;
            }

            return false;
        }

        public override string ToString()
        {
            // Semicolon-separated in the order line, code, reaction, text, counter, operating
            // time, date, module.
            return string.Format(CultureSettings.RegionalSettings, "{0};{1};{2};{3};{4};{5};{6};{7}", this.lineNumber, this.errorCode, this.Reaction, this.text, this.eventTypeCounter, this.OperatingTime, this.DateTime, this.ModuleName);
        }

        public int CompareTo(object obj)
        {
            LogbookEntry otherErrorEntry = obj as LogbookEntry;
            if (otherErrorEntry == null)
            {
                return 1;
            }
            // Ignores milliseconds, unlike Equals. Every non-match, and null, returns 1, so this
            // signals a match rather than an ordering.
            if (this.errorCode == otherErrorEntry.errorCode 
                && this.timeStampSeconds == otherErrorEntry.timeStampSeconds 
                && this.eventTypeCounter == otherErrorEntry.eventTypeCounter)
            {
                return 0;
            }

            return 1;
        }
    }
}
