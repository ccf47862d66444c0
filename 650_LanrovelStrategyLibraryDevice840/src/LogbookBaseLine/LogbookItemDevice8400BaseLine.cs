using System;
using System.Collections.Generic;
using System.Globalization;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;

namespace Lanrovel.StrategyLibrary.Device8400.LogbookBaseLine
{
    /// <summary>
    /// One ring buffer entry, decoded from the raw bytes read through parameter 167/0.
    /// </summary>
    internal class LogbookItemDevice8400BaseLine : ILogbookItem, IComparable 
    {
        #region "Eventdescription"

        /// <summary>
        /// Type of Error together with their code.
        /// </summary>
        public enum ErrorType
        {
            /// <summary>
            /// No reaction
            /// </summary>
            NoReaction = 0,
            /// <summary>
            /// Pulse lock
            /// </summary>
            PulseLock = 1,
            /// <summary>
            /// Trouble
            /// </summary>
            Trouble = 2,
            /// <summary>
            /// Fast stop
            /// </summary>
            FastStop = 3,
            /// <summary>
            /// Arret Warning
            /// </summary>
            ArretWarning = 4,
            /// <summary>
            /// Warning
            /// </summary>
            Warning = 5,
            /// <summary>
            /// Information
            /// </summary>
            Information = 6,
            /// <summary>
            /// Plc Restart
            /// </summary>
            PlcRestart = 7,
            /// <summary>
            /// Plc coldstart
            /// </summary>
            PlcColdstart = 8,
            /// <summary>
            /// Plc stop
            /// </summary>
            PlcStop = 9,
            /// <summary>
            /// Unknown.
            /// </summary>
            Unknown = 10,
            /// <summary>
            /// Unknown 1
            /// </summary>
            Unknown1 = 11,
            /// <summary>
            /// Unknown 2
            /// </summary>
            Unknown2 = 12,
            /// <summary>
            /// Unknown 3
            /// </summary>
            Unknown3 = 13,
            /// <summary>
            /// Unknown 4
            /// </summary>
            Unknown4 = 14,
            /// <summary>
            /// Unknown 5
            /// </summary>
            Unknown5 = 15,
        }
        #endregion

        #region "Attribute"
        /// <summary>
        /// Byte 0 of the entry buffer.
        /// </summary>
        private byte u8InternalRingIndex;
        private byte u8ErrorCounter;

        /// <summary>
        /// Packed field. Bits 26 to 29 hold the type, bits 16 to 25 the subject, and bits 0 to 15
        /// the id. Bits 0 to 25 together form the resource id.
        /// </summary>
        private uint u32ErrorNumber;
        private uint u32DeviceTimerStamp;

        /// <summary>
        /// This is 1-based: the constructor adds 1 to the 0-based ring index it is given.
        /// </summary>
        private uint lineNumber;

        private LXDErrorList lxdErrorList;
        private byte[] rawData;

        #endregion

        #region "Konstruktor"

		/// <summary>
		/// Initializes a new instance of the LogbookItemDevice8400BaseLine class.
		/// </summary>
		public LogbookItemDevice8400BaseLine(uint lineNumber,LXDErrorList lxdErrorList, byte[] buffer)
        {
            this.lxdErrorList = lxdErrorList;
            this.rawData = buffer;
            // Entry 0 of the ring buffer is shown as line 1.
            this.lineNumber = lineNumber + 1;
            this.Read(buffer);
        }

        #endregion

        #region "Public"

		/// <summary>
		/// Return raw data for all logbook entry.
		/// </summary>
		/// <returns> raw data for all logbook entry. </returns>
		public byte[] RawData 
        {
            get { return this.rawData; }
        }

		/// <summary>
		/// Return true if logbook entry are same otherwise false.
		/// </summary>
		/// <returns> true if logbook entry are same otherwise false. </returns>
		public bool EqualRawData(byte[] data)
        {
            // The result is false whenever either array is null, even if both are null. Only
            // arrays of the same length with the same bytes count as equal.
            bool result = true;
            
            if (this.RawData != null)
            {
                if(data != null)
                {
                    if(RawData.Length == data.Length)
                    {
                        for(int i=0; i < RawData.Length;i++)
                        {
                            if(RawData[i] != data[i])
                            {
								result = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }

            return result;
        }
        #endregion

        #region "Internal"

        /// <summary>
        /// Gets and sets the line number.
        /// </summary>
        internal uint LineNumber
        {
            get { return this.lineNumber; }
            set { this.lineNumber = value; }
        }

        #region "Properties"
        /// <summary>
        /// Gets the error type.
        /// </summary>
        /// <value> The error type. </value>
        private ErrorType ErrorTyp
        {
            get 
            { 
                // Only 4 bits are kept, giving values 0 to 15, so every value maps to an ErrorType
                // member. For example, 0x08030005 gives type 2.
                return (ErrorType)((this.u32ErrorNumber >> 26) & 0xF); 
            }
        }
        
        /// <summary>
        /// Gets the error subject.
        /// </summary>
        /// <value> The error subject. </value>
        private uint ErrorSubject
        {
            get 
            { 
                // 10 bits, giving 0 to 1023. For example, 0x08030005 gives subject 3.
                return (this.u32ErrorNumber >> 16) & 0x3FF; 
            }
        }

        /// <summary>
        /// Gets the error identifier.
        /// </summary>
        /// <value> The error identifier. </value>
        public uint ErrorId
        {
            get 
            { 
                return this.u32ErrorNumber & 0xFFFF; 
            }
        }

        /// <summary>
        /// Gets the error resource identifier.
        /// </summary>
        /// <value> The error resource identifier. </value>
        private uint ErrorResourceId
        {
            get 
            { 
                // Type bits removed. For example, 0x08030005 gives 0x30005. This value is matched
                // against the LXD error numbers.
                return this.u32ErrorNumber & 0x3FFFFFF; 
            }
        }

        /// <summary>
        /// Gets the error type string.
        /// </summary>
        /// <value> The error type string. </value>
        private string ErrorTypeText
        {
            get
            {
                string retVal;

                switch (this.ErrorTyp)
                {
                    case ErrorType.NoReaction:
                        retVal = Strings.ErrorTypeNoReaction;
                        break;
                    case ErrorType.PulseLock:
                        retVal = Strings.ErrorTypePulseLock;
                        break;
                    case ErrorType.Trouble:
                        retVal = Strings.ErrorTypeTrouble;
                        break;
                    case ErrorType.FastStop:
                        retVal = Strings.ErrorTypeFastStop;
                        break;
                    case ErrorType.ArretWarning:
                        retVal = Strings.ErrorTypeArretWarning;
                        break;
                    case ErrorType.Warning:
                        retVal = Strings.ErrorTypeWarning;
                        break;
                    case ErrorType.Information:
                        retVal = Strings.ErrorTypeInformation;
                        break;
                    case ErrorType.PlcRestart:
                        retVal = Strings.ErrorTypePlcRestart;
                        break;
                    case ErrorType.PlcColdstart:
                        retVal = Strings.ErrorTypePlcColdstart;
                        break;
                    case ErrorType.PlcStop:
                        retVal = Strings.ErrorTypePlcStop;
                        break;
                    // Values 10 to 15 all show the same unknown text.
                    default:
                        retVal = Strings.ErrorTypeUnknown;
                        break;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Gets the error subject text.
        /// </summary>
        /// <value> The error subject text. </value>
        private string ErrorSubjectText
        {
            get
            {
                try
                {
                    // Throws NullReferenceException when the error list is null or an entry has no
                    // CDATA. This is caught below and gives an empty string.
                    foreach (DorsaVo.LXDError error in this.lxdErrorList.Errors)
                    {
                        if(error != null)
                        {
                            if(error.Number == this.ErrorSubject)
                            {
                                return error.CDATA.ToString();
                            }
                        }
                    }

                    // Returned when no list entry matches the subject number.
                    return Strings.Unknown;

                }
                catch(NullReferenceException)
                {
                    return String.Empty;
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the error text.
        /// </summary>
        /// <value> The error text. </value>
        public string ErrorText
        {
            get
            {
                string retVal = String.Empty;

                try
                {
                    // For subjects 980 to 987 the text is not looked up. The decimal id is shown
                    // instead, for example "5".
                    if ((this.ErrorSubject >= 980 && this.ErrorSubject <= 987))
                    {
                        retVal = this.ErrorId.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        foreach (DorsaVo.LXDError error in this.lxdErrorList.Errors)
                        {
                            if(error != null)
                            {
                                if(error.Number == this.ErrorResourceId)
                                {
                                    return error.CDATA.ToString(CultureInfo.InvariantCulture);
                                }
                            }
                        }

                        retVal = Strings.Unknown;
                    }


                }
                catch(NullReferenceException)
                {
                    // On a null list, retVal is still empty for ordinary subjects, so an empty
                    // string is returned.
                    return retVal;
                }
                catch
                {
                    throw;
                }

                return retVal;
            }
        }

        /// <summary>
        /// Gets the error number in decimal format.
        /// </summary>
        /// <value> The error number decimal. </value>
        public string ErrorNumberDecimal
        {
            get
            {
                // Formatted as type.subject.id with padding 2/4/5. For example, 0x08030005 becomes
                // "02.0003.00005".
                return String.Format(Lanrovel.Engineering.CultureSettings.RegionalSettings, "{0:d2}.{1:d4}.{2:d5}", (uint)this.ErrorTyp, this.ErrorSubject, this.ErrorId); 
            }
        }

        /// <summary>
        /// Gets the counter.
        /// </summary>
        /// <value> The counter. </value>
        public int Counter
        {
            get 
            { 
                return u8ErrorCounter; 
            }
        }

        /// <summary>
        /// Gets the timestamp.
        /// </summary>
        /// <value> The timestamp. </value>
        private string TimeAsString
        {
            get
            {
                return GetTimeAsString(this.u32DeviceTimerStamp);
            }
        }

        /// <summary>
        /// Converts the time stamp to a readable string
        /// </summary>
        /// <param name="timeStamp_s">value to convert</param>
        /// <returns>string with converted time stamp</returns>
        internal static string GetTimeAsString(uint timeStamp_s)
        {
            // The stamp is in seconds. Hours are not reduced by days: 90061 s gives "00025.01.01".
            uint s = timeStamp_s % 60;
            uint m = (timeStamp_s / 60) % 60;
            uint h = timeStamp_s / 3600;

            return String.Format(CultureSettings.RegionalSettings, "{0:d5}.{1:d2}.{2:d2}", h, m, s);
        }

        /// <summary>
        /// Gets the timestamp in seconds.
        /// </summary>
        /// <value> The timestamp in seconds. </value>
        public uint Time 
        {
          get
          {
            return u32DeviceTimerStamp;
          }
        }

        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        /// <value> The unique identifier. </value>
        internal ushort LogEntryId
        {
            get 
            { 
                return this.u8InternalRingIndex; 
            }
        }

        #endregion

        #endregion "Internal"

        #region "Public"


        /// <summary>
        /// Gets the value of the specified column.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <returns>A string containing the value of the item for this column.</returns>
        public string GetValue(string columnName)
        {
            return String.Empty;
        }

        #endregion

        #region "Implizite Methoden"

        /// <summary>
        /// Gets hashCode.
        /// </summary>
        /// <returns>hashCode</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Gets String.
        /// </summary>
        /// <returns>String</returns>
        public override String ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// Returns an integer that indicates whether the current instance 
        /// precedes, follows, or occurs in the same position in the sort order as the object
        /// </summary>
        /// <param name="value">An object to compare to the current instance.</param>
        public int CompareTo(object value)
        {
            // Returns 0 only for another item with the same id, time and type. Other items are
            // ordered by id, then time, then type. Null returns 1.
            LogbookItemDevice8400BaseLine wOtherLogbookItem = value as LogbookItemDevice8400BaseLine;
            if (wOtherLogbookItem == null)
            {
                return 1;
            }

            if (this.ErrorId == wOtherLogbookItem.ErrorId &&
                this.Time == wOtherLogbookItem.Time &&
                this.ErrorTyp == wOtherLogbookItem.ErrorTyp)
            {
                return 0;
            }
            else if (this.ErrorId != wOtherLogbookItem.ErrorId)
            {
                return this.ErrorId.CompareTo(wOtherLogbookItem.ErrorId);
            }
            else if (this.Time != wOtherLogbookItem.Time)
            {
                return this.Time.CompareTo(wOtherLogbookItem.Time);
            }
            else
            {
                return this.ErrorTyp.CompareTo(wOtherLogbookItem.ErrorTyp);
            }
        }

        #endregion

        #region "ILogbookItem"

        #region "Properties"

        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <value>The error code.</value>
        public uint? ErrorCode
        {
            get { return this.ErrorId; }
        }

        #endregion

        /// <summary>
        /// Gets a lists of values that are written to the items string for a corresponding column.
        /// </summary>
        /// <value> List of string of values.</value>
        public ReadOnlyCollection<String> Values
        {
            get
            {
                // The order must match the column order in
                // LogbookDevice8400BaseLine.InitLogbookColumns.
                return new ReadOnlyCollection<string>(new List<string>
                    {
                        this.lineNumber.ToString(CultureInfo.InvariantCulture),
                        this.Counter.ToString(CultureInfo.InvariantCulture), 
                        this.ErrorTypeText,
                        this.ErrorSubjectText,
                        this.ErrorText,
                        this.TimeAsString,
                        this.ErrorNumberDecimal
                    });
            }
        }

        /// <summary>
        /// Gets the text for a single String representation of this item.
        /// </summary>
        /// <value> The text to display.</value>
        public string Text
        {
            get
            {
                return this.ErrorText;
            }
        }

        #endregion

        #region "Private"

        /// <summary>
        /// Reads from the specified buffer.
        /// </summary>
        /// <param name="buffer"> The buffer. </param>
        /// <returns> true if it succeeds, false if it fails. </returns>
        public bool Read(byte[] buffer)
        {            
            try
            {
                // Also returns false when the buffer is shorter than 16 bytes. The fields not yet
                // read then stay 0.
                if(buffer == null)
                {
                    return false;

                }

                int pos = 0;
                // Layout: byte 0 is the ring index, bytes 1 to 4 are skipped, and byte 5 is the
                // counter. Bytes 6 and 7 are skipped, bytes 8 to 11 hold the error number, and
                // bytes 12 to 15 hold the timestamp. Bytes 16 to 19 are skipped.
                this.u8InternalRingIndex = buffer[pos++];
                pos++; 
                pos++; 
                pos++; 
                pos++;
                this.u8ErrorCounter = buffer[pos++];
                pos += 2;
                // BitConverter uses the host byte order, which is little-endian on the .NET
                // Framework platforms.
                this.u32ErrorNumber = BitConverter.ToUInt32(buffer, pos);
                pos += 4;
                this.u32DeviceTimerStamp = BitConverter.ToUInt32(buffer, pos);
                pos += 4;
                pos += 4;
            }
            catch
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
