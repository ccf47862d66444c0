namespace Lanrovel.Engineering.DeviceStrategies.Strategies.Logbook
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    using Lanrovel.Engineering.DeviceStrategies.Strategies.Properties;
    using DorsaVo;
    using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Implementation of <see cref="ILogbookItem"/> for EtherCAT.
    /// </summary>
    public class LogbookItemEtherCAT : ILogbookItem, IComparable
    {
        #region Fields
        /// <summary>
        /// Device context.
        /// </summary>
        private readonly IDevice context;

        /// <summary>
        /// Holds the readonly reference to the LogbookReader.
        /// </summary>
        private readonly LogbookReaderEtherCAT logbookReader;

        /// <summary>
        /// Holds the readonly reference to the diagnosis message.
        /// </summary>
        private readonly byte[] diagnosisMessage;

        /// <summary>
        /// Holds the message type.
        /// </summary>
        private MessageType messageType;

        /// <summary>
        /// ds402-3.0 define value.
        /// </summary>
        private ushort ds402ErrorCode;
        
        /// <summary>
        /// Source of the diagnosis message.
        /// </summary>
        private ErrorSource errorSource;

        /// <summary>
        /// Holds the text ID.
        /// </summary>
        private ushort textId;

        /// <summary>
        /// Holds the timestamp in nanoseconds (epoc 01.01.2000 00:00:00).
        /// </summary>
        private ulong timeStampNs;

        /// <summary>
        /// Holds the original message text.
        /// Read only @see Text.
        /// </summary>
        private string text;

        /// <summary>
        /// Holds the number of parameters in diagnosis message.
        /// </summary>
        private int numberOfParameters;

        /// <summary>
        /// Holds the message parameters.
        /// </summary>
        private List<MessageParameter> parameters;

        /// <summary>
        /// Holds the device culture.
        /// </summary>
        private readonly CultureInfo culture;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="LogbookItemEtherCAT"/> class.
        /// </summary>
        /// <param name="logbookReader">Logbook reader instance.</param>
        /// <param name="diagnosisMessage">Diagnosis message raw bytes.</param>
        /// <param name="context">Drive instance.</param>
        /// <param name="culture">Device culture.</param>
        public LogbookItemEtherCAT(
            LogbookReaderEtherCAT logbookReader, byte[] diagnosisMessage, IDevice context, CultureInfo culture)
        {
            this.logbookReader = logbookReader;
            this.context = context;
            this.diagnosisMessage = diagnosisMessage;
            this.culture = culture;
            this.Initialize();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the message text with replaced parameters.
        /// </summary>
        public string Text
        {
            get
            {
                return this.ReplaceParameters(this.text);
            }
        }

        /// <summary>
        /// Gets the error code of this item.
        /// </summary>
        public uint? ErrorCode
        {
            get
            {
                // Ds402ErrorCode widens a ushort, so this test always holds and the code is never
                // null; 0 is returned as 0.
                if (this.Ds402ErrorCode >= 0)
                {
                    return System.Convert.ToUInt32(this.Ds402ErrorCode);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the values of the logbook item.
        /// </summary>
        public virtual ReadOnlyCollection<string> Values
        {
            get
            {
                // The order must match the column order in LogbookEtherCAT: time, type, source,
                // code, text.
                return new ReadOnlyCollection<string>(
                    new List<string>
                    {
                        this.TimeStamp, 
                        this.MessageType.ToString(), 
                        GetErrorSourceText(this.ErrorSource), 
                        this.Ds402ErrorCode.ToString(CultureSettings.RegionalSettings), 
                        this.Text
                    });
            }
        }

        /// <summary>
        /// Returns the string representation of the current item.
        /// </summary>
        /// <returns>The string representation of the current item.</returns>
        public override string ToString()
        {
            // The timestamp is nanoseconds since 2000-01-01; dividing by 1E6 gives milliseconds,
            // so 1500000000 ns becomes 1500 ms. The time is left unconverted here, unlike
            // TimeStamp, which is local.
            var datetime = new DateTime(2000, 1, 1, 0, 0, 0, 0) + TimeSpan.FromMilliseconds(this.Nanoseconds / 1E6);

            // Semicolon-separated with invariant culture, so the trace line reads the same on
            // every machine.
            return string.Format(
                CultureInfo.InvariantCulture, 
                "{0};{1};{2};{3};{4};{5};{6}", 
                this.ErrorSource, 
                this.MessageType, 
                this.Nanoseconds, 
                datetime, 
                this.TextId, 
                this.Text, 
                this.Ds402ErrorCode);
        }
        #endregion

        #region Methods of IComparable

        /// <summary>
        /// Compares this instance with a specified object and indicates whether this instance precedes, follows, or appears in the same position in the sort order as the specified object. 
        /// </summary>
        /// <param name="value">An object to compare.</param>
        /// <returns>A signed number indicating the relative values of this instance and the value parameter.</returns>
        public int CompareTo(object value)
        {
            var item = value as LogbookItemEtherCAT;
            if (item == null)
            {
                // Anything that is not an item of this type sorts after it.
                return 1;
            }

            // The arguments are swapped, so sorting puts the newest timestamp first.
            return item.Nanoseconds.CompareTo(this.Nanoseconds);
        }
        #endregion

        #region Methods of ILogbookItem
        
        /// <summary>
        /// Returns the string represention of the specified column.
        /// </summary>
        /// <param name="columnName">The column the value should be returned from.</param>
        /// <returns>String represention of data value or null.</returns>
        public virtual string GetValue(string columnName)
        {
            switch (columnName)
            {
                case "TimeStamp":
                    return this.TimeStamp;

                case "MessageType":
                    return this.MessageType.ToString();

                case "Source":
                    return GetErrorSourceText(this.ErrorSource);

                case "CiA402ErroCode":
                    // Hex without padding, so 0x2310 shows as "0x2310" and 0x10 as "0x10".
                    return string.Format(CultureInfo.InvariantCulture, "0x{0:X}", this.Ds402ErrorCode);

                case "Text":
                    return this.Text;

                default:
                    break;
            }

            // Unknown column names give null rather than an exception.
            return null;
        }
        #endregion

        #region Base class overrides

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Hashes the array reference, so two items decoded from equal but separate arrays hash
            // differently.
            return this.diagnosisMessage.GetHashCode();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the message type of the logbook item.
        /// </summary>
        public MessageType MessageType
        {
            get
            {
                return this.messageType;
            }
        }

        /// <summary>
        /// Gets the ds402-3.0 define value.
        /// </summary>
        public int Ds402ErrorCode
        {
            get
            {
                return this.ds402ErrorCode;
            }
        }
        
        /// <summary>
        /// Gets the source of the error.
        /// </summary>
        public ErrorSource ErrorSource
        {
            get
            {
                return this.errorSource;
            }
        }

        /// <summary>
        /// Gets the text id.
        /// </summary>
        public ushort TextId
        {
            get
            {
                return this.textId;
            }
        }

        /// <summary>
        /// Gets the time stamp in nanoseconds.
        /// </summary>
        public ulong Nanoseconds
        {
            get
            {
                return this.timeStampNs;
            }
        }

        /// <summary>
        /// Gets the date time string representation of the time stamp.
        /// </summary>
        public string TimeStamp
        {
            get
            {
                return this.CalculateDateTime(this.Nanoseconds);
            }
        }

        /// <summary>
        /// Gets the number of parameters in diagnosis message.
        /// </summary>
        public int NumberOfParameters
        {
            get
            {
                if (this.parameters != null)
                {
                    return this.parameters.Count;
                }

                return 0;
            }
        }
        #endregion

        /// <summary>
        /// Gets the parameter defined by the specified index.
        /// </summary>
        /// <param name="index">The index of the desired parameter.</param>
        /// <returns>An <see cref="MessageParameter"/> instance when index &lt; <see cref="NumberOfParameters"/>; otherwise null.</returns>
        public MessageParameter GetParameter(int index)
        {
            // A negative index is not checked and would make the list indexer throw.
            if (this.parameters != null && this.parameters.Count > index)
            {
                return this.parameters[index];
            }

            return null;
        }

        /// <summary>
        /// Decodes the raw diagnosis message.
        /// </summary>
        protected virtual void Initialize()
        {
            // first four bytes
            var firstHalfMessage = BitConverter.ToUInt32(this.diagnosisMessage, 0);
            // Byte layout: 0-1 source word, 2-3 DS402 code, 4 type bits and 5 parameter count, 6-7
            // text id, 8-15 timestamp, from 16 the parameters; all little-endian via BitConverter
            // on the usual platform.
            var sourceTypeBitmask = firstHalfMessage & 0xFFFF;

            // Source words 0xE000 to 0xE002 map to enum values 0 to 2. The subtraction is on uint,
            // so smaller words wrap to large values and end up Unknown.
            var errorSource = sourceTypeBitmask - 0xE000;
            if (errorSource <= 2)
            {
                this.errorSource = (ErrorSource)Enum.ToObject(typeof(ErrorSource), errorSource);
            }
            else
            {
                this.errorSource = Logbook.ErrorSource.Unknown;
            }

            // the two high bytes (ds402 code)
            this.ds402ErrorCode = Convert.ToUInt16((firstHalfMessage >> 16) & 0xFFFF);

            // next 2 bytes 
            var secondHalfMessage = BitConverter.ToUInt16(this.diagnosisMessage, 4);

            // Only the low three bits hold the type; values 3 to 7 are Unknown.
            var localMessageType = secondHalfMessage & 0x07;
            if (localMessageType <= 2)
            {
                this.messageType = (Logbook.MessageType)
                    Enum.ToObject(typeof(Logbook.MessageType), localMessageType);
            }
            else
            {
                this.messageType = Logbook.MessageType.Unknown;
            }

            // The high byte of this word is the parameter count, so up to 255.
            this.numberOfParameters = (secondHalfMessage & 0xFF00) >> 8;

            this.textId = BitConverter.ToUInt16(this.diagnosisMessage, 6);

            // LXD device
            LXDDevice lxdDevice = this.logbookReader.LxdDescriptionManager.GetLxd(this.context);
            // The text id is looked up in the LXD description; when it is missing, the resource
            // text with the id filled in is used instead.
            this.text = this.GetErrorMessage(lxdDevice, this.textId) ?? 
                string.Format(
                    CultureInfo.InvariantCulture,
                    Resources.LogbookUnknownMessage, 
                    this.textId);

            this.timeStampNs = BitConverter.ToUInt64(this.diagnosisMessage, 8);

            // read parameters
            int readIndex = 16;
            // Parsing stops early at the end of the buffer or on an ArgumentException from a short
            // read, so the list can hold fewer entries than numberOfParameters says.
            this.parameters = new List<MessageParameter>();
            for (int parameterCounter = 0; parameterCounter < this.numberOfParameters; parameterCounter++)
            {
                if (readIndex >= this.diagnosisMessage.Length)
                {
                    break;
                }

                try
                {
                    // parameter flags
                    var parameterFlags = BitConverter.ToUInt16(this.diagnosisMessage, readIndex);
                    readIndex += 2;

                    // number of bytes
                    int parameterType = (parameterFlags & 0xF000) >> 12;

                    MessageParameter messageParameter;
                    // Each parameter starts with a 2-byte flag word whose top nibble is the kind
                    // (0 number, 2 ASCII, 4 string reference) and whose low 12 bits are a length
                    // or type code. Other kinds add nothing and do not move readIndex.
                    switch (parameterType)
                    {
                        case 0:
                            messageParameter = this.ReadNumber(parameterFlags, readIndex);
                            if (messageParameter != null)
                            {
                                // Adding Size moves readIndex to the next flag word; this is why
                                // Size must match the bytes each reader consumed.
                                readIndex += messageParameter.Size;
                                this.parameters.Add(messageParameter);
                            }

                            break;

                        case 2:
                            messageParameter = this.ReadAsciiString(parameterFlags, readIndex);
                            if (messageParameter != null)
                            {
                                readIndex += messageParameter.Size;
                                this.parameters.Add(messageParameter);
                            }

                            break;

                        case 4:
                            messageParameter = this.ReadStringReference(readIndex);
                            if (messageParameter != null)
                            {
                                readIndex += messageParameter.Size;
                                this.parameters.Add(messageParameter);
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
        /// Gets the error message description.
        /// </summary>
        /// <param name="lxdDevice">LXD description data.</param>
        /// <param name="id">Data to search for.</param>
        /// <returns>Null when not found; otherwise error message description.</returns>
        private string GetErrorMessage(LXDDevice lxdDevice, ushort id)
        {
            // Any missing level of the LXD data counts as not found, and the caller then uses its
            // fallback.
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

            foreach (var error in lxdDevice.ErrorList.Errors)
            {
                // Entries whose RID has no numeric part after the first '_' are skipped.
                var errorId = GetTextId(error.RID);
                if (errorId.HasValue && errorId.Value == id)
                {
                    return error.GetLocalizedCDATA(this.culture);
                }                
            }

            return null;
        }

        /// <summary>
        /// Gets the text ID from rid via splitting the string at '_'.
        /// </summary>
        /// <param name="rid">Rid string.</param>
        /// <returns>Null when not found; otherwise the found text id.</returns>
        private static ushort? GetTextId(string rid)
        {
            // A null rid throws here.
            var parts = rid.Split('_');
            ushort result;
            // Only the second part counts, so a RID like "X_12_3" yields 12.
            if (parts.Length > 1 && ushort.TryParse(parts[1], out result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Gets the message parameter which contains numeric values.
        /// </summary>
        /// <param name="parameterFlags">Flags which contain the bytes to read.</param>
        /// <param name="byteIndex">Byte index.</param>
        /// <returns>Null when invalid; otherwise the message parameter with set value.</returns>
        private MessageParameter ReadNumber(ushort parameterFlags, int byteIndex)
        {
            // The low 12 bits here are a type code, not a byte count: 2 to 4 signed 8/16/32-bit, 5
            // to 7 unsigned 8/16/32-bit. Anything else gives null.
            var bytes = parameterFlags & 0x0FFF;
            if (bytes < 2 || bytes > 7)
            {
                return null;
            }

            var messageParameter = new MessageParameter();
            switch (bytes)
            {
                case 2:
                    messageParameter.Type = MessageParameter.ParameterType.Integer8;
                    messageParameter.Value = unchecked((sbyte)this.diagnosisMessage[byteIndex]);
                    return messageParameter;

                case 3:
                    messageParameter.Type = MessageParameter.ParameterType.Integer16;
                    messageParameter.Value = BitConverter.ToInt16(this.diagnosisMessage, byteIndex);
                    return messageParameter;

                case 4:
                    messageParameter.Type = MessageParameter.ParameterType.Integer32;
                    messageParameter.Value = BitConverter.ToInt32(this.diagnosisMessage, byteIndex);
                    return messageParameter;

                case 5:
                    messageParameter.Type = MessageParameter.ParameterType.Unsigned8;
                    messageParameter.Value = this.diagnosisMessage[byteIndex];
                    return messageParameter;

                case 6:
                    messageParameter.Type = MessageParameter.ParameterType.Unsigned16;
                    messageParameter.Value = BitConverter.ToUInt16(this.diagnosisMessage, byteIndex);
                    return messageParameter;

                case 7:
                    messageParameter.Type = MessageParameter.ParameterType.Unsigned32;
                    messageParameter.Value = BitConverter.ToUInt32(this.diagnosisMessage, byteIndex);
                    return messageParameter;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets the message parameter which contains an ASCII-String.
        /// </summary>
        /// <param name="parameterFlags">Flags which contain the bytes to read.</param>
        /// <param name="byteIndex">Byte index.</param>
        /// <returns>Always the message parameter with set value.</returns>
        private MessageParameter ReadAsciiString(ushort parameterFlags, int byteIndex)
        {
            // Here the low bits are the string length in bytes; each ASCII byte becomes one char,
            // so Size equals this length.
            var bytes = parameterFlags & 0x0FFF;
            var encoding = new ASCIIEncoding();

            return new MessageParameter
            {
                Type = MessageParameter.ParameterType.AsciiString, 
                Value = encoding.GetString(this.diagnosisMessage, byteIndex, bytes)
            };
        }

        /// <summary>
        /// Gets the message parameter which contains a string reference.
        /// </summary>
        /// <param name="byteIndex">Byte index.</param>
        /// <returns>Always the message parameter with set value.</returns>
        private MessageParameter ReadStringReference(int byteIndex)
        {
            // read string reference
            var referenceId = BitConverter.ToUInt16(this.diagnosisMessage, byteIndex);

            // get LXD error entry
            LXDDevice lxdDevice = this.logbookReader.LxdDescriptionManager.GetLxd(this.context);
            // An id missing from the LXD data leaves Value null, and the '%s' conversion then
            // prints the invalid-value text.
            var value = this.GetErrorMessage(lxdDevice, referenceId);

            return new MessageParameter
            {
                Type = MessageParameter.ParameterType.StringReference, 
                Value = value
            };
        }

        /// <summary>
        /// Replaces the diagnosis message parameters.
        /// </summary>
        /// <param name="value">Format string.</param>
        /// <returns>New string with replaced parameters.</returns>
        /// <remarks>Same behaviour as <see cref="string.Format"/>!</remarks>
        private string ReplaceParameters(IEnumerable<char> value)
        {
            // printf-style: '%d', '%u' and '%s' take the next parameter in order. Any other
            // character after '%' is copied back as is, but it still uses up a parameter.
            var result = new StringBuilder();
            var conversion = false;
            int parameterIndex = 0;
            foreach (char c in value)
            {
                if (c == '%')
                {
                    conversion = true;
                }
                else if (conversion)
                {
                    // all remaining parameters should consume their parameter data
                    var parameter = this.GetParameter(parameterIndex++);
                    // Integer8 values are stored as signed bytes and Unsigned8 values as bytes, so
                    // 0xFF shows as -1 or 255 respectively.
                    if (c == 'd' || c == 'u')
                    {
                        if (parameter == null)
                        {
                            // Parameter defect
                            result.Append(Resources.LogbookInvalidValue);
                        }
                        else if (c == 'u' && parameter.IsInteger)
                        {
                            // not foreseen, hence we can't interpret the sign bit
                            result.Append(Resources.LogbookInvalidValue);
                        }
                        else
                        {
                            // ToString with no culture uses the current culture.
                            result.Append(parameter.Value.ToString());
                        }
                    }
                    else if (c == 's')
                    {
                        if (parameter == null || parameter.Value == null)
                        {
                            // Parameter defect
                            result.Append(Resources.LogbookInvalidValue);
                        }
                        else
                        {
                            result.Append(parameter.Value.ToString());
                        }
                    }
                    else
                    {
                        result.Append('%');
                        result.Append(c);
                    }

                    // A '%' at the end of the text is dropped.
                    conversion = false;
                }
                else
                {
                    result.Append(c);
                }
            }
            
            return result.ToString();
        }

        /// <summary>
        /// Calculates the date 
        /// </summary>
        /// <param name="nanoseconds">Nanoseconds to calculate.</param>
        /// <returns>Date time string representation.</returns>
        protected virtual string CalculateDateTime(ulong nanoseconds)
        {
            // EtherCAT time is defined at 1.1.2000 00:00:00
            var ethercatEpoch = new DateTime(2000, 1, 1, 0, 0, 0);

            // Converted through double milliseconds, so precision below a millisecond can be lost
            // for large values.
            var timestamp = ethercatEpoch.AddMilliseconds(nanoseconds / 1E6);
            var timestampLocal = TimeZone.CurrentTimeZone.ToLocalTime(timestamp);
            // A timestamp that stays in the year 2000 or earlier in local time, such as zero,
            // counts as not set and shows as unknown.
            if (timestampLocal.Year <= 2000)
            {
                return Resources.Unknown;
            }
            
            return timestampLocal.ToString(DateTimeFormatInfo.CurrentInfo);
        }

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

                default:
                    // Unknown sources show as an empty cell.
                    return string.Empty;
            }
        }
    }
}
