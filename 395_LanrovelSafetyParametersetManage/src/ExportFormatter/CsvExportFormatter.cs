/*
 * Builds a delimited text export of a parameter set: metadata rows (file name, timestamp, version,
 * encoding, regional setting, time zone, device type and name, parameter count), then a column
 * header, then one row per parameter. ExportFormat first calls SetCurrentCulturalSettings, which
 * switches the calling thread to the process default culture and takes that culture's list
 * separator as the cell delimiter. Its finally block restores the caller's culture. Parameters are
 * split by IsIndexSubIndex into a code/sub-code group and an index/sub-index group, each sorted by
 * Id and written by WriteParameterData, code group first. The text goes to the file, or, when the
 * path is empty, to the clipboard with tabs as separators.
 */
namespace Lanrovel.Safety.ParametersetManager.ExportFormatter
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using Lanrovel.Safety.Common.Diagnostics;
    using Lanrovel.Safety.Services;
    using Model;
    using NLog;

    /// <summary>
    /// CSV format implementation.
    /// </summary>
    public class CsvExportFormatter : IExportFormatter
    {
        /// <summary>
        /// Logger variable declaration .
        /// </summary>
        private static readonly Logger logger = LogManager.GetLogger("ParametersetManager");

        /// <summary>
        /// File separator for copy to clipboard.
        /// </summary>
        private const string fileSeparatorCopyClipBoard = "\t";

        /// <summary>
        /// Encoded type string value.
        /// </summary>
        private const string encodedType = "UTF-8";

        /// <summary>
        /// FileSeparator Variable Declaration.
        /// </summary>
        private string fileSeparator = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvExportFormatter" /> class.
        /// </summary>
        /// <param name="commonsettings">Instance of common settings.</param>
        /// <param name="descriptionmanager">Instance of description manager.</param>
        public CsvExportFormatter(ICommonSettings commonsettings, IDescriptionManager descriptionmanager)
        {
            this.CommonSettings = commonsettings;
            this.DescriptionManager = descriptionmanager;
        }

        /// <summary>
        /// Gets or sets the common settings.
        /// </summary>
        public ICommonSettings CommonSettings { get; set; }

        /// <summary>
        /// Gets or sets the description manager.
        /// </summary>
        public IDescriptionManager DescriptionManager { get; set; }

        /// <summary>
        /// Set format for .CSV file. 
        /// </summary>
        /// <param name="fileInfo">File info.</param>
        /// <param name="parameterset">Device Parameterset in key value pair.</param>
        /// <returns>OperationResult</returns>
        public OperationResult ExportFormat(FileInfo fileInfo, ReadOnlyCollection<IParameterValue> parameterset)
        {
            // Stays a success result unless the catch block replaces it.
            OperationResult operationResult = new OperationResult(true, Resource.Success);
            // Captured before SetCurrentCulturalSettings changes anything, so the finally block
            // can put the caller's culture back.
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            StringBuilder csvFormatString = new StringBuilder();

            // A null file, a null set or an empty set fails at once with invalid input, before the
            // culture is touched and before anything is written.
            if (fileInfo == null || parameterset == null || !parameterset.Any())
            {
                return new OperationResult(false, Resource.ErrorInvalidInput);
            }

            try
            {
                // Must run before any row is built, because it fills fileSeparator; until then the
                // field is empty and the cells of a row would run together.
                this.SetCurrentCulturalSettings();
                string filePath = fileInfo.FullName;

                if (!string.IsNullOrEmpty(filePath))
                {
                    // Each metadata row is a label cell, the separator and a value cell, for
                    // example label;value when the list separator is ';'.
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.Topic, this.fileSeparator, Resource.Value);
                    csvFormatString.AppendLine();

                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.FileName, this.fileSeparator, fileInfo.Name);
                    csvFormatString.AppendLine();

                    // Convert.ToDateTime on a DateTime returns it unchanged; it is printed in the
                    // general format of the culture set at the start of the export.
                    DateTime dateTime = Convert.ToDateTime(DateTime.Now, CultureInfo.CurrentCulture);
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.FileDate, this.fileSeparator, dateTime);
                    csvFormatString.AppendLine();

                    string version = this.DescriptionManager.SafetyOptionDescription.Version.ToString();
                    // The version is quoted only when it contains a double quote or the separator,
                    // following the rule in AppendInDoubleQuotes.
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.Version, this.fileSeparator, this.AppendInDoubleQuotes(version));
                    csvFormatString.AppendLine();

                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.EncodingStandard, this.fileSeparator, encodedType);
                    csvFormatString.AppendLine();

                    // Reports the culture set by SetCurrentCulturalSettings, not the caller's own
                    // culture, because the switch has already happened.
                    string regionalSetting = CultureInfo.CurrentCulture.DisplayName;
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.RegionalSetting, this.fileSeparator, regionalSetting);
                    csvFormatString.AppendLine();

                    TimeZone timeZone = TimeZone.CurrentTimeZone;
                    // Uses the daylight-saving name when daylight saving is in effect at this
                    // moment, otherwise the standard name.
                    string currentTimeZone = timeZone.IsDaylightSavingTime(DateTime.Now) ? timeZone.DaylightName : timeZone.StandardName;
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.CurrentTimeZone, this.fileSeparator, currentTimeZone);
                    csvFormatString.AppendLine();

                    string deviceType = this.CommonSettings.DeviceInformation.DeviceType;
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.DeviceType, this.fileSeparator, deviceType);
                    csvFormatString.AppendLine();

                    string deviceName = this.DescriptionManager.SafetyOptionDescription.DeviceTypeName;
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.DeviceName, this.fileSeparator, deviceName);
                    csvFormatString.AppendLine();

                    if (parameterset != null)
                    {
                        string parameterCount = this.AppendInDoubleQuotes(parameterset.Count.ToString(CultureInfo.CurrentCulture));
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}{2}", Resource.ParameterCount, this.fileSeparator, parameterCount);
                        csvFormatString.AppendLine();
                    }

                    if (parameterset != null && parameterset.Count > 0)
                    {
                        // The column labels for the whole table come from the first parameter
                        // only: Index/SubIndex if it is in the index group, Code/SubCode
                        // otherwise, even when both groups follow.
                        bool isIndex = IsIndexSubIndex(parameterset.First());

                        if (isIndex)
                        {
                            csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", Resource.Index, this.fileSeparator);
                            csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", Resource.SubIndex, this.fileSeparator);
                        }
                        else
                        {
                            csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", Resource.Code, this.fileSeparator);
                            csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", Resource.SubCode, this.fileSeparator);
                        }

                        // Every header cell, the last included, is followed by the separator, so
                        // the line ends with a trailing separator; data rows do the same, so the
                        // columns line up.
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", Resource.Value, this.fileSeparator);
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", Resource.ParameterType, this.fileSeparator);
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", Resource.Text, this.fileSeparator);
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", Resource.Unit, this.fileSeparator);
                        csvFormatString.AppendLine();

                        // Both maps are keyed by Parameter.Id and ordered by the default string
                        // comparer; a duplicate Id overwrites the earlier entry, so only the last
                        // one is written.
                        SortedDictionary<string, IParameterValue> safetyParameterSortedList = new SortedDictionary<string, IParameterValue>();
                        SortedDictionary<string, IParameterValue> safetyParameterCiPSortedList = new SortedDictionary<string, IParameterValue>();

                        foreach (var item in parameterset)
                        {
                            // For example, an Id of "C12" goes to the code map, while an Id not
                            // starting with C or c goes to the index map.
                            if (IsIndexSubIndex(item))
                            {
                                safetyParameterCiPSortedList[item.Parameter.Id] = item;
                            }
                            else
                            {
                                safetyParameterSortedList[item.Parameter.Id] = item;
                            }
                        }

                        // The code group is written before the index group; the last argument
                        // selects a decimal or hexadecimal first column.
                        if (safetyParameterSortedList.Any())
                        {
                            this.WriteParameterData(safetyParameterSortedList, csvFormatString, false);
                        }

                        if (safetyParameterCiPSortedList.Any())
                        {
                            this.WriteParameterData(safetyParameterCiPSortedList, csvFormatString, true);
                        }
                    }
                    else
                    {
                        csvFormatString.AppendLine();
                        csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}", Resource.NoParameterDataAvailable);
                    }
                }

                if (!string.IsNullOrEmpty(filePath))
                {
                    // The false argument overwrites any existing file. Encoding.UTF8 makes
                    // StreamWriter write a byte order mark, which agrees with the UTF-8 row above.
                    // WriteLine adds one more line break after the text.
                    using (StreamWriter parameterTxtFile = new StreamWriter(fileInfo.FullName, false, Encoding.UTF8))
                    {
                        parameterTxtFile.WriteLine(csvFormatString);
                        csvFormatString.Clear();
                    }
                }
                else
                {
                    // Clipboard path: each occurrence of the list separator in the text becomes a
                    // tab before the text is placed on the clipboard.
                    csvFormatString.Replace(this.fileSeparator, fileSeparatorCopyClipBoard);
                    Clipboard.SetData(DataFormats.StringFormat, csvFormatString);
                }
            }
            catch (Exception exception)
            {
                // Any exception, from file access or the clipboard included, is logged at trace
                // level and turned into a failed result that carries the message and the
                // exception.
                logger.Trace(exception.Message);
                operationResult = new OperationResult(false, exception.Message) { InnerException = exception };
            }
            finally
            {
                // Runs on success and on failure; without it, the calling thread would keep the
                // default culture after the export.
                Thread.CurrentThread.CurrentCulture = currentCulture;
            }

            return operationResult;
        }

        /// <summary>
        /// Gets the formatter name.
        /// </summary>
        /// <value>
        /// The formatter name.
        /// </value>
        public string Name => "CsvFormat";

        /// <summary>
        /// Setting of the current cultural data.
        /// </summary>
        private void SetCurrentCulturalSettings()
        {
            CultureInfo systemCulture = null;
            // A freshly started thread does not inherit this thread's CurrentCulture; it starts
            // with the process default. Reading the culture on a helper thread therefore gives the
            // default culture even if the caller changed its own.
            Thread thread = new Thread(delegate ()
            {
                systemCulture = Thread.CurrentThread.CurrentCulture;
            });
            thread.Start();
            // Join makes sure the helper has assigned systemCulture before it is read below.
            thread.Join();

            // The list separator is culture-dependent, for example "," for en-US and ";" for
            // de-DE; it becomes the delimiter for every cell of the export.
            this.fileSeparator = systemCulture.TextInfo.ListSeparator;

            if (systemCulture != null)
            {
                // From here on, all CurrentCulture formatting in ExportFormat follows the default
                // culture until the finally block restores the caller's.
                Thread.CurrentThread.CurrentCulture = systemCulture;
            }
        }

        /// <summary>
        /// This method is used to append text in double quotes .
        /// </summary>
        /// <param name="text">Text string.</param>
        /// <returns>String enclosed within double quotes.</returns>
        private string AppendInDoubleQuotes(string text)
        {
            StringBuilder returnstring = null;

            try
            {
                returnstring = new StringBuilder();
                // Convert.ToChar needs the separator to be exactly one character, otherwise it
                // throws FormatException. That exception is logged and rethrown; any other
                // exception, such as one for null text, is logged and yields an empty string.
                if (text.IndexOfAny(new[] { '"', Convert.ToChar(this.fileSeparator, CultureInfo.InvariantCulture) }) != -1)
                {
                    // Embedded quotes are doubled and the whole value is wrapped in quotes: a"b
                    // becomes "a""b", and with ';' as separator 5;6 becomes "5;6".
                    returnstring.AppendFormat(CultureInfo.CurrentCulture, "\"{0}\"", text.Replace("\"", "\"\""));
                }
                else
                {
                    returnstring.Append(text);
                }

                return returnstring.ToString();
            }
            catch (FormatException exception)
            {
                logger.Trace(exception.Message);
                throw;
            }
            catch (Exception exception)
            {
                logger.Trace(exception.Message);
                return string.Empty;
            }
            finally
            {
                returnstring = null;
            }
        }

        /// <summary>
        /// This method is used to check whether parameter value is index and sub index or code and sub code.
        /// </summary>
        /// <param name="parameterValue">IParameterValue object</param>
        /// <returns>bool value.</returns>
        private static bool IsIndexSubIndex(IParameterValue parameterValue)
        {
            // A null parameter or an empty Id falls through to true and is treated as
            // index/sub-index.
            if (parameterValue != null && !string.IsNullOrEmpty(parameterValue.Parameter.Id))
            {
                // An exact, case-sensitive match; "modulid" is not caught here and is treated as
                // index/sub-index.
                if (parameterValue.Parameter.Id.Equals("ModulID"))
                {
                    return false;
                }

                // The match is case-insensitive, so "C10" and "c10" are both code/sub-code.
                if (parameterValue.Parameter.Id.StartsWith("C", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// This method is used to write parameter data to the string builder.
        /// </summary>
        /// <param name="sortedList">Sorted key value pairs.</param>
        /// <param name="csvFormatString">StringBuilder object.</param>
        /// <param name="isIndex">boolean value.</param>
        private void WriteParameterData(SortedDictionary<string, IParameterValue> sortedList, StringBuilder csvFormatString, bool isIndex)
        {
            // Values come out in the sorted key order of the map.
            foreach (var parameterValues in sortedList.Values)
            {
                ushort index;
                byte subIndex;

                if (!(FormatUtility.GetIndexSubIndexOrCodeSubCode(parameterValues, out index, out subIndex)).Success)
                {
                    // A parameter whose index cannot be resolved is skipped; the remaining
                    // parameters of this group are still written.
                    continue;
                }

                // Decimal invariant text; the code group uses it directly, for example code 12 is
                // written as 12.
                string parameterIndex = index.ToString(CultureInfo.InvariantCulture);
                string parameterSubIndex = subIndex.ToString(CultureInfo.InvariantCulture);
                string parameterText = parameterValues.Parameter.DisplayName != null ? parameterValues.Parameter.DisplayName.ToString(CultureInfo.InvariantCulture) : string.Empty;
                string parameterUnit = parameterValues.Parameter.Unit != null ? parameterValues.Parameter.Unit.ToString(CultureInfo.InvariantCulture) : string.Empty;
                string paramType = GetParameterType(parameterValues.Parameter);
                parameterText = this.AppendInDoubleQuotes(parameterText);
                parameterUnit = this.AppendInDoubleQuotes(parameterUnit);
                paramType = this.AppendInDoubleQuotes(paramType);

                if (isIndex)
                {
                    // The argument is already the hex text of the index, so the cell is "0x"
                    // followed by those digits; for example 24576 gives 0x6000.
                    string paramIndex = string.Format(CultureInfo.CurrentCulture, "0x{0:X4}", index.ToString("X", CultureInfo.CurrentCulture));
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", paramIndex, this.fileSeparator);
                }
                else
                {
                    csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", parameterIndex, this.fileSeparator);
                }

                // The sub-index is written in decimal in both groups.
                csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", parameterSubIndex, this.fileSeparator);

                string paramValue = parameterValues.Value != null ? parameterValues.Value.ToString() : string.Empty;
                // The value is quoted by the same rule as the other text cells, so a value
                // containing the separator stays in one cell.
                paramValue = this.AppendInDoubleQuotes(paramValue);
                csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", paramValue, this.fileSeparator);
                // The cell order matches the header: index or code, sub-index or sub-code, value,
                // type, text, unit.
                csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", paramType, this.fileSeparator);
                csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", parameterText, this.fileSeparator);
                csvFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{1}", parameterUnit, this.fileSeparator);
                csvFormatString.AppendLine();
            }
        }

        /// <summary>
        /// This method is used to get parameter type.
        /// </summary>
        /// <param name="parameter">Parameter object.</param>
        /// <returns>string value.</returns>
        private static string GetParameterType(ISafetyParameter parameter)
        {
            // Maps the data type to a type name for the type column; Unspecified and any type not
            // listed give an empty string, so that cell is left blank.
            switch (parameter.DataType)
            {
                case ParameterDataType.Byte:
                    return "UNSIGNED_8";
                case ParameterDataType.Bool:
                    return "BOOLEAN";
                case ParameterDataType.Int16:
                    return "INTEGER_16";
                case ParameterDataType.Int32:
                    return "INTEGER_32";
                case ParameterDataType.Int64:
                    return "INTEGER_64";
                case ParameterDataType.UInt16:
                    return "UNSIGNED_16";
                case ParameterDataType.UInt32:
                    return "UNSIGNED_32";
                case ParameterDataType.UInt64:
                    return "UNSIGNED_64";
                case ParameterDataType.Unspecified:
                    return string.Empty;
            }

            return string.Empty;
        }
    }
}
