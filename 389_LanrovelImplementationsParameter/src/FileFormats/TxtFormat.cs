/*
 * Exports a parameter set as a tab-separated text file: a device line, a column header, then one
 * row per parameter value with index or code, subindex or subcode, name, value and unit.
 * WriteParameterFile calls WriteTxtFile, which builds the whole text in a StringBuilder, opens the
 * target file and returns the still open writer for the caller to close. WriteTxtFile splits the
 * values into two sorted lists and hands each one to WriteParameterData, which appends the rows.
 * Failures are shown to the user in a message box and logged through the tracing service rather
 * than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;

namespace Lanrovel.Implementations.ParameterFileManager.FileFormats
{
    public class TxtFormat : ParameterSetWriterBase
    {
        #region fields

        /// <summary>
        /// Tracing instance obtained once per object; it is used only to log caught write failures.
        /// </summary>
        private readonly ITracing tracing;

        // Column separator of the written file
        private const string fileSeparator = "\t";

        #endregion
        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public TxtFormat()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        #endregion
        #region methods

        /// <summary>
        /// Write failures appear as a message box and a trace entry rather than as an exception to
        /// the caller. The finally block closes the writer returned by WriteTxtFile, and that close
        /// is what flushes the buffered text to disk.
        /// </summary>
        public override void WriteParameterFile(ParameterSetInfo paramInfo)
        {
            StreamWriter servicefileDescr = null;
            try
            {
                servicefileDescr = WriteTxtFile(paramInfo);
            }
            catch (IOException ioex)
            {
                MessageBox.Show(Resources.DiskFullError, Resources.TxtExportError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                tracing.Exception(Resources.DiskFullError, ioex);
            }
            catch (UnauthorizedAccessException uaex)
            {
                MessageBox.Show(Resources.FilesWriteProtected, Resources.TxtExportError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                tracing.Exception(Resources.FilesWriteProtected, uaex);
            }
            finally
            {
                // WriteTxtFile returns null when the path is empty or after it caught an error, so
                // in those cases there is nothing to close.
                if (servicefileDescr != null)
                {
                    servicefileDescr.Close();
                }
            }
        }
        /// <summary>
        /// Builds the complete text before opening the file, so a failure while formatting leaves
        /// any existing file untouched. Returns the open writer on success, and null if the target
        /// path is empty or an exception was caught.
        /// </summary>
        private StreamWriter WriteTxtFile(ParameterSetInfo paramInfo)
        {
            StreamWriter writer = null;
            // The thread culture is captured here and restored in the finally block, whichever
            // path the method takes.
            CultureInfo oldCi = Thread.CurrentThread.CurrentCulture;
            try
            {
                StringBuilder txtFormatString = new StringBuilder();
                string path = paramInfo.FileInformation.FullName;

                // An empty full name skips all formatting and writing, so the writer stays null
                // and is returned as such.
                if (!string.IsNullOrEmpty(path))
                {
                    txtFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}: {1}", Resources.Device, paramInfo.DeviceDisplayName);
                    // AppendLine with Environment.NewLine adds two line breaks, leaving a blank
                    // line between the device line and the header.
                    txtFormatString.AppendLine(Environment.NewLine);

                    if (paramInfo.ParameterValues != null && paramInfo.ParameterValues.Count() > 0)
                    {
                        // check the type of parameter 
                        bool isIndexList;
                        // The header labels depend on the first value only: an IndexId there makes
                        // the whole list an index list, which also makes WriteParameterData print
                        // the index in hexadecimal for every row whose parameter is an
                        // IIndexParameter.
                        if (paramInfo.ParameterValues.First().Parameter.Id is IndexId)
                        {
                            isIndexList = true;
                        }
                        else
                        {
                            isIndexList = false;
                        }

                        if (isIndexList)
                        {
                            txtFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{2}{1}{2}", Resources.Index, Resources.Subindex, fileSeparator);
                        }
                        else
                        {
                            txtFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{2}{1}{2}", Resources.Code, Resources.Subcode, fileSeparator);
                        }
                        // With the two identifier labels this gives five tab-separated columns,
                        // matching the five fields each data row writes.
                        txtFormatString.AppendFormat(CultureInfo.CurrentCulture, "{0}{3}{1}{3}{2}", Resources.Name, Resources.Value, Resources.Unit, fileSeparator);
                        txtFormatString.AppendLine();

                        // Values are keyed by parameter id, so rows come out in ParameterId sort
                        // order, and a later value with the same id replaces an earlier one
                        // instead of adding a row. Non-index parameters are kept apart so that all
                        // of them are written before the index parameters.
                        SortedList<ParameterId, IParameterValue> generalParameterValues = new SortedList<ParameterId, IParameterValue>();
                        SortedList<ParameterId, IParameterValue> indexParameterValues = new SortedList<ParameterId, IParameterValue>();
                        foreach (IParameterValue parameterValue in paramInfo.ParameterValues)
                        {
                            if (FormatUtil.IsIndexParameter(parameterValue))
                            {
                                indexParameterValues[parameterValue.Parameter.Id] = parameterValue;
                            }
                            else
                            {
                                generalParameterValues[parameterValue.Parameter.Id] = parameterValue;
                            }
                        }

                        // Each list is written only if it has entries, and general values always
                        // come first.
                        if (generalParameterValues.Count != 0)
                        {
                            WriteParameterData(generalParameterValues, txtFormatString, isIndexList);
                        }
                        if (indexParameterValues.Count != 0)
                        {
                            WriteParameterData(indexParameterValues, txtFormatString, isIndexList);
                        }
                    }
                    else
                    {
                        // For a null or empty value list, a blank line and the no-data message
                        // take the place of the header and rows, and the file is still written.
                        txtFormatString.AppendLine();
                        txtFormatString.AppendFormat("{0}", Resources.NoParamDataAvailable);
                    }

                    // write file
                    writer = new StreamWriter(path, false);
                    // The writer was opened with append off, so an existing file at the path is
                    // replaced. It is neither flushed nor closed here; it is returned for
                    // WriteParameterFile to close.
                    writer.Write(txtFormatString.ToString());
                }
                return writer;
            }
            catch (IOException ioex)
            {
                // Each catch shows a message box and traces the exception, then control falls
                // through to the null return at the end.
                MessageBox.Show(Resources.DiskFullError, Resources.TxtExportError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                tracing.Exception(Resources.DiskFullError, ioex);
            }
            catch (UnauthorizedAccessException uaex)
            {
                MessageBox.Show(Resources.FilesWriteProtected, Resources.TxtExportError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                tracing.Exception(Resources.FilesWriteProtected, uaex);
            }
            catch (Exception ex)
            {
                // Any other exception is reported with the disk-full message text.
                MessageBox.Show(Resources.DiskFullError, Resources.TxtExportError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                tracing.Exception(Resources.DiskFullError, ex);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = oldCi;
            }
            return null;
        }
        /// <summary>
        /// Appends one tab-separated line for each non-null value, in the list's key order; null
        /// values produce no line.
        /// </summary>
        private void WriteParameterData(SortedList<ParameterId, IParameterValue> sortedValues, StringBuilder txtFormatString, bool isIndexList)
        {
            foreach (IParameterValue parameterValue in sortedValues.Values)
            {
                string valueNonNumeric;
                if (null != parameterValue)
                {
                    //Writes index/code
                    int indexCode = FormatUtil.GetIndexSubIndexOrCodeSubCode(parameterValue, ParameterInformation.Index);
                    string indexCodeStr = indexCode.ToString(CultureInfo.InvariantCulture);

                    // Index-style rows print the index in hexadecimal, taken directly from the
                    // IIndexParameter rather than from the number computed above; code rows print
                    // that computed number in decimal.
                    if ((isIndexList) || (FormatUtil.IsIndexParameter(parameterValue)))
                    {
                        IIndexParameter iParam = parameterValue.Parameter as IIndexParameter;
                        if (null != iParam)
                        {
                            // Formats as 0x followed by at least four uppercase hex digits, so
                            // index 24640 becomes 0x6040 and index 16 becomes 0x0010.
                            string formattedNumber = string.Format(Lanrovel.Engineering.CultureSettings.RegionalSettings, "0x{0:X4}", iParam.Index);
                            txtFormatString.AppendFormat("{0}{1}", formattedNumber, fileSeparator);
                        }
                    }
                    else
                    {
                        txtFormatString.AppendFormat("{0}{1}", indexCodeStr, fileSeparator);
                    }

                    //Writes subindex/subcode
                    int subIndexCode = FormatUtil.GetIndexSubIndexOrCodeSubCode(parameterValue, ParameterInformation.Subindex);
                    // The subindex or subcode is always written in decimal with invariant culture,
                    // for example 1 rather than 0x01.
                    string subIndexSubCodeStr = subIndexCode.ToString(CultureInfo.InvariantCulture);
                    txtFormatString.AppendFormat("{0}{1}", subIndexSubCodeStr, fileSeparator);

                    //Writes name
                    string name = parameterValue.Parameter.DisplayName != null ? parameterValue.Parameter.DisplayName.ToString(CultureInfo.InvariantCulture) : string.Empty;
                    // A missing display name gives an empty field, so the column count stays the
                    // same.
                    txtFormatString.AppendFormat("{0}{1}", name, fileSeparator);

                    //Writes value
                    IAllowedValueList allowedValueList = parameterValue.Parameter.Option as IAllowedValueList;
                    string value = null;
                    valueNonNumeric = null;

                    // When the parameter has a non-empty allowed-value list, the field shows the
                    // raw value followed by the matching entry's description. Without a match, or
                    // without such a list, it falls back to ValueText.
                    if (allowedValueList != null && allowedValueList.AllowedValues.Count > 0)
                    {
                        value = parameterValue.Value != null ? parameterValue.Value.ToString() : string.Empty;
                        valueNonNumeric = parameterValue.Value != null ? parameterValue.ValueText : string.Empty;

                        // Matches the entry whose key text equals the value's ValueText. With a
                        // null value that text is empty, so only an entry with empty key text can
                        // match.
                        var parValue = allowedValueList.AllowedValues.Where(x => x.Key.ValueText == valueNonNumeric)
                                                                     .Select(x => x.Value).FirstOrDefault();

                        // For example, raw value 3 whose ValueText matches an entry described as '
                        // Velocity ' gives '3: Velocity'; the description is trimmed, the raw
                        // value is not.
                        if (parValue != null)
                        {
                            value += ": ";
                            value += parValue.Trim();
                        }
                        else
                        {
                            value = parameterValue.ValueText ?? string.Empty;
                        }
                    }

                    else
                    {
                        value = parameterValue.ValueText ?? string.Empty;
                    }

                    txtFormatString.AppendFormat("{0}{1}", value, fileSeparator);

                    //Writes unit
                    string unit = parameterValue.Parameter.Unit != null ? parameterValue.Parameter.Unit.ToString(CultureInfo.InvariantCulture) : string.Empty;
                    // The unit is the last column, so no separator follows it before the line
                    // break.
                    txtFormatString.AppendFormat("{0}", unit);

                    txtFormatString.AppendLine();
                }
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the description of the format.
        /// </summary>
        public override string FormatDescription
        {
            get
            {
                return Resources.ParameterSetFormatDescriptionTXT;
            }
        }

        /// <summary>
        /// Gets the file extension.
        /// </summary>
        public override string FileExtension
        {
            get
            {
                return ".txt";
            }
        }

        /// <summary>
        /// Gets the format of the file.
        /// </summary>
        public override ParameterSetFileFormat FileFormat
        {
            get { return ParameterSetFileFormat.Txt; }
        }

        #endregion
    }
}
