/*
 * Reads and writes the text-based GDC parameter format and maps its entries onto a device's
 * parameters. Writing emits a VarHeader block of key=value lines and one ParamSet1 block that
 * lists verified values in id order. Reading scans for VarHeader and ParamSet blocks and fills a
 * ParameterFileInfoGdc with header fields and one ParameterSetGdc of raw string values per block;
 * the file overload also looks up a device description from the PDB id. EvaluateParameters then
 * takes that ParameterFileInfoGdc, resolves each raw entry against the device through
 * IParameterManager, and sorts the results per set into valid, invalid and unknown lists.
 */
namespace Lanrovel.Implementations.ParameterFileManager.FileFormats
{
    using Engineering;
    using Engineering.Communication.Contracts.Model;
    using Engineering.Device.Contracts.Services;
    using Engineering.DeviceApplication.Contracts.Services;
    using Engineering.Parameter.Contracts.Model;
    using Engineering.Parameter.Contracts.Services;
    using Engineering.ParameterFileManager.Contracts.FunctionExtensions;
    using Engineering.ParameterFileManager.Contracts.Model;
    using Engineering.ParameterFileManager.Contracts.Services;
    using Model.Device;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Text.RegularExpressions;

    public class GdcFormat : ParameterSetWriterBase, IParameterFileReader, IParameterStreamReader, IParameterEvaluator
    {
        /// <summary>
        /// Passed to the format and parse calls in this class that take a culture, so their text
        /// does not depend on the machine's locale.
        /// </summary>
        private static readonly CultureInfo Culture = Engineering.CultureSettings.InvariantSettings;

        /// <summary>
        /// Write a parameter set.
        /// </summary>
        /// <param name="paramInfo">Informations about a parameter set.</param>
        public override void WriteParameterFile(ParameterSetInfo paramInfo)
        {
            // The finally block closes the writer, so the file handle is released even when a
            // write throws; an existing file at this path is overwritten.
            var streamWriter = new StreamWriter(paramInfo.FileInformation.FullName);

            try
            {
                streamWriter.WriteLine("VarHeader");
                streamWriter.WriteLine("{");
                streamWriter.WriteLine(string.Format(Culture, "VarFileName={0}", paramInfo.FileInformation.Name));
                // The current local time is written using the invariant culture's date pattern.
                streamWriter.WriteLine(string.Format(Culture, "VarFileDate={0}", DateTime.Now));
                streamWriter.WriteLine(string.Format(Culture, "PdbName={0}", paramInfo.DescriptionName));
                // The User key carries the device type; ReadGdcHeader parses this key back into
                // AxesDeviceType with Enum.Parse.
                streamWriter.WriteLine(string.Format(Culture, "User={0}", paramInfo.DeviceType));
                // A fixed format version with no argument substituted.
                streamWriter.WriteLine(string.Format(Culture, "VarVersion=1.1"));
                streamWriter.WriteLine(string.Format(Culture, "PDBId={0}", paramInfo.PdbId));
                streamWriter.WriteLine(string.Format(Culture, "Name={0}", paramInfo.ProductName));
                streamWriter.WriteLine("}");

                // Keyed by parameter id, so the Id lines come out sorted by id; if two verified
                // values share an id, the later one in ParameterValues replaces the earlier one.
                var parameterValues = new SortedList<ParameterId, IParameterValue>();
                foreach (var parameterValue in paramInfo.ParameterValues)
                {
                    // Unverified values are left out entirely and are not counted in IdCount.
                    if (parameterValue.IsVerified)
                    {
                        parameterValues[parameterValue.Parameter.Id] = parameterValue;
                    }
                }

                streamWriter.WriteLine("");
                // Only one parameter set is written, numbered 1; the reader takes this number from
                // the text after "ParamSet".
                streamWriter.WriteLine(string.Format(Culture, "ParamSet{0}", 1));
                streamWriter.WriteLine("{");
                // IdCount equals the number of Id lines that follow. The reader skips this line
                // and does not check the count.
                streamWriter.WriteLine(string.Format(Culture, "IdCount={0}", parameterValues.Count));
                var i = 0;
                foreach (var parameterValue in parameterValues.Values)
                {
                    // Entries are written as IdN=<id>;<value>, with N counting from 0.
                    // ReadGdcParamSet reads the part after '=' as index;subindex;value, so the two
                    // FormatUtil strings must together produce that shape.
                    streamWriter.WriteLine(string.Format(Culture, "Id{0}={1};{2}", i, FormatUtil.GetId(parameterValue), FormatUtil.GetValue(parameterValue)));
                    i++;
                }

                streamWriter.WriteLine("}");
            }
            finally
            {
                streamWriter.Close();
            }
        }

        /// <summary>
        /// Gets a string representation.
        /// </summary>
        /// <returns>String representation.</returns>
        public override string FormatDescription
        {
            // This resource text is also what ToString returns, through ParameterSetWriterBase.
            get { return Resources.ParameterSetFormatDescriptionGDC; }
        }

        /// <summary>
        /// Gets the file extension for save dialog.
        /// </summary>
        public override string FileExtension
        {
            get { return ".gdc"; }
        }

        /// <summary>
        /// Gets the file format.
        /// </summary>
        public override ParameterSetFileFormat FileFormat
        {
            get { return ParameterSetFileFormat.Gdc; }
        }

        /// <summary>
        /// Reads the parameter file information.
        /// </summary>
        /// <param name="file">GDC file to read parameter information from.</param>
        /// <returns>
        /// GDC file information.
        /// </returns>
        /// <exception cref="ArgumentNullException">Parameter file is null.</exception>
        /// <exception cref="FileNotFoundException">Parameter file was not found.</exception>
        /// <exception cref="System.ApplicationException">Parameter file contains corrupted content.</exception>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Parameter file parsing is too complex.")]
        public IParameterFileInfo ReadParameterFileInfo(FileInfo file)
        {
            // OpenText reads the file as UTF-8. A missing file makes it throw
            // FileNotFoundException before any parsing starts.
            StreamReader reader = file.OpenText();
            // The shared parser fills the header fields and the parameter sets. Details that only
            // apply to files are added afterwards.
            ParameterFileInfoGdc fileInfo = ReadParameterFileInfo(reader);

            fileInfo.File = file;
            fileInfo.ParameterSetFileFormat = ParameterSetFileFormat.Gdc;
            // Only the file overload looks up a device description. It is null when PdbId is
            // missing, shorter than 17 characters, or matches no registered description.
            fileInfo.DeviceDescription = GetDeviceDescriptionFromPdbId(fileInfo.PdbId);

            // Closing the reader also closes the underlying file stream.
            reader.Close();
            return fileInfo;
        }

        /// <summary>
        /// Reads the parameter file information.
        /// </summary>
        /// <param name="stream">Stream that contains parameter file content.</param>
        /// <param name="fileFormat">File format.</param>
        /// <returns>
        /// GDC file information.
        /// </returns>
        /// <exception cref="ArgumentNullException">Parameter file is null.</exception>
        /// <exception cref="FileNotFoundException">Parameter file was not found.</exception>
        /// <exception cref="System.ApplicationException">Parameter file contains corrupted content.</exception>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Parameter file parsing is too complex.")]
        public IParameterFileInfo ReadParameterFileInfo(Stream stream, ParameterSetFileFormat fileFormat)
        {
            // Closing this reader at the end also closes the caller's stream, so the stream cannot
            // be read again afterwards.
            StreamReader reader = new StreamReader(stream);
            ParameterFileInfoGdc fileInfo = ReadParameterFileInfo(reader);

            // File and DeviceDescription stay unset for stream input.
            fileInfo.ParameterSetFileFormat = ParameterSetFileFormat.Gdc;

            reader.Close();

            return fileInfo;
        }

        /// <summary>
        /// Reads the parameter file information.
        /// </summary>
        /// <param name="reader">Reader.</param>
        /// <returns>Parameter file information.</returns>
        /// <exception cref="ArgumentNullException">Parameter file is null.</exception>
        /// <exception cref="FileNotFoundException">Parameter file was not found.</exception>
        /// <exception cref="System.ApplicationException">Parameter file contains corrupted content.</exception>
        private static ParameterFileInfoGdc ReadParameterFileInfo(StreamReader reader)
        {
            // LoadLanrovelDefaultSetting and SaveUserSetting start as null from the base
            // constructor and stay null unless the header contains their keys.
            var info = new ParameterFileInfoGdc();

            // Reads to the end of input. Lines that start neither kind of block are ignored, so
            // blank lines between blocks do no harm.
            for (;;)
            {
                string line = reader.ReadLine();
                if (line == null)
                {
                    break;
                }

                line = line.Trim();

                // The prefix match ignores case, so "varheader" also opens a header block.
                // ReadGdcHeader consumes lines up to and including the block's closing brace, and
                // this loop resumes after it.
                if (line.StartsWith("VarHeader", true, Culture))
                {
                    ReadGdcHeader(info, reader);
                }
                else if (line.StartsWith("ParamSet", true, Culture))
                {
                    // "ParamSet" is eight characters long, so the rest of the line is the set
                    // number: "ParamSet1" gives 1. A missing or non-numeric suffix makes int.Parse
                    // throw FormatException, which propagates out of the reader.
                    ParameterSetGdc paramSet = ReadGdcParamSet(reader, int.Parse(line.Substring(8), Culture));
                    // Sets are kept in file order. Several ParamSet blocks give several sets, and
                    // each is evaluated separately later.
                    info.Add(paramSet);
                }
            }

            return info;
        }

        /// <summary>
        /// Reads the GDC header.
        /// </summary>
        /// <param name="info">Parameter file info.</param>
        /// <param name="reader">Reader.</param>
        private static void ReadGdcHeader(ParameterFileInfoGdc info, StreamReader reader)
        {
            // Consumes lines until one that is exactly "}" after trimming, or until end of input.
            // The opening "{" contains no '=' and is passed over.
            for (;;)
            {
                var line = reader.ReadLine();
                if (line == null)
                {
                    break;
                }

                line = line.Trim();

                var indexOfSeparator = line.IndexOf('=');

                if (indexOfSeparator != -1)
                {
                    // The key keeps its '=' so it matches the case labels exactly. The match is
                    // case-sensitive, unlike the VarHeader prefix check, and keys such as
                    // VarFileName or VarVersion fall through with no effect.
                    var tempStr = line.Substring(0, indexOfSeparator + 1);

                    switch (tempStr)
                    {
                        case "PDBId=":
                            // Only the first '=' splits the line, so a value that itself contains
                            // '=' is kept whole.
                            info.PdbId = line.Substring(indexOfSeparator + 1).Trim();
                            break;

                        case "Name=":
                            info.Name = line.Substring(indexOfSeparator + 1).Trim();
                            break;

                        case "PdbName=":
                            info.PdbName = line.Substring(indexOfSeparator + 1).Trim();
                            break;

                        case "LoadLanrovelDefaultSetting=":
                            // Only the text "1" yields true; any other value, including "true",
                            // gives false. An absent key leaves the property null.
                            if (line.Substring(indexOfSeparator + 1).Trim() == "1")
                            {
                                info.LoadLanrovelDefaultSetting = true;
                            }
                            else
                            {
                                info.LoadLanrovelDefaultSetting = false;
                            }

                            break;

                        case "SaveUserSetting=":
                            if (line.Substring(indexOfSeparator + 1).Trim() == "1")
                            {
                                info.SaveUserSetting = true;
                            }
                            else
                            {
                                info.SaveUserSetting = false;
                            }

                            break;

                        case "User=":
                            string temp = line.Substring(indexOfSeparator + 1).Trim();
                            try
                            {
                                // Enum.Parse here is case-sensitive and also accepts numeric text.
                                // Any failure, including an empty value, falls back to Undefined
                                // instead of aborting the read.
                                info.AxesDeviceType = (AxesDeviceType)Enum.Parse(typeof(AxesDeviceType), temp);
                            }
                            catch (Exception)
                            {
                                info.AxesDeviceType = AxesDeviceType.Undefined;
                            }

                            break;
                    }
                }
                else if (line.Equals("}"))
                {
                    // A line containing '=' never ends the header, even if it also contains '}'.
                    break;
                }
            }
        }

        /// <summary>
        /// Reads the GDC paramset.
        /// </summary>
        /// <param name="reader">Reader.</param>
        /// <param name="number">number of the parameter set.</param>
        /// <returns>Parameter set.</returns>
        private static ParameterSetGdc ReadGdcParamSet(StreamReader reader, int number)
        {
            // Values is keyed by parameter id, so a repeated id keeps the last value read.
            var paramSet = new ParameterSetGdc(number);
            for (;;)
            {
                var line = reader.ReadLine();
                if (line == null)
                {
                    break;
                }

                // Only leading whitespace is removed; trailing characters stay part of the value
                // text.
                line = line.TrimStart();

                // -1 = not found; exclude IdCount
                if (line.IndexOf("IdCount=", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    // >-1 = found
                    if (line.IndexOf("Id", StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        // Any line containing "Id" anywhere, ignoring case, is parsed as an entry.
                        // For example, "Id3=1234;2;0x1h" gives index 1234, subindex 2 and value
                        // "0x1h", and any further ';' stay in the value. A line lacking either ';'
                        // makes Substring or int.Parse throw, ending the read with an exception.
                        var content = line.Substring(line.IndexOf('=') + 1);
                        var indexOfSeparator = content.IndexOf(';');
                        var indexOfSecondSeparator = content.IndexOf(';', indexOfSeparator + 1);
                        var indexPart = int.Parse(content.Substring(0, indexOfSeparator));
                        var subindexPart = int.Parse(content.Substring(indexOfSeparator + 1, indexOfSecondSeparator - indexOfSeparator - 1));
                        var value = content.Substring(indexOfSecondSeparator + 1);

                        // Indexes up to and including 65535 become CodeIds. Larger ones are
                        // shifted down by 65535 into IndexIds, e.g. 70000;1 becomes IndexId(4465,
                        // 1).
                        if (indexPart <= 65535)
                        {
                            // Values are stored as raw strings; EvaluateValues interprets them
                            // later.
                            paramSet.Values[new CodeId(indexPart, subindexPart)] = value;
                        }
                        else
                        {
                            paramSet.Values[new IndexId((indexPart - 65535), subindexPart)] = value;
                        }
                    }
                    else if (line.IndexOf("}", StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        // A line containing '}' that is not an entry line ends the set. End of
                        // input also ends it, keeping the entries read so far.
                        break;
                    }
                }
            }

            return paramSet;
        }

        /// <summary>
        /// Evaluates the parameters.
        /// </summary>
        /// <param name="parameterFileInfo">The parameter set information.</param>
        /// <param name="device">The device.</param>
        /// <param name="axis">The axis number.</param>
        /// <param name="downloadParametersOnly">true, if only downloadable parameters are evaluated.</param>
        /// <returns>
        /// See description.
        /// </returns>
        /// <exception cref="ArgumentNullException">Parameter value is null.</exception>
        public IParameterFileDataSet EvaluateParameters(IParameterFileInfo parameterFileInfo, IDevice device, int axis, bool downloadParametersOnly)
        {
            if (parameterFileInfo == null)
            {
                throw new ArgumentNullException("parameterFileInfo");
            }

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // EvaluateValues adds one ParameterSet to this data set for each GDC set in the file
            // info.
            var dataSet = new ParameterFileDataSet(parameterFileInfo, device);

            // use values from actual parameter set
            EvaluateValues(dataSet, axis, downloadParametersOnly);

            return dataSet;
        }

        /// <summary>
        /// Evaluates the parameters.
        /// </summary>
        /// <param name="dataSet">Parameter data set.</param>
        /// <param name="axis">The axis number.</param>
        /// <param name="downloadParametersOnly">true, if only downloadable parameters are evaluated.</param>
        private void EvaluateValues(ParameterFileDataSet dataSet, int axis, bool downloadParametersOnly)
        {
            // The cast throws InvalidCastException if the info came from another reader, so only
            // results of this class's ReadParameterFileInfo are accepted here.
            var parameterFileInfo = (ParameterFileInfoGdc)dataSet.ParameterFileInfo;
            var parameterManager = Engineering.SystemManager.GetService<IParameterManager>();

            foreach (var parameterSet in parameterFileInfo.ParameterSets)
            {
                var paramValues = new List<IParameterValue>();
                var validParameterValues = new List<IParameterValue>();
                var invalidParameterValues = new List<IParameterValue>();
                var unknownParameterValues = new Dictionary<ParameterId, object>();
                var allImportedParameters = new List<object>();
                var importParameterList = parameterSet.Values;
                // The extension is looked up per set for the target device. When present, it
                // replaces the raw list with the one it chooses for the given axis; otherwise
                // every entry of the set is used unchanged.
                var extension = Engineering.SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterFileExtension>(dataSet.Device);
                if (extension != null)
                {
                    importParameterList = extension.GetImportParameterList(axis, parameterSet.Values);
                }

                foreach (var keyValue in importParameterList)
                {
                    var parameterId = keyValue.Key;
                    var valueString = keyValue.Value;
                    var parameter = parameterManager.GetParameter(dataSet.Device, parameterId);

                    if (parameter == null)
                    {
                        // parameter missing
                        unknownParameterValues.Add(parameterId, valueString);
                        // For unknown parameters, the import list records the id itself, because
                        // there is no value object to record.
                        allImportedParameters.Add(parameterId);
                    }
                    else if (!downloadParametersOnly || parameter.Attributes.IsDownloadable())
                    {
                        // parameter exists and download of parameter allowed is
                        IParameterValue parameterValue = null;
                        // When downloadParametersOnly is set, entries whose parameter is not
                        // downloadable never reach this point and appear in none of the lists.
                        string parameterString = valueString.ToString();

                        try
                        {
                            // special conversation for boolean and enumeration parameters
                            // example: "0x0h" = 0, "0x1h" = 1, "h", "0xah", "000ah" => "Ah"  
                            if (parameter.ValueDataType != typeof(string))
                            {
                                // Strings matching neither pattern pass through unchanged, for
                                // example "12", or "0x1A" without a trailing 'h'. Such "0x" forms
                                // are then handled by the Real32 and Real64 branches below.
                                var rex1 = new Regex("^0(x|X)([0-9A-Fa-f])+h$");
                                var rex2 = new Regex("^([0-9A-Fa-f])+h$");
                                if (parameterString == "h")
                                {
                                    parameterString = string.Empty;
                                }
                                else if (rex1.IsMatch(parameterString))
                                {
                                    // Only the trailing 'h' is dropped; the existing "0x" prefix
                                    // stays.
                                    parameterString = parameterString.Substring(0, parameterString.Length - 1);
                                }
                                else if (rex2.IsMatch(parameterString))
                                {
                                    // Adding the prefix gives both hex spellings the same "0x…"
                                    // form for the branches below.
                                    parameterString = "0x" + parameterString.Substring(0, parameterString.Length - 1);
                                }
                            }

                            if (parameter.Option is IIpv4AddressOption)
                            {
                                // IPv4 values must be a decimal unsigned integer. Hex text fails
                                // uint.Parse, and the entry ends up in the unknown list.
                                uint iPAddress = uint.Parse(parameterString, Culture);
                                parameterValue = parameterManager.CreateParameterValue(parameter, iPAddress);
                            }
                            else if (parameter.ItemDataType == ItemDataType.Real32 && parameterString.StartsWith("0x"))
                            {
                                parameterString = parameterString.Substring(2);
                                // GetByteArray turns the hex pairs into bytes in string order, and
                                // BitConverter reads them in the machine's byte order, so on
                                // little-endian hardware "0x0000803F" yields 1.0f. Fewer than four
                                // bytes make ToSingle throw; with more than four, only the first
                                // four are used.
                                var parameterRealValue = BitConverter.ToSingle(GetByteArray(parameterString), 0);
                                parameterValue = parameterManager.CreateParameterValue(parameter, parameterRealValue);
                            }
                            else if (parameter.ItemDataType == ItemDataType.Real64 && parameterString.StartsWith("0x"))
                            {
                                parameterString = parameterString.Substring(2);
                                // Works the same way for doubles, but needs at least eight bytes.
                                var parameterRealValue = BitConverter.ToDouble(GetByteArray(parameterString), 0);
                                parameterValue = parameterManager.CreateParameterValue(parameter, parameterRealValue);
                            }
                            else
                            {
                                // All other values go through the parameter manager's parser with
                                // the invariant culture, then through the 480000 check below.
                                parameterValue = parameterManager.Parse(parameter, parameterString, Culture).Value;

                                // workaround for PSIRT: 480000 / 2^32 == 480000 / 2^30
                                parameterValue = SpecialHandlingForValue480000(parameter, parameterValue, parameterString);
                            }
                        }
                        catch (Exception)
                        {
                        }

                        // Any exception in the conversion above leaves parameterValue null, so the
                        // entry is recorded as unknown with its normalised text rather than the
                        // raw file text.
                        if (parameterValue == null)
                        {
                            unknownParameterValues.Add(parameterId, parameterString);
                            allImportedParameters.Add(parameterId);
                        }
                        else if (parameterValue.IsValid)
                        {
                            // Valid and invalid values both go into ParameterValues; only the
                            // split lists differ. allImportedParameters keeps file order, mixing
                            // ids for unknown entries with values for resolved ones.
                            paramValues.Add(parameterValue);
                            validParameterValues.Add(parameterValue);
                            allImportedParameters.Add(parameterValue);
                        }
                        else
                        {
                            paramValues.Add(parameterValue);
                            invalidParameterValues.Add(parameterValue);
                            allImportedParameters.Add(parameterValue);
                        }
                    }
                }

                // The set keeps the number from the file's ParamSet line.
                var set = new ParameterSet(parameterSet.Number)
                {
                    ParameterValues = new ReadOnlyCollection<IParameterValue>(paramValues),
                    ValidParameterValues = new ReadOnlyCollection<IParameterValue>(validParameterValues),
                    InvalidParameterValues = new ReadOnlyCollection<IParameterValue>(invalidParameterValues),
                    UnknownParameterValues = unknownParameterValues,
                    AllImportedParameters = new ReadOnlyCollection<object>(allImportedParameters)
                };

                // Sets are added to the data set in the same order as in the file info.
                dataSet.Add(set);
            }
        }

        /// <summary>
        /// Replaces the parsed value with the option's high limit in one narrow case: the parameter
        /// has a crooked ILinearValue option with ratio 240000/1073741824 or 480000/int.MaxValue,
        /// the text is "480000" or "480000." followed only by zeros, and the high limit's device
        /// value converts to int.MaxValue. In every other case the parsed candidate is returned
        /// unchanged.
        /// </summary>
        private static IParameterValue SpecialHandlingForValue480000(IParameter parameter, IParameterValue candidate, string valueString)
        {
            var lv = parameter.Option as ILinearValue;
            if (lv != null)
            {
                if (lv.IsCrooked)
                {
                    if ((lv.Numerator == 240000 && lv.Denominator == 1073741824)
                        || (lv.Numerator == 480000 && lv.Denominator == int.MaxValue))
                    {
                        // "480000.0" eliminating
                        bool running = valueString.Equals("480000");
                        if (!running)
                        {
                            // "480000.000" splits into "480000" and "000" and passes, as does
                            // "480000." with its empty fraction. "480000.5" fails, and "480000,0"
                            // is not split at all, so it fails too.
                            var spValue = valueString.Split('.');
                            if (2 == spValue.Length)
                            {
                                running = spValue[0].Equals("480000")
                                    && spValue[1].Replace("0", "").Equals(string.Empty);
                            }
                        }

                        // set correct value (e.g. 480000.0 -> 479999,999853..)
                        if (running)
                        {
                            if (lv.HighLimit != null)
                            {
                                try
                                {
                                    // Convert.ToInt32 throws for device values that are not
                                    // numeric or are out of int range. The catch ignores those,
                                    // and the candidate is kept.
                                    if (Convert.ToInt32(lv.HighLimit.DeviceValue) == int.MaxValue)
                                    {
                                        return lv.HighLimit;
                                    }
                                }
                                catch
                                {
                                    // wrong or impossible device value
                                }
                            }
                        }
                    }
                }
            }

            return candidate;
        }

        #region Helper function

        /// <summary>
        /// Gets the byte[] array from string.
        /// </summary>
        /// <param name="stringValue">The string value.</param>
        /// <returns>Byte array from string.</returns>
        /// <exception cref="ApplicationException">If string value is corrupted.</exception>
        private static byte[] GetByteArray(string stringValue)
        {
            // Null or empty input returns null, which makes the BitConverter calls in
            // EvaluateValues throw, so the entry becomes unknown.
            if (string.IsNullOrEmpty(stringValue))
            {
                return null;
            }

            // Part 1: Ensure that string value is an even number that can be parsed to a byte array.
            int remainder;
            // Each byte takes two hex digits: "3F80" gives size 2 with remainder 0, while "3F8"
            // leaves remainder 1 and is rejected.
            int byteArraySize = Math.DivRem(stringValue.Length, 2, out remainder);

            if (remainder != 0)
            {
                throw new ApplicationException(@"Corrupted string value to parse!");
            }

            if (byteArraySize == 0)
            {
                throw new ApplicationException(@"Empty string value to parse!");
            }

            // Part 2: Now parse string to byte array
            var byteArray = new byte[byteArraySize];
            for (var i = 0; i < byteArraySize; i++)
            {
                byte outByte;
                // Each pair is parsed as hex on its own, and a pair such as "G1" throws
                // ApplicationException. The first pair becomes the first byte.
                if (!byte.TryParse(stringValue.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out outByte))
                {
                    throw new ApplicationException(@"Error while parsing Byte!");
                }

                byteArray[i] = outByte;
            }

            return byteArray;
        }

        #endregion

        private IDeviceDescription GetDeviceDescriptionFromPdbId(string pdbId)
        {
            // Only the first 17 characters of the id are compared, so shorter ids cannot match and
            // return null at once.
            if (string.IsNullOrEmpty(pdbId) || pdbId.Length < 17)
            {
                return null;
            }

            var deviceManager = Engineering.SystemManager.GetService<IDescriptionManager>();
            var lxdManager = Engineering.SystemManager.GetService<ILxdDescriptionManager>();

            string pdbId_17 = pdbId.Substring(0, 17);
            // Returns the first description, in the manager's enumeration order, whose LXD PDBID
            // contains that 17-character prefix (ordinal, case-sensitive). Descriptions without an
            // LXD or without a PDBID are skipped.
            foreach (IDeviceDescription description in deviceManager.DeviceDescriptions)
            {
                var info = lxdManager.GetLxd(description)?.DescriptionInformation;
                if (info?.PDBID != null && info.PDBID.Contains(pdbId_17))
                {
                    return description;
                }
            }

            return null;
        }
    }
}
