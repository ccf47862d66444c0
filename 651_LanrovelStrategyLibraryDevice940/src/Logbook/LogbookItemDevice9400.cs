/*
 * Represents one logbook line read from the device and turns its raw fields into display text. The
 * constructor stores the raw values, assigns a running id from a static counter and unpacks the
 * 32-bit error code into error, module, instance and reaction ids. The display properties, Values
 * and GetValue resolve those ids against resources and format times with the regional settings.
 * Equals, GetHashCode and CompareTo judge items by error code, timestamps and counter, not by id
 * or line number.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.StrategyLibrary.Device9400.Properties;

namespace Lanrovel.StrategyLibrary.Device9400.Logbook {
    #region Klasse: LogbookItemDevice9400
    internal class LogbookItemDevice9400 : ILogbookItem, IComparable {
        #region Konstanten
        /// <summary>
        /// Column keys used both by LogbookDevice9400.Columns and by the GetValue switch, which
        /// ties each column to its value.
        /// </summary>
        internal const string COLUMN_MESSAGE_TYPE = "Reaction";
        internal const string COLUMN_EVENT = "Text";
        internal const string COLUMN_COUNTER = "Counter";
        internal const string COLUMN_POWERUPTIME = "PowerUpTime";
        internal const string COLUMN_TIME = "Time";
        internal const string COLUMN_MODULE = "Module";
        #endregion

        #region Felder
        /// <summary>
        /// Shared by all instances and only reset through Reset, so ids keep rising across reads
        /// until Reset is called.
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
        #endregion


        #region Konstruktor/Destruktor
        public LogbookItemDevice9400(uint lineNumber, uint errorCode, uint powerUpTime, uint timeStampSeconds, ushort timeStampMilliSeconds, byte eventTypeCounter, string text) {
            this.lineNumber = lineNumber;
            this.errorCode = errorCode;
            this.powerUpTime = powerUpTime;
            this.timeStampSeconds = timeStampSeconds;
            this.timeStampMilliSeconds = timeStampMilliSeconds;
            this.eventTypeCounter = eventTypeCounter;
            this.text = text;

            // The id is not used for the hash code; Equals and GetHashCode compare device data.
            id = nextId++;
            // Must run after errorCode is set. Because errorCode is readonly, the ids it derives
            // stay fixed for the item's lifetime.
            SplitErrorCode();
        }
        #endregion

        #region Properties
        public int Id {
            get {
                return id;
            }
        }

        public string Text {
            get {
                return text;
            }
        }

        public uint LineNumber {
            get {
                return lineNumber;
            }
            set {
                lineNumber = value;
            }
        }

        public uint PowerUpTime {
            get {
                return powerUpTime;
            }
            set {
                powerUpTime = value;
            }
        }

        public uint TimeStampSeconds {
            get {
                return timeStampSeconds;
            }
            set {
                timeStampSeconds = value;
            }
        }

        public ushort TimeStampMilliSeconds {
            get {
                return timeStampMilliSeconds;
            }
            set {
                timeStampMilliSeconds = value;
            }
        }

        public byte EventTypeCounter {
            get {
                return eventTypeCounter;
            }
            set {
                eventTypeCounter = value;
            }
        }

        /// <summary>
        /// Looks up the resource named Reaction plus the decimal reactionId, such as Reaction3.
        /// SplitErrorCode keeps reactionId between 0 and 7.
        /// </summary>
        public string Reaction {
            get {
                return Resources.ResourceManager.GetString("Reaction" + reactionId);
            }
        }

        public string OperatingTime {
            get {
                // Splits the seconds into h:mm:ss with unpadded hours. For 3725 seconds, hours is
                // 1, minutes is 125/60 = 2 and seconds is 3725 - 3720 = 5, giving 1:02:05.
                uint hours = powerUpTime / 3600;
                uint minutes = (powerUpTime % 3600) / 60;
                uint seconds = powerUpTime - (hours * 3600 + minutes * 60);
                return string.Format(CultureSettings.RegionalSettings, "{0}:{1:00}:{2:00}", hours, minutes, seconds);
            }
        }

        public string DateTime {
            get {
                // Treats timeStampSeconds as seconds since the start of 1970, with no time-zone
                // conversion. A value of 86400 gives exactly one day after that start, and
                // milliseconds are not shown.
                System.DateTime dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
                dateTime = dateTime.AddSeconds(timeStampSeconds);
                return dateTime.ToString(CultureSettings.RegionalSettings);
            }
        }

        public string ModuleName {
            get {
                // Resource keys use lower-case hex, so moduleId 26 looks up Module1a. Without such
                // a resource, the fallback shows the localized module word followed by the decimal
                // id 26.
                var moduleKey = string.Format(CultureSettings.RegionalSettings, "Module{0:x}", moduleId);
                var moduleName = Resources.ResourceManager.GetString(moduleKey);
                if(string.IsNullOrEmpty(moduleName)) {
                    moduleName = string.Format(CultureSettings.RegionalSettings, "{0} {1}", Resources.Module, moduleId);
                }

                return moduleName;
            }
        }

        public uint ReactionId {
            get {
                return reactionId;
            }
        }

        public uint ModuleId {
            get {
                return moduleId;
            }
        }

        public uint ErrorId {
            get {
                return errorId;
            }
        }

        public uint InstanceId {
            get {
                return instanceId;
            }
        }

        public ReadOnlyCollection<string> Values {
            get {
                // Built fresh on each read, in the same order as LogbookDevice9400.Columns and the
                // GetValue cases.
                return new ReadOnlyCollection<string>(new List<string> {Reaction, Text, EventTypeCounter.ToString(CultureSettings.RegionalSettings), OperatingTime, DateTime, ModuleName});
            }
        }

        /// <summary>
        /// Never null here, even though the type allows it.
        /// </summary>
        public uint? ErrorCode {
            get {
                return errorCode;
            }
        }
        #endregion

        #region Methoden
        /// <summary>
        /// Unpacks errorCode by bit ranges: bits 0-15 give the error id, 16-25 the module id, 26-28
        /// the instance id and 29-31 the reaction id. For 0x20050003 this gives errorId 3, moduleId
        /// 5, instanceId 0 and reactionId 1.
        /// </summary>
        private void SplitErrorCode() {
            errorId = errorCode & 0xffff;
            moduleId = (errorCode >> 16) & 0x3ff;
            instanceId = (errorCode >> 26) & 0x7;
            reactionId = (errorCode >> 29) & 0x7;
        }

        /// <summary>
        /// Returns null for any name that is not one of the six constants. The match is exact and
        /// case-sensitive.
        /// </summary>
        public string GetValue(string columnName) {
            switch(columnName) {
                case COLUMN_MESSAGE_TYPE:
                    return Reaction;
                case COLUMN_EVENT:
                    return Text;
                case COLUMN_COUNTER:
                    return EventTypeCounter.ToString(CultureSettings.RegionalSettings);
                case COLUMN_POWERUPTIME:
                    return OperatingTime;
                case COLUMN_TIME:
                    return DateTime;
                case COLUMN_MODULE:
                    return ModuleName;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gives 0 only for the same error code, seconds and counter, and otherwise orders by
        /// seconds, then error code, then counter.
        /// </summary>
        public int CompareTo(object value) {
            // Null and objects of other types yield 1, so this item sorts after them.
            var item = value as LogbookItemDevice9400;
            if(item == null) {
                return 1;
            }

            if(errorCode == item.errorCode && timeStampSeconds == item.timeStampSeconds &&
               eventTypeCounter == item.eventTypeCounter) {
                return 0;
            }
            if(timeStampSeconds != item.timeStampSeconds) {
                return timeStampSeconds.CompareTo(item.timeStampSeconds);
            }
            if(errorCode != item.errorCode) {
                return errorCode.CompareTo(item.errorCode);
            }
            return eventTypeCounter.CompareTo(item.eventTypeCounter);
        }

        public override string ToString() {
            // Semicolon-separated line with the raw line number and error code, followed by the
            // formatted display fields. The id and milliseconds are not included.
            return string.Format(CultureSettings.RegionalSettings, "{0};{1};{2};{3};{4};{5};{6};{7}", lineNumber,
                errorCode, Reaction, text, eventTypeCounter, OperatingTime, DateTime, ModuleName);
        }

        /// <summary>
        /// Hashes the same device data that Equals compares, so equal items hash alike.
        /// </summary>
        public override int GetHashCode() {
            // The casts and multiplications may overflow. Unchecked lets them wrap instead of
            // throwing; for example, an errorCode above int.MaxValue becomes a negative int.
            unchecked {
                int hash = (int)errorCode;
                hash = hash * 31 + (int)timeStampSeconds;
                hash = hash * 31 + eventTypeCounter;
                return hash * 31 + timeStampMilliSeconds;
            }
        }

        public override bool Equals(object obj) {
            var logbookItem = obj as LogbookItemDevice9400;
            if(logbookItem == null) {
                return false;
            }
            // Line number, power-up time and text are ignored, so the same event read again at
            // another line index counts as equal.
            if(errorCode == logbookItem.errorCode && eventTypeCounter == logbookItem.eventTypeCounter && timeStampSeconds == logbookItem.timeStampSeconds && timeStampMilliSeconds == logbookItem.timeStampMilliSeconds) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Restarts the id sequence at 0 for items created afterwards. Items that already exist
        /// keep their ids.
        /// </summary>
        internal static void Reset() {
            nextId = 0;
        }
        #endregion
    }
    #endregion
}
