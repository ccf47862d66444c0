/*
 * Decodes one binary EtherCAT diagnosis message into a logbook entry and formats its fields for
 * display. The constructor stores the raw bytes and then calls the virtual Initialize. Initialize
 * reads the error source, CiA402 error code, message type, text id, nanosecond time stamp and a
 * list of typed parameters. It also looks up the message text in the device's LXD error list
 * through the reader's description manager. Text is rendered on each read by filling %d, %u and %s
 * placeholders with the parameters in order. Because Initialize runs inside the base constructor,
 * an override runs before the subclass constructor body.
 */
using System.Globalization;
using Lanrovel.Engineering.Device.Contracts.Managers;
using Lanrovel.Engineering.Lxd;
using Lanrovel.Engineering.Lxd.Common;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace Lanrovel.Engineering.StrategyLibrary.Logbook
{
    internal class LogbookItemEtherCAT : ILogbookItem, IComparable
    {

        /// <summary>
        /// Device whose LXD description supplies the message texts, used together with
        /// logbookReader during Initialize.
        /// </summary>
        private readonly IDevice context;
        private readonly LogbookReaderEtherCAT logbookReader;
        /// <summary>
        /// Raw message bytes, read by Initialize and the Read helpers at fixed offsets; GetHashCode
        /// also depends on this array.
        /// </summary>
        private readonly byte[] diagnosisMessage;

        private MessageType messageType;
        private ushort ds402ErrorCode;
        private ErrorSource errorSource;
        private ushort textId;
        private ulong timeStampNs;
        private string text;
        /// <summary>
        /// Parameter count declared in the message header; it can exceed parameters.Count when
        /// parsing stops early.
        /// </summary>
        private int numberOfParameters;
        private List<MessageParameter> parameters;
        /// <summary>
        /// Culture passed to GetLocalizedCDATA when looking up message and reference texts.
        /// </summary>
        private readonly CultureInfo culture;

        #region Constructor

        public LogbookItemEtherCAT(LogbookReaderEtherCAT logbookReader, byte[] diagnosisMessage, IDevice context, CultureInfo culture)
        {
            this.logbookReader = logbookReader;
            this.context = context;
            this.diagnosisMessage = diagnosisMessage;
            this.culture = culture;

            // Must run last, because decoding needs logbookReader, context and culture to be set
            // already.
            Initialize();
        }

        #endregion

        #region ILogbookItem members

        public MessageType MessageType
        {
            get { return messageType; }
        }

        public int Ds402ErrorCode
        {
            get { return ds402ErrorCode; }
        }

        public ErrorSource ErrorSource
        {
            get { return errorSource; }
        }

        public ushort TextId
        {
            get { return textId; }
        }

        public string Text
        {
            // The stored text keeps its placeholders, so substitution runs again each time Text is
            // read.
            get { return ReplaceParameters(text); }
        }

        public ulong Nanoseconds
        {
            get { return timeStampNs; }
        }

        public string TimeStamp
        {
            get { return CalculateDateTime(Nanoseconds); }
        }

        public uint? ErrorCode
        {
            get
            {
                if (Ds402ErrorCode >= 0)
                {
                    return Convert.ToUInt32(Ds402ErrorCode);
                }

                return null;
            }
        }

        public virtual ReadOnlyCollection<string> Values
        {
            get
            {
                // These values follow the LogbookEtherCAT column order. Here the CiA402 code is
                // written in decimal, while GetValue writes it in hex: code 0x2310 appears as
                // "8976" here and as "0x2310" there.
                return new ReadOnlyCollection<string>(new List<string>
                                                          {
                                                              TimeStamp,
                                                              MessageType.ToString(),
                                                              GetErrorSourceText(ErrorSource),
                                                              Ds402ErrorCode.ToString(CultureSettings.RegionalSettings),
                                                              Text
                                                          });
            }
        }

        public int NumberOfParameters
        {
            get
            {
                if (parameters != null)
                {
                    return parameters.Count;
                }
                return 0;
            }
        }

        public override string ToString()
        {
            // Unlike TimeStamp, this date is not converted to local time and has no "unknown"
            // case, so ToString stays the same across time zones.
            DateTime dt = new DateTime(2000, 1, 1, 0, 0, 0, 0) + TimeSpan.FromMilliseconds(this.Nanoseconds / 1000000.0);

            return string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3};{4};{5};{6}", this.ErrorSource, this.MessageType, this.Nanoseconds, dt, this.TextId, this.Text, this.Ds402ErrorCode);
        }

        /// <summary>
        /// Sorts newest first: an item at 5 000 ns compares below one at 3 000 ns and so comes
        /// before it. Any value that is not a LogbookItemEtherCAT, including null, makes this item
        /// compare greater.
        /// </summary>
        public int CompareTo(object value)
        {
            LogbookItemEtherCAT other = value as LogbookItemEtherCAT;
            if (other == null)
            {
                return 1;
            }

            return other.Nanoseconds.CompareTo(this.Nanoseconds);
        }

        public virtual string GetValue(string columnName)
        {
            // The case labels must match the keys in the logbook's column list. An unknown name
            // returns null, which LogbookItemi500 uses to add its own Count column.
            switch (columnName)
            {
                case "TimeStamp":
                    return TimeStamp;

                case "MessageType":
                    return this.MessageType.ToString();

                case "Source":
                    return GetErrorSourceText(this.ErrorSource);

                case "CiA402ErroCode":
                    return string.Format(CultureInfo.InvariantCulture, "0x{0:X}", this.Ds402ErrorCode);

                case "Text":
                    return this.Text;
            }

            return null;
        }

        public override int GetHashCode()
        {
            // Arrays do not override GetHashCode, so two items share a hash code only when they
            // were built from the same byte array instance.
            return this.diagnosisMessage.GetHashCode();
        }
        #endregion

        /// <summary>
        /// An index at or past the end gives null, which ReplaceParameters renders as the
        /// invalid-value text.
        /// </summary>
        public MessageParameter GetParameter(int index)
        {
            if (parameters != null && parameters.Count > index)
            {
                return parameters[index];
            }
            return null;
        }

        protected virtual void Initialize()
        {
            // Bytes 0–3 are read in the machine's byte order. The low word, minus 0xE000, gives
            // the source and the high word gives the CiA402 code. The subtraction is unsigned, so
            // a low word below 0xE000 wraps to a large number and ends as Unknown. For example,
            // 0xE002 gives 2.
            uint errorCodes = BitConverter.ToUInt32(diagnosisMessage, 0);
            uint sourceBit = (errorCodes & 0xFFFF) - 0xE000;

            if (sourceBit <= 2)
            {
                this.errorSource = (ErrorSource)Enum.ToObject(typeof(ErrorSource), sourceBit);
            }
            else
            {
                this.errorSource = ErrorSource.Unknown;
            }

            this.ds402ErrorCode = Convert.ToUInt16((errorCodes >> 16) & 0xFFFF);

            // Bytes 4–5: the low three bits give the message type and the high byte gives the
            // parameter count. For example, 0x0301 gives type 1 and three parameters, while a type
            // of 3 to 7 becomes Unknown.
            ushort misc = BitConverter.ToUInt16(this.diagnosisMessage, 4);

            if ((misc & 0x07) <= 2)
            {
                this.messageType = (MessageType)Enum.ToObject(typeof(MessageType), (misc & 0x07));
            }
            else
            {
                this.messageType = MessageType.Unknown;
            }

            this.numberOfParameters = (misc & 0xFF00) >> 8;

            // Bytes 6–7 hold the text id, which is matched against the number inside each LXD
            // error RID.
            this.textId = BitConverter.ToUInt16(this.diagnosisMessage, 6);

            LXDDevice lxdDevice = logbookReader.LxdDescriptionManager.GetLxd(context);
            // When the device has no LXD description or no matching entry, a formatted "unknown
            // message" resource that includes the id is used instead.
            this.text = GetErrorMessage(lxdDevice, this.textId) ?? string.Format(CultureInfo.InvariantCulture, Resources.LogbookUnknownMessage, this.textId);

            // Bytes 8–15 hold the time stamp, in nanoseconds from the start of 2000.
            this.timeStampNs = BitConverter.ToUInt64(this.diagnosisMessage, 8);

            // Parameters start at byte 16. Each one is a two-byte flag word followed by a payload,
            // and the index moves on by the size the parameter reports.
            int byteIndex = 16;

            this.parameters = new List<MessageParameter>();
            // The loop ends early when the bytes run out, so NumberOfParameters reports how many
            // parameters were actually parsed, not the count in the header.
            for (int i = 0; i < numberOfParameters; i++)
            {
                if (byteIndex >= this.diagnosisMessage.Length)
                {
                    break;
                }

                try
                {
                    ushort parameterFlags = BitConverter.ToUInt16(this.diagnosisMessage, byteIndex);
                    byteIndex += 2;
                    // The top four bits of the flag word choose the kind. Only 0, 2 and 4 produce
                    // a parameter; any other kind adds nothing.
                    int typeFlag = (parameterFlags & 0xF000) >> 12;

                    MessageParameter parameter;

                    switch (typeFlag)
                    {
                        case 0: // Integer
                            parameter = ReadNumber(parameterFlags, byteIndex);
                            if (parameter != null)
                            {
                                byteIndex += parameter.Size;
                                this.parameters.Add(parameter);
                            }
                            break;

                        case 2: // ASCII
                            parameter = ReadAsciiString(parameterFlags, byteIndex);
                            if (parameter != null)
                            {
                                byteIndex += parameter.Size;
                                this.parameters.Add(parameter);
                            }
                            break;

                        case 4: // Reference
                            parameter = this.ReadStringReference(byteIndex);
                            if (parameter != null)
                            {
                                byteIndex += parameter.Size;
                                parameters.Add(parameter);
                            }
                            break;
                    }
                }
                catch (ArgumentException)
                {
                    break;
                }
                catch (IndexOutOfRangeException)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Returns null when there is no device description or the error list is missing or empty.
        /// Otherwise it returns the localized text of the first error whose RID number equals id.
        /// </summary>
        private string GetErrorMessage(LXDDevice lxdDevice, ushort id)
        {
            if (lxdDevice == null)
            {
                return null;
            }

            if (lxdDevice.ErrorList == null)
            {
                return null;
            }

            if (lxdDevice.ErrorList.Errors == null || lxdDevice.ErrorList.Errors.Count == 0)
            {
                return null;
            }

            foreach (DorsaVo.LXDError error in lxdDevice.ErrorList.Errors)
            {
                ushort? textId = GetTextId(error.RID);
                if (textId.HasValue && textId.Value == id)
                {
                    return error.GetLocalizedCDATA(culture);
                }
            }

            return null;
        }

        private static ushort? GetTextId(string rid)
        {
            // Takes the piece after the first underscore: an RID "E_17" gives 17, while "17" or
            // "E_x" gives null and never matches.
            string[] items = rid.Split('_');
            ushort id;
            if (items.Length > 1 && ushort.TryParse(items[1], out id))
            {
                return id;
            }

            return null;
        }

        private MessageParameter ReadNumber(ushort parameterFlags, int byteIndex)
        {
            // The low 12 bits of the flag word act as a type code, not a byte count. Codes 2–4 are
            // signed 8/16/32-bit and 5–7 are unsigned 8/16/32-bit. For example, flags 0x0006 read
            // an Unsigned16 from two bytes.
            int length = (parameterFlags & 0xFFF);
            if (length < 2 || length > 7)
            {
                // Any other code returns null, so Initialize adds no parameter for it.
                return null;
            }

            MessageParameter messageParameter = new MessageParameter();

            switch (length)
            {
                case 2:
                    messageParameter.Type = MessageParameter.ParameterType.Integer8;
                    messageParameter.Value = unchecked((sbyte)this.diagnosisMessage[byteIndex]);
                    break;

                case 3:
                    messageParameter.Type = MessageParameter.ParameterType.Integer16;
                    messageParameter.Value = BitConverter.ToInt16(this.diagnosisMessage, byteIndex);
                    break;

                case 4:
                    messageParameter.Type = MessageParameter.ParameterType.Integer32;
                    messageParameter.Value = BitConverter.ToInt32(this.diagnosisMessage, byteIndex);
                    break;

                case 5:
                    messageParameter.Type = MessageParameter.ParameterType.Unsigned8;
                    messageParameter.Value = this.diagnosisMessage[byteIndex];
                    break;

                case 6:
                    messageParameter.Type = MessageParameter.ParameterType.Unsigned16;
                    messageParameter.Value = BitConverter.ToUInt16(this.diagnosisMessage, byteIndex);
                    break;

                case 7:
                    messageParameter.Type = MessageParameter.ParameterType.Unsigned32;
                    messageParameter.Value = BitConverter.ToUInt32(this.diagnosisMessage, byteIndex);
                    break;

                default:
                    return null;
            }

            return messageParameter;
        }

        private MessageParameter ReadAsciiString(ushort parameterFlags, int byteIndex)
        {
            // Here the low 12 bits are the string length in bytes: flags 0x2005 decode five bytes.
            // ASCIIEncoding turns bytes above 0x7F into '?'.
            int length = (parameterFlags & 0xFFF);
            Encoding enc = new ASCIIEncoding();

            return new MessageParameter
                       {
                           Type = MessageParameter.ParameterType.AsciiString,
                           Value = enc.GetString(this.diagnosisMessage, byteIndex, length)
                       };
        }

        private MessageParameter ReadStringReference(int byteIndex)
        {
            // The payload is a two-byte id that is looked up like a message text id. If no entry
            // is found, Value stays null and a %s placeholder then shows the invalid-value text.
            ushort id = BitConverter.ToUInt16(this.diagnosisMessage, byteIndex);

            LXDDevice lxdDevice = logbookReader.LxdDescriptionManager.GetLxd(context);
            string text = GetErrorMessage(lxdDevice, id);

            return new MessageParameter
                       {
                           Type = MessageParameter.ParameterType.StringReference,
                           Value = text
                       };
        }

        /// <summary>
        /// Each '%' makes the next character consume the next parameter in order, whatever that
        /// character is. With parameters [5, "x"], "Axis %d at %s" becomes "Axis 5 at x". An
        /// unknown specifier is copied as "%c" but still uses up a parameter. "%%d" behaves like
        /// "%d", and a trailing '%' is dropped.
        /// </summary>
        private string ReplaceParameters(IEnumerable<char> value)
        {
            StringBuilder builder = new StringBuilder();

            bool foundPercent = false;
            int globalParamIndex = 0;

            foreach (char c in value)
            {
                if (c == '%')
                {
                    foundPercent = true;
                }
                else if (foundPercent)
                {
                    MessageParameter param = GetParameter(globalParamIndex++);

                    if (c == 'd' || c == 'u')
                    {
                        if (param == null)
                        {
                            builder.Append(Resources.LogbookInvalidValue);
                        }
                        else if (c == 'u' && param.IsInteger)
                        {
                            builder.Append(Resources.LogbookInvalidValue);
                        }
                        else
                        {
                            builder.Append(param.Value.ToString());
                        }
                    }
                    else if (c == 's')
                    {
                        if (param == null || param.Value == null)
                        {
                            builder.Append(Resources.LogbookInvalidValue);
                        }
                        else
                        {
                            builder.Append(param.Value.ToString());
                        }
                    }
                    else
                    {
                        builder.Append('%');
                        builder.Append(c);
                    }

                    foundPercent = false;
                }
                else
                {
                    builder.Append(c);
                }
            }

            return builder.ToString();
        }

        protected virtual string CalculateDateTime(ulong nanoseconds)
        {
            DateTime start = new DateTime(2000, 1, 1, 0, 0, 0);
            // The nanoseconds are divided down to milliseconds and added to the start of 2000,
            // then converted to local time.
            DateTime dateTime = start.AddMilliseconds(nanoseconds / 1000000.0);
            DateTime time = TimeZone.CurrentTimeZone.ToLocalTime(dateTime);
            // A local year of 2000 or earlier shows as unknown, so a zero time stamp (the start of
            // 2000) never displays as a date.
            if (time.Year <= 2000)
            {
                return Resources.Unknown;
            }

            return time.ToString(DateTimeFormatInfo.CurrentInfo);
        }

        /// <summary>
        /// Unknown, and any other source value, gives an empty string in the Source column.
        /// </summary>
        private static string GetErrorSourceText(ErrorSource errorSource)
        {
            switch (errorSource)
            {
                case ErrorSource.Device:
                    return "Device";
                case ErrorSource.Axis1:
                    return "Axis A";
                case ErrorSource.Axis2:
                    return "Axis B";
            }

            return string.Empty;
        }
    }
}
