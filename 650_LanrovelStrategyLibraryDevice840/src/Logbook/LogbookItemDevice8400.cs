/*
 * Parses one fixed-layout logbook record from a device byte buffer and turns it into display
 * strings. The constructor keeps the error list and the raw buffer, stores the line number shifted
 * to 1-based, and then calls Read. Read fills the activity flag, the counter, a packed 32-bit
 * error number, a device time in seconds, and one trace item for each count declared in the
 * logbook setting. The error number is split into type, subject and id. Subject and error texts
 * are looked up by number in the LXD error list. Values lists the strings in the same order as the
 * eight fixed columns of LogbookDevice8400, followed by a source/value pair for each trace item.
 */
using System;
using System.Collections;
using System.Globalization;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using DorsaVo;
using System.Collections.Generic;

namespace Lanrovel.StrategyLibrary.Device8400.Logbook
{
    /// <summary>
    /// Represents a single logbook item of a Lanrovel standard device.
    /// </summary>
    internal class LogbookItemDevice8400 : ILogbookItem, IComparable
    {
        /// <summary>
        /// Refers to error type
        /// </summary>
        public enum ErrorType
        {
            /// <summary>
            /// No reaction
            /// </summary>
            NoReaction,
            /// <summary>
            /// Pulse lock
            /// </summary>
            PulseLock,
            /// <summary>
            /// Trouble
            /// </summary>
            Trouble,
            /// <summary>
            /// Fast stop
            /// </summary>
            FastStop,
            /// <summary>
            /// Arret fault/warning
            /// </summary>
            ArretWarning,
            /// <summary>
            /// Warning
            /// </summary>
            Warning,
            /// <summary>
            /// Information
            /// </summary>
            Information,
            /// <summary>
            /// PLC restart
            /// </summary>
            PlcRestart,
            /// <summary>
            /// PLC cold start
            /// </summary>
            PlcColdstart,
            /// <summary>
            /// PLC stop
            /// </summary>
            PlcStop,
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown1,
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown2,
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown3,
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown4,
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown5
        }

        /// <summary>
        /// Read from byte offset 4 of the record; any nonzero value makes Active true.
        /// </summary>
        private byte u8ErrorActivity;
        private byte u8ErrorCounter;
        /// <summary>
        /// Packed from bits 26-29 (type), bits 16-25 (subject) and bits 0-15 (id); bits 0-25
        /// together form the resource id used for text lookup.
        /// </summary>
        private uint u32ErrorNumber;
        /// <summary>
        /// Device time in seconds, read from byte offset 12; TimeAsString splits it into hours,
        /// minutes and seconds.
        /// </summary>
        private uint u32DeviceTimerStamp;
        /// <summary>
        /// Already 1-based when stored, so it is shown directly in the first column.
        /// </summary>
        private uint lineNumber;
        private LXDErrorList lxdErrorList;
        /// <summary>
        /// Set only when Read reaches its end; it stays null when the buffer is null or parsing
        /// hits a NullReferenceException.
        /// </summary>
        private TraceItem[] traceItems = null;
        /// <summary>
        /// Holds the buffer exactly as passed in; the reader compares it against the next record to
        /// detect the end of the logbook.
        /// </summary>
        private byte[] rawData;

        /// <summary>
        /// Constructor
        /// </summary>
        public LogbookItemDevice8400(uint lineNumber, LXDErrorList lxdErrorList, LogBookSetting logbookSetting, byte[] buffer)
        {
            this.lxdErrorList = lxdErrorList;
            rawData = buffer;
            this.lineNumber = (uint)(lineNumber+1);
            // The return value of Read is ignored; with a null buffer the item keeps all-zero
            // fields, while exceptions other than NullReferenceException raised during parsing
            // propagate out of the constructor.
            this.Read(logbookSetting, buffer);
        }

        public byte[] RawData
        {
            get { return rawData; }
        }

        /// <summary>
        /// Equal the raw data
        /// </summary>
        public bool EqualRawData(byte[] data)
        {
            // The result is true only when both arrays are non-null, have the same length and
            // match byte for byte. A null on either side gives false, so the reader's first
            // comparison against its null last buffer never matches; two empty arrays compare
            // equal.
            bool result = true;
            if (this.RawData != null)
            {
                if (data != null)
                {
                    if (this.RawData.Length == data.Length)
                    {
                        for (int i = 0; i < this.RawData.Length; i++)
                        {
                            if (this.RawData[i] != data[i])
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

        /// <summary>
        /// Line- number of the error in the logbook
        /// </summary>
        internal uint LineNumber
        {
            get { return lineNumber; }
        }

        /// <summary>
        /// Error type
        /// </summary>
        public ErrorType ErrorTyp
        {
            get
            {
                // Four bits give 0-15, so values 10-15 map to Unknown..Unknown5; bits 30-31 are
                // dropped. Example: 0x18030005 >> 26 = 6, which is Information.
                return (ErrorType)((u32ErrorNumber >> 26) & 0x000f);
            }
        }

        /// <summary>
        /// Error subject
        /// </summary>
        public uint ErrorSubject
        {
            // Ten bits, so 0-1023. Example: for 0x18030005 the shifted value is 0x1803, and
            // masking with 0x3ff leaves 3.
            get { return (u32ErrorNumber >> 16) & 0x03ff; }
        }

        /// <summary>
        /// Error id
        /// </summary>
        public uint ErrorId
        {
            // The low 16 bits; for 0x18030005 this gives 5.
            get { return u32ErrorNumber & 0xffff; }
        }

        /// <summary>
        /// Error resource id
        /// </summary>
        public uint ErrorResourceId
        {
            // Subject and id together without the type bits; for 0x18030005 this gives 0x00030005
            // = 196613.
            get { return u32ErrorNumber & 0x3ffffff; }
        }

        /// <summary>
        /// Text for error type
        /// </summary>
        public string ErrorTypeText
        {
            get
            {
                string result;
                // Types 10-15 (Unknown..Unknown5) all fall through to the default text.
                switch (this.ErrorTyp)
                {
                    case ErrorType.NoReaction:
                        result = Strings.ErrorTypeNoReaction;
                        break;
                    case ErrorType.PulseLock:
                        result = Strings.ErrorTypePulseLock;
                        break;
                    case ErrorType.Trouble:
                        result = Strings.ErrorTypeTrouble;
                        break;
                    case ErrorType.FastStop:
                        result = Strings.ErrorTypeFastStop;
                        break;
                    case ErrorType.ArretWarning:
                        result = Strings.ErrorTypeArretWarning;
                        break;
                    case ErrorType.Warning:
                        result = Strings.ErrorTypeWarning;
                        break;
                    case ErrorType.Information:
                        result = Strings.ErrorTypeInformation;
                        break;
                    case ErrorType.PlcRestart:
                        result = Strings.ErrorTypePlcRestart;
                        break;
                    case ErrorType.PlcColdstart:
                        result = Strings.ErrorTypePlcColdstart;
                        break;
                    case ErrorType.PlcStop:
                        result = Strings.ErrorTypePlcStop;
                        break;
                    default:
                        result = Strings.ErrorTypeUnknown;
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// Text for error subject
        /// </summary>
        public string ErrorSubjectText
        {
            get
            {
                // A linear search for the first non-null error whose Number equals the subject. If
                // none matches, the generic unknown text is returned. A null list, a null Errors
                // collection or a null CDATA raises NullReferenceException and yields an empty
                // string.
                try
                {
                    foreach (LXDError error in this.lxdErrorList.Errors)
                    {
                        if(error != null)
                        {
                            if (error.Number == ErrorSubject)
                            {
                                return error.CDATA.ToString();
                            }
                        }
                    }

                    return Strings.Unknown;
                }
                catch (NullReferenceException)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// GetErrorText
        /// </summary>
        private string ErrorText
        {
            get
            {
                string result = String.Empty;
                try
                {
                    // Subjects 980 to 987 inclusive use no lookup; the text is the decimal error
                    // id.
                    if (ErrorSubject >= 980 && ErrorSubject <= 987)
                    {
                        result = ErrorId.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // Unlike ErrorSubjectText, this lookup matches the full 26-bit resource
                        // id, so both subject and id must agree.
                        foreach (LXDError error in this.lxdErrorList.Errors)
                        {
                            if (error != null)
                            {
                                if (error.Number == ErrorResourceId)
                                {
                                    return error.CDATA.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                        }

                        result = Strings.Unknown;
                    }
                }
                catch (NullReferenceException)
                {
                    // The NullReferenceException can only come from the list or CDATA access,
                    // before result is reassigned, so this returns an empty string.
                    return result;
                }
                return result;
            }
        }

        /// <summary>
        /// Error number as string in format 02.xxxx.yyyyy
        /// </summary>
        public string ErrorNumberDecimal
        {
            get
            {
                // Example: 0x18030005 formats as "06.0003.00005". The widths fit the field ranges:
                // the subject is at most 1023 and the id at most 65535.
                return String.Format(CultureSettings.RegionalSettings, "{0:d2}.{1:d4}.{2:d5}", (uint)this.ErrorTyp, this.ErrorSubject, this.ErrorId);
            }
        }

        /// <summary>
        /// Error is active
        /// </summary>
        public bool Active
        {
            get
            {
                return this.u8ErrorActivity != 0;
            }
        }

        /// <summary>
        /// Counter (number of errors)
        /// </summary>
        public int Counter
        {
            get { return (int)this.u8ErrorCounter; }
        }

        /// <summary>
        /// Device timestamp as string in format hh.mm.ss
        /// </summary>
        public string TimeAsString
        {
            get
            {
                return GetTimeAsString(this.u32DeviceTimerStamp);
            }
        }

        /// <summary>
        /// Hours are not wrapped into days. Example: 3725 s gives 1 h, 2 min, 5 s and formats as
        /// "00001.02.05"; values above 99999 hours simply print more digits.
        /// </summary>
        internal static string GetTimeAsString(uint timeStamp_s)
        {
            uint sec = timeStamp_s % 60;
            uint min = timeStamp_s / 60 % 60;
            uint hrs = timeStamp_s / 3600;

            return String.Format(CultureSettings.RegionalSettings, "{0:d5}.{1:d2}.{2:d2}", hrs, min, sec);
        }

        /// <summary>
        /// Device timestamp as number in sec.
        /// </summary>
        public uint Time
        {
            get { return this.u32DeviceTimerStamp; }
        }


        /// <summary>
        /// Equals the total of all trace item type counts from the logbook setting, because Read
        /// creates one item per count.
        /// </summary>
        public int TraceItemCount
        {
            get { return this.traceItems.Length; }
        }

        /// <summary>
        /// GetValue
        /// </summary>
        public string GetValue(string columnName)
        {
            string value = string.Empty;
            return value;
        }

        /// <summary>
        /// Get Hashcode
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Convert to string
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// Returns 1 for null or for an object of another type. Items are ordered by error id, then
        /// by time, then by type. The subject is not compared, so two records that differ only in
        /// subject compare as 0.
        /// </summary>
        public int CompareTo(object value)
        {
            LogbookItemDevice8400 item = value as LogbookItemDevice8400;
            if (item == null)
                return 1;
            // Equal when id, time and type match. Other items are ordered by id, then time, then
            // type.
            if ((this.ErrorId == item.ErrorId) && (this.Time == item.Time) && (this.ErrorTyp == item.ErrorTyp))
                return 0;
            else if (this.ErrorId != item.ErrorId)
                return this.ErrorId.CompareTo(item.ErrorId);
            else if (this.Time != item.Time)
                return this.Time.CompareTo(item.Time);
            else
                return this.ErrorTyp.CompareTo(item.ErrorTyp);
        }

        /// <summary>
        /// Error code
        /// </summary>
        public uint? ErrorCode
        {
            // Exposes only the 16-bit id, so the value is never null and drops the type and
            // subject bits.
            get { return this.ErrorId; }
        }

        /// <summary>
        /// Gets the value list.
        /// </summary>
        public ReadOnlyCollection<string> Values
        {
            get
            {
                // The order here must match the column order: line, active mark, counter, type,
                // subject, error text, time, and decimal number.
                List<string> values = new List<string>();
                values.Add(lineNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
                if (this.Active) values.Add("X");
                else values.Add("");
                values.Add(this.Counter.ToString(System.Globalization.CultureInfo.InvariantCulture));
                values.Add(this.ErrorTypeText);
                values.Add(this.ErrorSubjectText);
                values.Add(this.ErrorText);
                values.Add(this.TimeAsString);
                values.Add(this.ErrorNumberDecimal);
                // Each trace item adds two entries, its source and then its value. A trace item
                // with LogIndex 0 adds an empty source and " - ".
                for (int i = 0; i < this.TraceItemCount; i++)
                {
                    values.Add(this.TraceItemExist(i) ? this.TraceItemSource(i) : string.Empty);
                    values.Add(this.TraceItemExist(i) ? this.TraceItemValue(i) : " - ");
                }

                return new ReadOnlyCollection<string>(values);
            }
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get { return this.ErrorText; }
        }

        /// <summary>
        /// Read logbook item from byte array.
        /// </summary>
        /// <param name="logbookSetting">Logbook setting with the trace item types.</param>
        /// <param name="buffer">Byte array to read from.</param>
        /// <returns>Success of operation.</returns>
        public bool Read(LogBookSetting logbookSetting, byte[] buffer)
        {
            try
            {
                if (buffer == null)
                    return false;

                // Record layout: bytes 0-3 are skipped, byte 4 holds activity, byte 5 the counter,
                // bytes 6-7 are skipped, bytes 8-11 the error number, bytes 12-15 the time, and
                // bytes 16-19 are reserved. Trace items start at offset 20. BitConverter reads in
                // host byte order.
                int i = 0;
                i += 4;
                this.u8ErrorActivity = buffer[i];
                i += 1;
                this.u8ErrorCounter = buffer[i];
                i += 1;
                i += 2;
                this.u32ErrorNumber = BitConverter.ToUInt32(buffer, i);
                i += 4;
                this.u32DeviceTimerStamp = BitConverter.ToUInt32(buffer, i);
                i += 4;
                i += 4; // reserved

                ArrayList list = new ArrayList();

                // Each trace item takes 4 bytes: a log index byte, a skipped byte, then either a
                // 2-byte value (Normed100) or a value byte plus a pad byte (Bool). Example:
                // Normed100 ×2 then Bool ×1 puts items at offsets 20, 24 and 28, for 32 bytes in
                // all. Any other data type throws ArgumentOutOfRangeException, which is not caught
                // here.
                foreach (TraceItemType traceItemType in logbookSetting.TraceItemTypes)
                {
                    for (int j = 0; j < traceItemType.Count; j++)
                    {
                        TraceItem newTraceItem = new TraceItem();
                        newTraceItem.LogIndex = buffer[i];
                        i++;
                        i++;
                        switch (traceItemType.DataType)
                        {
                            case "Normed100":	// 16 bit-Wert
                                newTraceItem.TraceType = TraceType.Normed100;
                                newTraceItem.LogValue = BitConverter.ToUInt16(buffer, i);
                                i += 2;
                                break;
                            case "Bool":		//  8 bit-Wert
                                newTraceItem.TraceType = TraceType.Bool;
                                newTraceItem.LogValue = buffer[i];
                                i++;
                                i++;
                                break;
                            default:
                                throw new ArgumentOutOfRangeException(traceItemType.DataType);
                        }

                        newTraceItem.Code = traceItemType.Code;
                        // SubCode is 1-based within its type and is shown in the source text;
                        // Number is the 0-based index within that same type.
                        newTraceItem.SubCode = 1 + j;
                        newTraceItem.Number = j;
                        list.Add(newTraceItem);
                    }
                }

                // The untyped ArrayList is converted to a TraceItem array; its order follows the
                // setting's types and then the index within each type.
                this.traceItems = list.ToArray(typeof(TraceItem)) as TraceItem[];

                return true;
            }
            catch (NullReferenceException)
            {
                // A null setting or a null TraceItemTypes lands here. The fields read so far are
                // kept, and traceItems stays unset.
                return false;
            }
        }

        /// <summary>
        /// A trace item counts as present only when its LogIndex byte is nonzero.
        /// </summary>
        private bool TraceItemExist(int index)
        {
            if (this.traceItems == null)
                return false;
            if (index >= this.traceItems.Length)
                return false;
            TraceItem traceItem = this.traceItems[index];
            return traceItem.LogIndex != 0;
        }

        private string TraceItemValue(int index)
        {
            if (index >= this.traceItems.Length)
                return "-";
            string value = "";
            TraceItem traceItem = this.traceItems[index];
            // Trace types other than Bool and Normed100 produce an empty string.
            switch (traceItem.TraceType)
            {
                case TraceType.Bool:
                    // Only the low byte is tested, since a Bool value came from a single buffer
                    // byte.
                    value = ((traceItem.LogValue & 0xff) != 0) ? Strings.TextTrue : Strings.TextFalse;
                    break;
                case TraceType.Normed100:
                    // The raw 16-bit value is reinterpreted as signed, and 16384 stands for 100 %.
                    // Integer division truncates toward zero. Examples: 8192 gives 50 %, 0xC000
                    // becomes -16384 and gives -100 %, and 100 gives 0 %.
                    int val = (short)traceItem.LogValue * 100 / 16384;
                    value = val.ToString(CultureSettings.RegionalSettings) + " %";
                    break;
            }

            return value;
        }

        private string TraceItemSource(int index)
        {
            if (index >= this.traceItems.Length)
                return string.Empty;
            TraceItem traceItem = this.traceItems[index];
            // Example: Code 5 with SubCode 2 formats as "C00005:002".
            string value = String.Format(CultureInfo.InvariantCulture, "C{0:d5}:{1:d3}"
                , traceItem.Code, traceItem.SubCode);
            return value;
        }
    }
}
