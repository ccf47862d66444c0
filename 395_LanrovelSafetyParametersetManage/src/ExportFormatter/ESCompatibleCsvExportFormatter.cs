/*
 * Builds a parameter-set export as delimited text: a key/value preamble describing the file, tool,
 * user, culture, time zone and device, then a blank line, a column header row and one row per
 * parameter. ExportFormat drives the work. It switches the thread to the default culture found by
 * SetCurrentCulturalSettings, which also sets the list separator used between all fields. It then
 * builds everything in one StringBuilder and writes it as UTF-8 to the target file, restoring the
 * caller's culture afterwards. IsIndexSubIndex splits parameters into a code/sub-code group and an
 * index/sub-index group, each sorted by Id and emitted by WriteParameterData. AppendInDoubleQuotes
 * escapes free-text fields and GetParameterType supplies the type column.
 */
using Lanrovel.Safety.DescriptionManager.Model;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using NLog;
using Prism.Ioc;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;

namespace Lanrovel.Safety.ParametersetManager.ExportFormatter
{
    /// <summary>
    /// Safety CSV formatter
    /// </summary>
    public class ESCompatibleCsvExportFormatter : IExportFormatter
    {
        /// <summary>
        /// Shared logger; exceptions from exports and from quoting are written at Trace level only,
        /// so they do not appear unless that level is enabled.
        /// </summary>
        private static readonly Logger logger = LogManager.GetLogger("ParametersetManager");

        /// <summary>
        /// Tab that replaces the culture list separator when the text is placed on the clipboard
        /// instead of being written to a file.
        /// </summary>
        private const string fileSeparatorCopyClipBoard = "\t";

        /// <summary>
        /// Label written in the Encoding preamble row; the StreamWriter below is given
        /// Encoding.UTF8 separately, so changing one does not change the other.
        /// </summary>
        private const string encodedType = "UTF-8";

        /// <summary>
        /// Field separator for the current export, taken from the default culture's ListSeparator
        /// by SetCurrentCulturalSettings at the start of each ExportFormat call. Every row writer
        /// and AppendInDoubleQuotes read it, so it must be set before any text is built.
        /// </summary>
        private string fileSeparator = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="ESCompatibleCsvExportFormatter"/> class
        /// </summary>
        /// <param name="commonSettings">Common Setting instance</param>
        /// <param name="descriptionManager">Description Manager Instance</param>
        public ESCompatibleCsvExportFormatter(ICommonSettings commonSettings, IDescriptionManager descriptionManager)
        {
            // Both dependencies are kept as settable properties; DescriptionManager must be
            // non-null by the time ExportFormat reads the option description version.
            CommonSettings = commonSettings;
            DescriptionManager = descriptionManager;
        }

        /// <summary>
        /// Gets or sets common settings
        /// </summary>
        public ICommonSettings CommonSettings { get; set; }

        /// <summary>
        /// Gets or sets description manager
        /// </summary>
        public IDescriptionManager DescriptionManager { get; set; }

        /// <summary>
        /// Export CSV Format
        /// </summary>
        /// <param name="fileInfo">File path</param>
        /// <param name="parameterset">parameter set</param>
        /// <returns>Operation Result</returns>
        public OperationResult ExportFormat(FileInfo fileInfo, ReadOnlyCollection<IParameterValue> parameterset)
        {
            // The result starts as success and is replaced only by the catch block.
            OperationResult result = new OperationResult(true, Resource.Success);
            // Captured before any change so the finally block can put the caller's culture back,
            // whether the export succeeds, fails or throws.
            CultureInfo userCulture = Thread.CurrentThread.CurrentCulture;
            var csvFormatString = new StringBuilder();
           
            // A null file, a null set and an empty set are rejected before the culture is touched,
            // so this path needs no restoring.
            if (fileInfo == null || parameterset == null || !parameterset.Any())
            {
                return new OperationResult(false, Resource.ErrorInvalidInput);
            }

            try 
            {
                // Must run first: it fills fileSeparator and switches the thread culture. All
                // later CurrentCulture formatting and the string ordering of the sorted
                // dictionaries depend on that culture.
                SetCurrentCulturalSettings();

                string outputFilePath = fileInfo.FullName;
                // The text is built only when a path is present; every preamble row is written as
                // label, separator, value.
                if (!string.IsNullOrEmpty(outputFilePath))
                {
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.Topic, fileSeparator, Resource.Value);
                    csvFormatString.AppendLine();
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.FileName, fileSeparator, fileInfo.FullName);
                    csvFormatString.AppendLine();
                    // AppendFormat renders the timestamp with the general date/time pattern of the
                    // culture set above, so its layout follows the machine's regional settings.
                    var currentSystemDateTime = Convert.ToDateTime(DateTime.Now, CultureInfo.CurrentCulture);
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.FileDate, fileSeparator, currentSystemDateTime);
                    csvFormatString.AppendLine();

                    // Get the description file version
                    string descriptionFileVersion = DescriptionManager.SafetyOptionDescription.Version.ToString();
                    // The version goes through AppendInDoubleQuotes, so a version string
                    // containing the separator or a quote is wrapped and escaped.
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.Version, fileSeparator, AppendInDoubleQuotes(descriptionFileVersion));
                    csvFormatString.AppendLine();

                    // Device information is resolved from the Prism container at call time. The
                    // PDB name is the description file name without its extension, e.g. abc.xml
                    // gives abc.
                    var deviceInfo = ContainerLocator.Container.Resolve<ISafetyDeviceInformation>();
                    var pdbName = Path.GetFileNameWithoutExtension(deviceInfo.DescriptionFile.Name);
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.PdbName1, fileSeparator, pdbName);
                    csvFormatString.AppendLine();
                    
                    // PDB file ID value is left empty
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.PdbId1, fileSeparator, string.Empty);
                    csvFormatString.AppendLine();
                   // Get Host/User and Append into tool name and user name 
                    string hostUser = Resource.ToolName + "/" + Environment.UserName;
                    // Quoted only when needed: with separator ';', a user name containing ';'
                    // produces a wrapped field; otherwise the text is unchanged.
                    hostUser = AppendInDoubleQuotes(hostUser);
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.User, fileSeparator, hostUser);
                    csvFormatString.AppendLine();
                    
                    // Output file format type that is encoding type format
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.Encoding, fileSeparator, encodedType);
                    csvFormatString.AppendLine();
                    
                    // Culture information 
                    string cultureInfo = CultureInfo.CurrentUICulture.DisplayName;
                    // Display name and culture name are joined with no space between them, e.g.
                    // 'English (United States)' and 'en-US' give 'English (United States)en-US'.
                    cultureInfo += CultureInfo.CurrentUICulture.Name;
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.RegionalSetting, fileSeparator, cultureInfo);
                    csvFormatString.AppendLine();
                    
                    // Time zone information
                    var timeZoneInfo = TimeZone.CurrentTimeZone;
                    // Picks the daylight name or the standard name depending on whether the
                    // current moment falls in daylight saving time.
                    string currentTimeZone = timeZoneInfo.IsDaylightSavingTime(DateTime.Now)
                        ? timeZoneInfo.DaylightName
                        : timeZoneInfo.StandardName;

                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.CurrentTimeZone, fileSeparator, currentTimeZone);
                    csvFormatString.AppendLine();

                    // Write Device Type
                    string deviceType = deviceInfo.DeviceType;
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.DeviceType, fileSeparator, deviceType);
                    csvFormatString.AppendLine();

                    // Write Device Name
                    string deviceName = deviceInfo.DeviceName;
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.DeviceName, fileSeparator, deviceName);
                    csvFormatString.AppendLine();

                    // Write Parameter count
                    if (parameterset != null)
                    {
                        // This is the input count, taken before duplicate Ids are merged below.
                        // Rows skipped in WriteParameterData also reduce the output, so the count
                        // can exceed the number of data rows.
                        var parameterCount = AppendInDoubleQuotes(parameterset.Count.ToString(CultureInfo.CurrentCulture));
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.ParameterCount, fileSeparator, parameterCount);
                        csvFormatString.AppendLine();
                    }

                    // An empty line separates the preamble from the parameter table.
                    csvFormatString.AppendLine();

                    // Write Parameter Header information
                    if (parameterset != null && parameterset.Count > 0)
                    { 
                        // The header labels depend only on the first parameter in input order. If
                        // it is, for example, 'C10', the first two columns are titled Code and Sub
                        // Code even when index rows follow.
                        bool isIndex = IsIndexSubIndex(parameterset.First());

                        if (isIndex)
                        {
                            // Write Index
                            csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", Resource.Index, fileSeparator);

                            // Write Sub Index
                            csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", Resource.SubIndex, fileSeparator);
                        }
                        else
                        { 
                            // Write Code
                            csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", Resource.Code, fileSeparator);

                            // Write Sub Code
                            csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", Resource.SubCode, fileSeparator);
                        }

                        // write value
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", Resource.Value, fileSeparator);

                        // write raw value
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{1}{0}", fileSeparator, Resource.RawValue);

                        // write raw hex value
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{1}{0}", fileSeparator, Resource.RawHexValue);
                        
                        // write parameter type
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", Resource.ParameterType, fileSeparator);

                        // write description text
                        csvFormatString.AppendFormat(CultureInfo.CurrentUICulture, "{0}{1}", Resource.Text, fileSeparator);
                        
                        // write Unit
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", Resource.Unit, fileSeparator);
                        
                        // write Min and Max
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", Resource.Min, fileSeparator);
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", Resource.Max, fileSeparator);
                        
                        // write factory value
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{1}{0}", fileSeparator, Resource.FactoryPresetValue);
                        
                        // write switch off access
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{1}{0}", fileSeparator, Resource.ControllerInhibit);
                        
                        // write access
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{1}{0}", fileSeparator, Resource.Access);
                        
                        // write value (select list)
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{1}{0}", fileSeparator, Resource.ValueNonNumeric);
                        
                        // write factory value (select list)
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}", Resource.FactoryPresetValueNonNumeric);
                        
                        // The header row has fifteen columns and ends without a trailing
                        // separator, whereas WriteParameterData ends every data row with one. The
                        // entries formatted as "{1}{0}" swap their arguments but still emit the
                        // label and then the separator.
                        csvFormatString.AppendLine();
                        
                        // Each group is keyed by Parameter.Id, so a later parameter with the same
                        // Id replaces an earlier one. Rows come out in the order of the default
                        // string comparer, which is culture-sensitive under the culture set
                        // earlier and not numeric; e.g. 'C10' sorts before 'C9'.
                        SortedDictionary<string, IParameterValue> sortedList = new SortedDictionary<string, IParameterValue>();
                        SortedDictionary<string, IParameterValue> sortedListIndexSubIndex = new SortedDictionary<string, IParameterValue>();
                        foreach (IParameterValue parameter in parameterset)
                        {
                            // Each parameter is classified on its own, independently of the header
                            // choice made from the first one.
                            if (IsIndexSubIndex(parameter))
                            {
                                sortedListIndexSubIndex[parameter.Parameter.Id] = parameter;
                            }
                            else
                            {
                                sortedList[parameter.Parameter.Id] = parameter;
                            }
                        }

                        // Code/sub-code parameters are written before index/sub-index parameters,
                        // each group in its own number format.
                        if (sortedList.Any())
                        {
                            // false makes WriteParameterData write the first column in decimal.
                            WriteParameterData(sortedList, csvFormatString, false);
                        }

                        if (sortedListIndexSubIndex.Any())
                        {
                            // true makes WriteParameterData write the first column as 0x followed
                            // by four hex digits.
                            WriteParameterData(sortedListIndexSubIndex, csvFormatString, true);
                        }
                    }
                    else
                        { 
                        csvFormatString.AppendLine();
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}", Resource.NoParameterDataAvailable);
                        }
                }

                if (!string.IsNullOrEmpty(outputFilePath))
                {
                    // Overwrites any existing file because append is false; Encoding.UTF8 writes a
                    // byte order mark before the text.
                    using (StreamWriter outputFile = new StreamWriter(fileInfo.FullName, false, Encoding.UTF8))
                    {
                        // WriteLine adds one more line break after the builder's content; the
                        // builder is then cleared.
                        outputFile.WriteLine(csvFormatString);
                        csvFormatString.Clear();
                    }
                }
                else
                {
                    // Clipboard path: every list separator in the builder is replaced with a tab
                    // before the builder is placed on the clipboard as string data.
                    csvFormatString.Replace(fileSeparator, fileSeparatorCopyClipBoard);
                    Clipboard.SetData(System.Windows.DataFormats.StringFormat, csvFormatString);
                }
            }
            catch (Exception ex)
            { 
                // Any failure, whether in quoting, device lookup or file I/O, is logged at Trace
                // and returned as an unsuccessful result that carries the message and the
                // exception, rather than being rethrown.
                logger.Trace(ex.Message);
                result = new OperationResult(false, ex.Message) { InnerException = ex };
            }
            finally{
                // Undoes the culture switch from SetCurrentCulturalSettings, so later formatting
                // on this thread uses the caller's culture again.
                Thread.CurrentThread.CurrentCulture = userCulture;
            }

            return result; 
        }

        /// <summary>
        /// Gets Current Name
        /// </summary>
        public string Name
        {
            // Fixed identifier for this formatter; it does not vary with any setting.
            get { return "ESCSVFormat"; }
        }

        #region Private Methods

        /// <summary>
        /// Set current system culture info to formatter
        /// </summary>
        private void SetCurrentCulturalSettings()
        {
            CultureInfo systemCulture = null;
            // A newly created thread starts with the process default culture
            // (DefaultThreadCurrentCulture if set, otherwise the system user culture), not with a
            // culture assigned to the calling thread. Reading it there and joining yields that
            // default without touching the caller.
            var thread = new Thread(() => { systemCulture = Thread.CurrentThread.CurrentCulture; });
            thread.Start();
            thread.Join();
            // The list separator comes from that culture, e.g. ',' for en-US or ';' for de-DE;
            // every field in the export is joined with it.
            fileSeparator = systemCulture.TextInfo.ListSeparator;

            if (systemCulture != null)
            {
                // From here on the calling thread formats numbers and dates with the default
                // culture until ExportFormat restores the original.
                Thread.CurrentThread.CurrentCulture = systemCulture;
            }
        }

        /// <summary>
        /// Append test or value in Double Quotes
        /// </summary>
        /// <param name="text">Text</param>
        /// <returns>Appended in double quotes</returns>
        private string AppendInDoubleQuotes(string text)
        {
            StringBuilder sb = null;
            try
            {
                sb = new StringBuilder();

                // Quoting is needed only when the text contains a double quote or the separator.
                // Convert.ToChar requires the separator to be exactly one character and throws
                // FormatException otherwise.
                if (text.IndexOfAny(new char[] { '"', Convert.ToChar(fileSeparator, CultureInfo.InvariantCulture) }) != -1)
                {
                    // Wraps the text and doubles every inner quote; e.g. with separator ';' the
                    // text a;"b" becomes "a;""b""".
                    sb.AppendFormat(CultureInfo.CurrentCulture, "\"{0}\"", text.Replace("\"", "\"\""));
                }
                else
                {
                    sb.Append(text);
                }

                return sb.ToString();
            }
            catch (FormatException formatEx)
            {
                // A separator that is not a single character is rethrown, so ExportFormat's catch
                // turns it into a failed result.
                logger.Trace(formatEx.Message);
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure, such as a null text, yields an empty field instead of
                // aborting the export.
                logger.Trace(ex.Message);
                return string.Empty;
            }
            finally
            {
                sb = null;
            }
        }

        /// <summary>
        /// Is Parameter value is index, subindex or code and subcode
        /// </summary>
        /// <param name="parameterValue">Parameter value</param>
        /// <returns>true if parameter value is index..</returns>
        private static bool IsIndexSubIndex(IParameterValue parameterValue)
        {
            // Returns false (code/sub-code) only for an Id equal to 'ModulID' (case-sensitive) or
            // starting with 'C' or 'c'. For example, 'C100' and 'ModulID' are codes, while
            // 'modulid', '2000', an empty Id or a null value count as index/sub-index.
            if (parameterValue != null && !string.IsNullOrEmpty(parameterValue.Parameter.Id))
            {
                if (parameterValue.Parameter.Id.Equals("ModulID") ||
                    parameterValue.Parameter.Id.StartsWith("C", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Write parameter in CSV Format
        /// </summary>
        /// <param name="sortedList">Sorted parameters</param>
        /// <param name="csvFormatString">CSV format file</param>
        /// <param name="isIndex">true if parameter value is index</param>
        private void WriteParameterData(
            SortedDictionary<string, IParameterValue> sortedList, 
            StringBuilder csvFormatString, bool isIndex)
        {
            // Emits one data row per entry in key order, with the columns in the same order as the
            // header row built in ExportFormat.
            foreach (IParameterValue parameterValue in sortedList.Values)
            {
                // A parameter whose index or code cannot be resolved is skipped; later rows in
                // this group are still written.
                if (!FormatUtility.GetIndexSubIndexOrCodeSubCode(parameterValue, out ushort index, out byte subIndex).Success)
                {
                    continue;
                }

                // Decimal forms of both numbers: the code group writes indexValue directly, while
                // the index group uses only the decimal sub index.
                string indexValue = index.ToString(CultureInfo.InvariantCulture);
                string subIndexValue = subIndex.ToString(CultureInfo.InvariantCulture);
                // A missing unit, default value or display name becomes an empty string. If the
                // range is not a ValueRange, the cast leaves minMaxValue null, which later yields
                // empty Min and Max columns.
                var unitName = parameterValue.Parameter.Unit != null ? parameterValue.Parameter.Unit.ToString(CultureInfo.InvariantCulture) : string.Empty;
                var defaultValue = parameterValue.Parameter.DefaultValue != null ? parameterValue.Parameter.DefaultValue.ToString() : string.Empty;
                var minMaxValue = parameterValue.Parameter.ValueRange as ValueRange;
                var paramterName = parameterValue.Parameter.DisplayName != null ? parameterValue.Parameter.DisplayName.ToString(CultureInfo.InvariantCulture) : string.Empty;
                string parameterType = GetParameterType(parameterValue.Parameter);

                // Update Escaped sequence and convert objects to string
                paramterName = AppendInDoubleQuotes(paramterName);
                unitName = AppendInDoubleQuotes(unitName);
                parameterType = AppendInDoubleQuotes(parameterType);
              
                // Write Index, SubIndex, Code, SubCode
                if (isIndex)
                {
                    // The index group writes the index as four uppercase hex digits, e.g. 8192
                    // becomes 0x2000; the code group writes the same number as 8192.
                    string index16Value = string.Format(CultureInfo.CurrentCulture, "0x{0:X4}", index);
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", index16Value, fileSeparator);
                }
                else
                { 
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", indexValue, fileSeparator);
                }

                // The sub index or sub code is always written in decimal, e.g. 3.
                csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", subIndexValue, fileSeparator);

                // Write Value
                var value = parameterValue.Value != null ? parameterValue.Value.ToString() : string.Empty;
                // Quoted if it contains the separator or a quote; this happens before the
                // select-list comparison below.
                value = AppendInDoubleQuotes(value);

                // Write Value (Select List)
                string  valueEnumValueString = string.Empty;
                // Only parameters whose value range is a select list get text in the two
                // non-numeric columns.
                var valueEnumList = parameterValue.Parameter.ValueRange as ISelectList;
                if (valueEnumList != null)
                {
                    valueEnumValueString = valueEnumList.GetText(parameterValue.Value);
                    // The list text is dropped when it equals the value column; e.g. a list whose
                    // text for 5 is '5' leaves the column empty, so only a distinct label is
                    // exported.
                    valueEnumValueString = valueEnumValueString == value ? string.Empty : valueEnumValueString;
                }

                // Write Factory Value (Select List)
                string defaultValueEnumValueString = string.Empty;
                if (valueEnumList != null && defaultValue != null)
                {
                    // The same rule applies to the factory value: its list text is kept only if it
                    // differs from the default value's ToString result.
                    defaultValueEnumValueString = valueEnumList.GetText(parameterValue.Parameter.DefaultValue);
                    defaultValueEnumValueString = defaultValueEnumValueString == defaultValue ? string.Empty : defaultValueEnumValueString;
                }

                // Write value
                csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", value, fileSeparator);

                // write raw value
                csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", string.Empty, fileSeparator);

                // write raw hex value
                csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", string.Empty, fileSeparator);
                
                // write parameter type
                csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", parameterType, fileSeparator);

                // write description text
                csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", paramterName, fileSeparator);
                
                // write Unit
                csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", unitName, fileSeparator);

                // write Min and Max, empty if the parameter has no value range
                if (minMaxValue != null)
                {
                    // Minimum and Maximum are written unquoted, exactly as their ToString returns
                    // them.
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", minMaxValue.Minimum.ToString(), fileSeparator);
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", minMaxValue.Maximum.ToString(), fileSeparator);
                }
                else
                {
                    // Both columns stay empty so that the remaining fields keep their positions
                    // under the header.
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", string.Empty, fileSeparator);
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", string.Empty, fileSeparator);
                }
                
                // write factory value
                csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", defaultValue, fileSeparator);
                
                // write switch off access
                csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", string.Empty, fileSeparator);
                
                // write access
                csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", string.Empty, fileSeparator);
                
                // write value (select list)
                csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", valueEnumValueString, fileSeparator);
                
                // write factory value (select list)
                csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", defaultValueEnumValueString, fileSeparator);
                
                // Each data row therefore ends with a separator after its last select-list field.
                csvFormatString.AppendLine();
            }
        }

        /// <summary>
        /// Get Parameter type
        /// </summary>
        /// <param name="parameter">Parameter</param>
        /// <returns>Parameter type</returns>
        private static string GetParameterType(ISafetyParameter parameter)
        {
            // Maps each listed data type to its type label, e.g. SignedWord to INTEGER_16; any
            // type not listed yields an empty type column.
            switch (parameter.DataType)
            {
                case ParameterDataType.UnsignedByte:
                    return "UNSIGNED_8";
                case ParameterDataType.Boolean:
                    return "BOOLEAN";
                case ParameterDataType.SignedWord:
                    return "INTEGER_16";
                case ParameterDataType.SignedDoubleWord:
                    return "INTEGER_32";
                case ParameterDataType.SignedQuodleWord:
                    return "INTEGER_64";
                case ParameterDataType.UnsignedWord:
                    return "UNSIGNED_16";
                case ParameterDataType.UnsignedDoubleWord:
                    return "UNSIGNED_32";
                case ParameterDataType.UnsignedQuodleWord:
                    return "UNSIGNED_64";
                default:
                    return string.Empty;
            }
        }
        #endregion
    }
}
