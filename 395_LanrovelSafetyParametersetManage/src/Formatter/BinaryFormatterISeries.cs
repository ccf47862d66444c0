/*
 * Reads and writes a binary parameter-set file with three parts: a fixed 36-byte header ending in
 * a checksum, a data header at an offset that a subclass can move, and a block of variable-length
 * parameter records. ReadFormat checks the file type, version, checksum and data header type. It
 * then maps each record to a described parameter and builds a value through the value factory, and
 * derives a version from record I0x2114.1. WriteFormat emits the same layout with zero
 * placeholders for total length, block length and checksum, then seeks back to patch them. The
 * checksum is computed while its own slot is still zero, which is how both readers recompute it.
 */
using Lanrovel.Safety.Common;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Lanrovel.Safety.ParametersetManager.Formatter
{
    /// <summary>
    /// The protected virtual members (file type, data header offset, software-type bytes) let a
    /// derived format change the layout, and the read and write paths use them at matching points.
    /// </summary>
    public class BinaryFormatterISeries : IFormatter
    {
        private readonly IDescriptionManager descreptionManager;
        private readonly IChecksumCalculation checksumCalulation;
        private readonly IParameterValueFactory parameterValueFactory;
        private readonly ICommonSettings commonSettings;
        private static readonly Logger Logger = LogManager.GetLogger("ParametersetManager");

        /// <summary>
        /// The eight 32-bit header fields come before the stored checksum, so the checksum occupies
        /// bytes 32 to 35, and both checksum checks zero exactly those four bytes before hashing.
        /// </summary>
        private const int HeaderLengthInBytes = 32;

        #region ctor

        public BinaryFormatterISeries(
            IDescriptionManager descreptionManager,
            IChecksumCalculation checksumCalulation,
            IParameterValueFactory parameterValueFactory,
            ICommonSettings commonSettings)
        {
            this.descreptionManager = descreptionManager;
            this.checksumCalulation = checksumCalulation;
            this.parameterValueFactory = parameterValueFactory;
            this.commonSettings = commonSettings;
        }

        #endregion ctor

        #region IFormatter

        public OperationResult<IParametersetDump> ReadFormat(Stream stream)
        {
            // Without a safety option description no record can be matched to a parameter, so the
            // input is rejected before any parsing.
            if (stream == null || this.descreptionManager == null || this.descreptionManager.SafetyOptionDescription == null)
            {
                return new OperationResult<IParametersetDump>(false, null, Resource.ErrorInvalidInput);
            }

            OperationResult<IParametersetDump> result;
            var dataStream = new MemoryStream();
            var respParameterValue = new List<IParameterValue>();

            try
            {
                // Copying from the start into a private memory stream lets the method make two
                // passes over the content, one for the checksum and one for parsing; the copy is
                // closed in finally.
                stream.Position = 0;
                stream.CopyTo(dataStream);
                using (var reader = new BinaryReader(dataStream))
                {
                    var currFileChecksum = (uint)0;
                    var tmpChecksumClonedByte = new List<byte>();
                    dataStream.Seek(0, SeekOrigin.Begin);

                    // First pass: every byte is collected for the checksum, with the stored
                    // checksum slot replaced by zeros so the result matches what WriteFormat
                    // computed before patching that slot.
                    for (int i = 0; i < dataStream.Length; i++)
                    {
                        var cloneByte = reader.ReadByte();

                        // the stored checksum (4 bytes) is excluded from checksum calculation
                        if (i >= HeaderLengthInBytes && i <= HeaderLengthInBytes + 3)
                        {
                            cloneByte = 0;
                        }

                        tmpChecksumClonedByte.Add(cloneByte);
                    }

                    currFileChecksum = Convert.ToUInt32(this.checksumCalulation.CalculateChecksum(tmpChecksumClonedByte.ToArray()).Value);
                    // The reader wraps dataStream, so seeking the stream also moves where the
                    // reader continues.
                    dataStream.Seek(0, SeekOrigin.Begin);
                    var fileType = reader.ReadUInt32();

                    if (!VerifyFileType(fileType))
                    {
                        throw new InvalidDataException(Resource.WrongFileType);
                    }

                    // Only versions 0 and 1 pass; WriteFormat always writes 1.
                    if (reader.ReadUInt32() > 1)
                    {
                        throw new InvalidDataException(Resource.UnknownFileVersion);
                    }

                    // Reading the fields in order brings the reader to the data header offset and
                    // the checksum, which are the values used below.
                    var lenLength = reader.ReadUInt32();
                    var datasetCount = reader.ReadUInt32();
                    var deviceInfo = reader.ReadUInt32();
                    var releaseMajorVersion = reader.ReadUInt32();
                    var dataheaderOffset = reader.ReadUInt32();
                    var dataheaderLength = reader.ReadUInt32();
                    var checksum = reader.ReadUInt32();

                    // This check runs after the type and version checks, so a file of the wrong
                    // type reports that error even if its checksum also differs.
                    if (checksum != currFileChecksum)
                    {
                        throw new InvalidDataException(Resource.WrongCrc);
                    }

                    // The data header position comes from the file itself, so files with
                    // software-type bytes ahead of the data header are read the same way.
                    dataStream.Seek(dataheaderOffset, SeekOrigin.Begin);
                    var dataheaderType = reader.ReadUInt32();

                    if (dataheaderType != 1)
                    {
                        throw new InvalidDataException(Resource.WrongDataHeaderType);
                    }

                    // Offset and length are absolute positions in the whole file, and the loop
                    // below stops once the stream reaches offset plus length.
                    var parameterOffset = reader.ReadUInt32();
                    var parameterLength = reader.ReadUInt32();

                    dataStream.Seek(parameterOffset, SeekOrigin.Begin);

                    // The parameter-block is defined as a list which contains an unknown number of datasets (parameter addresses and their according parameter values)
                    // Each of those datasets have a different number of parameter values, therefore their size in "Bytes" is unknown

                    Version rversion = null;
                    // Each record is a 2-byte size, 2-byte index, 2-byte subindex and then size
                    // bytes of value, all read little-endian by BinaryReader.
                    while (dataStream.Position < parameterOffset + parameterLength)
                    {
                        var size = reader.ReadUInt16();
                        var index = reader.ReadUInt16();
                        var subindex = reader.ReadUInt16();
                        byte[] currentValue;

                        // A zero-size record still carries one padding byte, which WriteFormat
                        // writes, and it must be consumed so the next record's size is read from
                        // the right place.
                        if (size == 0)
                        {
                            reader.ReadByte();
                            currentValue = Array.Empty<byte>();
                        }
                        else
                        {
                            currentValue = reader.ReadBytes(size);
                        }

                        var id = string.Empty;

                        // The id uses the description's form: index in upper-case hex, subindex in
                        // decimal, e.g. index 0x2114 with subindex 1 gives "I0x2114.1", and
                        // subindex 0 gives "I0x2114".
                        if (subindex != 0)
                        {
                            id = string.Format(
                                CultureInfo.InvariantCulture,
                                "I0x{0}.{1}",
                                index.ToString("X", CultureInfo.InvariantCulture),
                                subindex.ToString(CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            id = string.Format(
                                CultureInfo.InvariantCulture,
                                "I0x{0}",
                                index.ToString("X", CultureInfo.InvariantCulture));
                        }

                        // Matching is a case-insensitive prefix test and the first hit is taken,
                        // so the order of the description's parameter list decides which parameter
                        // a record maps to.
                        var safetyParameters = from p in this.descreptionManager.SafetyOptionDescription.Parameters where p.Id.StartsWith(id, StringComparison.OrdinalIgnoreCase) select p;
                        var safetyParameterArray = safetyParameters as ISafetyParameter[] ?? safetyParameters.ToArray();
                        if (!safetyParameterArray.Any())
                        {
                            // A record with no matching parameter ends the whole read, reports its
                            // id, and discards the values already converted.
                            return new OperationResult<IParametersetDump>(false, null, Resource.ErrorParameterNotExists, id);
                        }

                        var parameter = safetyParameterArray.First();

                        // The parameter's declared data type decides how the raw bytes become a
                        // value, and the factory then pairs parameter and value into the item kept
                        // in the dump.
                        var parameterValue = Converter.ConvertToObject(parameter.DataType, currentValue);
                        var parameterValueViewModel = this.parameterValueFactory.CreateParameterValue(parameter, parameterValue);
                        respParameterValue.Add(parameterValueViewModel);

                        // I0x2114.1 holds the version
                        if (index == 0x2114 && subindex == 1)
                        {
                            // The version value is read as major*10000 + minor*100, dropping the
                            // last two digits, e.g. 10203 gives 1.2; 1003 is treated as 10003 so
                            // it yields 1.0 rather than 0.10.
                            ushort version = Convert.ToUInt16(parameterValue, CultureInfo.CurrentCulture);
                            if (version == 1003)
                            {
                                version = 10003;
                            }

                            int iversion = version / 10000;
                            int iSubVersion = (version - (iversion * 10000)) / 100;
                            rversion = new Version(iversion, iSubVersion);
                        }
                    }

                    // rversion stays null when no I0x2114.1 record appears, and the same version
                    // fills both version arguments.
                    var parameterDump = new ParametersetDump(new ReadOnlyCollection<IParameterValue>(respParameterValue), rversion, rversion);
                    result = new OperationResult<IParametersetDump>(true, parameterDump);
                }
            }
            catch (Exception ex)
            {
                // Any exception from a short read, a failed conversion or a format check ends here
                // as an unknown error, with the exception attached.
                if (Logger != null)
                {
                    Logger.Trace("BinaryFormatterISeries: ReadFormat: Exception : " + ex);
                }

                result = new OperationResult<IParametersetDump>(false, null, Resource.ErrorUnknown)
                {
                    InnerException = ex
                };
            }
            finally
            {
                dataStream.Close();
            }

            return result;
        }

        public OperationResult WriteFormat(Stream stream, ReadOnlyCollection<IParameterValue> parameterset)
        {
            if (stream == null || parameterset == null || !parameterset.Any() || this.descreptionManager == null || this.descreptionManager.SafetyOptionDescription == null)
            {
                return new OperationResult<Stream>(false, null, Resource.ErrorInvalidInput);
            }

            OperationResult result;
            var retValues = new MemoryStream();
            try
            {
                using (var writer = new BinaryWriter(retValues))
                {
                    // Header order mirrors ReadFormat: type, version 1, total length, count field,
                    // device info, revision, data header offset, data header length, checksum.
                    var productId = this.GetProductId();
                    var revisionNumber = this.GetRevisionNumber();

                    writer.Write(this.FileTypeValue);
                    writer.Write(1u);

                    var total_lenght = (uint)0;

                    // The position is kept so the total length can be patched after the parameters
                    // are written; the block length and checksum use the same pattern.
                    long totalLenghtPosition = writer.BaseStream.Position;
                    writer.Write(total_lenght);

                    // The count field is a fixed 59, whatever the number of parameters in the set.
                    writer.Write(59u);

                    // Device info
                    // [Bit 16-31] first part of the encoded type
                    // [Bit 10-15] serial number
                    // [Bit 0-9]   second part of the encoded type
                    var device_info = productId;
                    writer.Write(device_info);

                    // major and minor version information
                    var release_major_minor_version = revisionNumber;
                    writer.Write(release_major_minor_version);

                    // dataheader offset and length
                    var dataheader_offset = this.DataHeaderOffset;

                    writer.Write(dataheader_offset);
                    // Twelve bytes cover the header type, parameter offset and parameter length,
                    // four bytes each.
                    var dataheader_length = (uint)12; // constant number

                    writer.Write(dataheader_length);

                    // checksum
                    long checkSumPosition = writer.BaseStream.Position;
                    // The checksum slot stays zero while the checksum is computed, matching the
                    // readers, which zero the same four bytes.
                    var zero_length = (uint)0;

                    // write inital values, will me re-writen later
                    writer.Write(zero_length);

                    // data header (write software type)
                    // type of the dataheader
                    this.WriteSoftwareType(writer);
                    // Software-type bytes are written first, so the header type lands exactly at
                    // DataHeaderOffset: 36 in the base format, 36 + 10 = 46 in the Motec one.
                    var headerType = (uint)1;

                    writer.Write(headerType);

                    // offset of the parameter block
                    var size_t = Convert.ToUInt32(writer.BaseStream.Position) + 8;
                    // The block starts after this field and the length field, so it is the current
                    // position plus 4 + 4; in the base format the header type fills 36 to 39, the
                    // position is 40 and the offset is 48.
                    writer.Write(size_t);

                    // length of the parameter-block
                    long foolength_Position = writer.BaseStream.Position;
                    var foolength = (uint)0;

                    writer.Write(foolength);

                    // parameter(s)
                    foreach (var value in parameterset)
                    {
                        ushort parameterId = 0;
                        ushort parameterSubId = 0;
                        // The first character is dropped, e.g. "I0x2114.1" gives "0x2114", which
                        // base 16 accepts with its prefix, and "1", read as decimal; without a dot
                        // the subindex stays 0.
                        string[] word = value.Parameter.Id.Substring(1).Trim().Split('.');
                        parameterId = Convert.ToUInt16(word[0], 16);

                        if (word.Length >= 2)
                        {
                            parameterSubId = Convert.ToUInt16(word[1], CultureInfo.InvariantCulture);
                        }

                        // A value of a type GetByteArray does not handle yields null, and that
                        // parameter is left out of the file without an error.
                        byte[] data = GetByteArray(value.Value);
                        if (data != null)
                        {
                            ushort number_of_data = Convert.ToUInt16(data.Length);
                            // An empty value keeps size 0 in its record but writes one padding
                            // byte, giving a 7-byte record that ReadFormat steps over.
                            if (number_of_data == 0)
                            {
                                data = new byte[1];
                            }

                            writer.Write(number_of_data); // Size
                            writer.Write(parameterId); // Index
                            writer.Write(parameterSubId); // Subindex
                            writer.Write(data);

                            // The block length counts the 6-byte record head plus the data,
                            // including any padding byte.
                            foolength += Convert.ToUInt32(6 + data.Length);
                        }
                    }

                    // Writing only moved forward up to here, so the position equals the full file
                    // length.
                    total_lenght = Convert.ToUInt32(writer.BaseStream.Position);

                    writer.BaseStream.Seek(totalLenghtPosition, SeekOrigin.Begin);
                    writer.Write(total_lenght);

                    writer.BaseStream.Seek(foolength_Position, SeekOrigin.Begin);
                    writer.Write(foolength);

                    retValues.Seek(0, SeekOrigin.Begin);

                    // The whole file is hashed with the checksum slot still zero, and the result
                    // then overwrites that slot.
                    var checkSummWindow = new List<byte>();
                    var reader = new BinaryReader(retValues);
                    for (int i = 0; i < retValues.Length; i++)
                    {
                        checkSummWindow.Add(reader.ReadByte());
                    }

                    zero_length = Convert.ToUInt32(this.checksumCalulation.CalculateChecksum(checkSummWindow.ToArray()).Value);
                    writer.BaseStream.Seek(checkSumPosition, SeekOrigin.Begin);
                    writer.Write(zero_length);

                    // WriteTo copies the entire buffer whatever its current position, and it runs
                    // inside the using because disposing the writer closes retValues.
                    retValues.WriteTo(stream);

                    result = new OperationResult(true, Resource.Success);
                }
            }
            catch (Exception ex)
            {
                if (Logger != null)
                {
                    Logger.Trace("BinaryFormatterISeries: WriteFormat: Exception : " + ex);
                }

                result = new OperationResult(false, Resource.ErrorUnknown)
                {
                    InnerException = ex
                };
            }
            finally
            {
                retValues.Close();
            }

            return result;
        }

        public OperationResult VerifyParametersetFile(string filePath)
        {
            var validationResult = new OperationResult(false, Resource.ErrorInvalidInput);
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                byte[] data = UnsafeNativeMethods.ReadAllBytes(filePath);
                // A file no longer than the 32-byte header fails with the initial invalid-input
                // result.
                if (data != null && data.Length > HeaderLengthInBytes)
                {
                    // The total length field at offset 8 must equal the real file size, so
                    // truncated or extended files fail before any checksum work.
                    var totallenght = BitConverter.ToUInt32(data.Skip(8).Take(4).ToArray(), 0);

                    if (totallenght != data.Length)
                    {
                        return new OperationResult(false, Resource.ErrorCorruptFile);
                    }

                    // The stored checksum is compared with one recomputed over the file with its
                    // slot zeroed, as in ReadFormat, using Checksum equality.
                    var checksum = new Checksum(BitConverter.ToUInt32(data.Skip(HeaderLengthInBytes).Take(4).ToArray(), 0));
                    var checkSumWindow = new List<byte>();
                    for (int i = 0; i < data.Length; i++)
                    {
                        var cloneByte = data[i];

                        // the stored checksum (4 bytes) is excluded from checksum calculation
                        if (i >= HeaderLengthInBytes && i <= HeaderLengthInBytes + 3)
                        {
                            cloneByte = 0;
                        }

                        checkSumWindow.Add(cloneByte);
                    }

                    var currChecksum = this.checksumCalulation.CalculateChecksum(checkSumWindow.ToArray());
                    validationResult = currChecksum != null && currChecksum.Equals(checksum) ? new OperationResult(true, Resource.Success) : new OperationResult(false, Resource.ErrorBadChecksum);
                }
            }

            return validationResult;
        }

        public virtual string Name
        {
            get { return this.GetType().Name; }
        }

        #endregion IFormatter

        #region IParametersetService

        public Checksum GetParametersetChecksum(ReadOnlyCollection<IParameterValue> parameterValues)
        {
            // This checksum is computed over the parameter values, not over file bytes.
            return this.checksumCalulation.CalculateChecksum(parameterValues);
        }

        public OperationResult<Checksum> ValidateStreamAndGetChecksum(MemoryStream stream)
        {
            throw new System.NotSupportedException();
        }

        #endregion IParametersetService

        /// <summary>
        /// The base format accepts only the type value it writes itself.
        /// </summary>
        protected virtual bool VerifyFileType(uint fileTypeValue) => fileTypeValue == 0x40;

        /// <summary>
        /// 32 header bytes plus the 4-byte checksum make 36, so the data header directly follows
        /// the checksum.
        /// </summary>
        protected virtual uint DataHeaderOffset => 36;

        protected virtual uint FileTypeValue => 0x40;

        /// <summary>
        /// The base format writes no software-type bytes.
        /// </summary>
        protected virtual void WriteSoftwareType(BinaryWriter writer)
        {
        }

        /// <summary>
        /// Multi-byte numbers come from BitConverter in the machine's byte order, sbyte is
        /// reinterpreted (e.g. -1 becomes 0xFF), strings become ASCII and byte arrays pass through;
        /// any other type gives null.
        /// </summary>
        private static byte[] GetByteArray(object value)
        {
            if (value is byte)
            {
                return new[] { (byte)value };
            }
            else if (value is sbyte)
            {
                var temp = (sbyte)value;
                var byteValue = (byte)temp;

                return new[] { byteValue };
            }
            else if (value is short)
            {
                return BitConverter.GetBytes((short)value);
            }
            else if (value is ushort)
            {
                return BitConverter.GetBytes((ushort)value);
            }
            else if (value is int)
            {
                return BitConverter.GetBytes((int)value);
            }
            else if (value is uint)
            {
                return BitConverter.GetBytes((uint)value);
            }
            else if (value is long)
            {
                return BitConverter.GetBytes((long)value);
            }
            else if (value is ulong)
            {
                return BitConverter.GetBytes((ulong)value);
            }
            else if (value is float)
            {
                return BitConverter.GetBytes((float)value);
            }
            else if (value is double)
            {
                return BitConverter.GetBytes((double)value);
            }
            else if (value is byte[])
            {
                return value as byte[];
            }
            else if (value is string)
            {
                return Encoding.ASCII.GetBytes((string)value);
            }

            return null;
        }

        private uint GetRevisionNumber()
        {
            var deviceInformation = this.commonSettings.DeviceInformation;
            // Major goes into the upper 16 bits and minor into the lower ones, e.g. version 2.5
            // gives 0x00020005; without device information the result is 0.
            return deviceInformation != null ? (Convert.ToUInt32(deviceInformation.Version.Major) << 16) + Convert.ToUInt32(deviceInformation.Version.Minor) : 0x0;
        }

        private uint GetProductId()
        {
            // %D%#%B%#%ddd = 2 bytes for DeviceIdInformation + 6 bits for serialnumber + 1 byte (bit 27-31 are unused)
            uint productId = 0;
            var deviceInformation = this.commonSettings.DeviceInformation;
            if (deviceInformation != null)
            {
                var encodedType = deviceInformation.EncodedType;
                // The pattern is not anchored, so it matches anywhere in the string; the parts are
                // taken from splitting on '#'.
                var validator = new Regex(@"\d{4}#[0,1]{6}#(\d{1,3}|Neutral)");
                if (validator.IsMatch(encodedType))
                {
                    var split = encodedType.Split('#');
                    if (uint.TryParse(split[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint part1))
                    {
                        uint serialNumber = Convert.ToUInt32(split[1], 2);
                        if (split[2] != "Neutral" && uint.TryParse(split[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out uint part2))
                        {
                            // Example: "1234#000101#12" gives 0x1234 << 16 plus 5 << 10 (0x1400)
                            // plus 12, i.e. 0x1234140C; "Neutral" or an unparsable part leaves 0.
                            productId = (part1 << 16) + (serialNumber << 10) + part2;
                        }
                    }
                }
                //Code for Virtual Module Id
                else if (encodedType == "69075003")
                {
                    // Only this exact string gets a fixed id; any other non-matching type yields
                    // 0.
                    productId = 0x69075003;
                }
            }

            return productId;
        }
    }
}
