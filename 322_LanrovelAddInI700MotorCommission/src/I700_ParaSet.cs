namespace Lanrovel.AddIn.I700MotorCommissioning
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    using Lanrovel.AddIn.I700MotorCommissioning.Properties;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Class that bundles all functions which can be used in the wizards of the Lanrovel I700 Motor Commissioning AddIn.
    /// </summary>
    internal class WizardFunctionLibrary
    {
        #region private class definition

        /// <summary>
        /// Prevents that an instance of this class is created outside this class.
        /// </summary>
        private WizardFunctionLibrary()
        {
        }

        #endregion
        #region internal class methods


        /// <summary>
        /// Writes the given parameter values to the device.
        /// </summary>
        /// <param name="device">The device at which the parameters shall be written.</param>
        /// <param name="backgroundWorker">The background worker whereby the method is encapsulated.</param>
        /// <param name="report">The report object.</param>
        /// <param name="parameterManager">The parameter manager of the device.</param>
        /// <param name="parameterValueList">The list with parameter values that shall be written.</param>
        /// <returns>A result holding the processed parameter values; it carries an error if at least one value could not be written.</returns>
        internal static IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> WriteParameterValues(
            IDevice device,
            BackgroundWorker backgroundWorker,
            WizardReport report,
            IParameterManager parameterManager,
            ICollection<KeyValuePair<ParameterId, IResult<object, IParameterValue>>> parameterValueList)
        {
            //// report parameter writing into measurement report
            report.ReportLine(Resources.WritingParameterValues);
            // Progress is reported before the input checks, so a null or empty list still leaves
            // the heading line in the report.
            backgroundWorker.ReportProgress(0, report);

            //// reserve some memory for the to be written parameters
            Dictionary<ParameterId, IResult<object, IParameterValue>> failedWriteAccesses = new Dictionary<ParameterId, IResult<object, IParameterValue>>();

            // Both early returns give an empty dictionary together with an error text, never null.
            if (parameterValueList == null)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(failedWriteAccesses, "Parameter value list is null.");
            }

            if (parameterValueList.Count == 0)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(failedWriteAccesses, "Parameter value list is empty.");
            }

            //// set overall measurement result variable
            bool automaticErrors = false;

            // write all parameter values
            int workerProgress = Convert.ToInt32(Math.Truncate(100 / (double)parameterValueList.Count));
            // The step is truncated per entry, so the bar ends below 100: with 3 entries each adds
            // 33 and the last report is 99, and with more than 100 entries the step is 0 and the
            // bar never moves.
            int currentProgress = 0;
            backgroundWorker.ReportProgress(currentProgress, report);
            foreach (KeyValuePair<ParameterId, IResult<object, IParameterValue>> parameterValue in parameterValueList)
            {
                // update progress
                currentProgress += workerProgress;

                //// skip "null" parameters -> e.g. in single- and dual-encoder systems
                if (parameterValue.Value == null || parameterValue.Value.ContextObject == null)
                {
                    // A missing value or context object is skipped without an error; it is neither
                    // added to the result nor reported, and no progress is sent for it.
                    continue;
                }

                // remove parameter value from returned dictionary by default -> if parameter value could not successfully be written it will be added later again
                failedWriteAccesses.Remove(parameterValue.Key);

                // remark: do not use parameterValueList.ResultObject.Parameter only -> in some occasions this is null
                // -> therefore get the parameter alternatively from the parameter manager
                IIndexParameter parameter = null;
                if (parameterValue.Value.ResultObject != null)
                {
                    parameter = parameterValue.Value.ResultObject.Parameter as IIndexParameter;
                }

                if (parameter == null)
                {
                    parameter = parameterManager.GetParameter(device, parameterValue.Key) as IIndexParameter;
                }

                //// set parameter value at device
                if (parameterValue.Value.HasError ||
                    parameterValue.Value.ResultObject == null ||
                    !parameterValue.Value.ResultObject.IsValid)
                {
                    if (parameterValue.Value.ErrorObject != null)
                    {
                        Lanrovel.Engineering.Motor.Contracts.Services.ParameterValueCreationError parameterValueCreationError = parameterValue.Value.ErrorObject as Lanrovel.Engineering.Motor.Contracts.Services.ParameterValueCreationError;
                        if (parameterValueCreationError != null && parameterValueCreationError.Reason == Engineering.Motor.Contracts.Services.ParameterValueCreationFailedReason.ParameterNotFound)
                        {
                            // A value that could not be created because of a missing property is
                            // skipped silently: it does not set the error flag, and since it was
                            // removed above it is absent from the result.
                            continue;
                        }
                    }

                    // Every other invalid or failed value flags the overall result and is returned
                    // unchanged so the caller can see its error.
                    automaticErrors = true;

                    //// save error that occurred during set
                    failedWriteAccesses.Add(parameterValue.Key, parameterValue.Value);

                    //// report parameter exception into measurement report
                    report.ReportFailedParameterSetting(parameterValue.Key, parameter, parameterValue.Value);

                    backgroundWorker.ReportProgress(currentProgress, report);
                    continue;
                }

                ILinearValue parameterValueRange = parameterValue.Value.ResultObject.Parameter != null ? parameterValue.Value.ResultObject.Parameter.Option as ILinearValue : null;
                IParameterValue origParameterValue = parameterValue.Value.ContextObject as IParameterValue;

                // The access line is written before the device write so that a following write
                // error appears directly beneath the parameter it belongs to.
                report.ReportParameterAccess(string.Empty, parameter, parameterValue.Value.ResultObject);

                IParameterResult parameterResult = parameterManager.Write(parameterValue.Value.ResultObject);

                // A failed write still keeps the processed value, now wrapped with an error, so
                // the caller can tell which value was attempted.
                if (parameterResult.HasError)
                {
                    //// save error that occurred during set
                    automaticErrors = true;

                    //// save logical parameter value with failed value
                    failedWriteAccesses.Add(parameterValue.Key, new Result<object, IParameterValue>(parameterValue.Value.ContextObject, parameterValue.Value.ResultObject, "Writing value to device failed"));

                    //// report that error occurred during parameter write access
                    report.ReportError(Resources.ErrorWhileWritingParameter, parameterResult.Error);
                }
                else
                {
                    //// save logical parameter value with successful value
                    failedWriteAccesses.Add(parameterValue.Key, parameterValue.Value);
                }

                //// report if value was corrected due to range clamp
                if (origParameterValue != null && parameterValueRange != null)
                {
                    // The unit is added only when present, and it is RTF-escaped because units may
                    // contain non-ASCII symbols.
                    if (string.IsNullOrEmpty(origParameterValue.Parameter.Unit))
                    {
                        report.ReportLine(string.Format("\t\t" + Resources.ParameterCorrectionNote1, origParameterValue.ValueText, parameterValueRange.LowLimit.ValueText, parameterValueRange.HighLimit.ValueText));
                        report.ReportLine(string.Format("\t\t" + Resources.ParameterCorrectionNote2, parameterValue.Value.ResultObject.ValueText));
                    }
                    else
                    {
                        report.ReportLine(string.Format("\t\t" + Resources.ParameterCorrectionWithUnitNote1, origParameterValue.ValueText, GetEscapedUnicode(origParameterValue.Parameter.Unit), parameterValueRange.LowLimit.ValueText, parameterValueRange.HighLimit.ValueText, GetEscapedUnicode(origParameterValue.Parameter.Unit)));
                        report.ReportLine(string.Format("\t\t" + Resources.ParameterCorrectionWithUnitNote2, parameterValue.Value.ResultObject.ValueText, GetEscapedUnicode(origParameterValue.Parameter.Unit)));
                    }
                }

                backgroundWorker.ReportProgress(currentProgress, report);
            }

            // The dictionary holds successfully written values as well as failed ones; only the
            // attached error text tells whether anything failed.
            if (automaticErrors)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(failedWriteAccesses, "At least one parameter value could not be set successfully.");
            }

            return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(failedWriteAccesses, null);
        }

        /// <summary>
        /// Escapes all characters in given string as RTF unicode sequences.
        /// </summary>
        /// <param name="input">The input string that should be escaped.</param>
        /// <returns>The escaped string.</returns>
        internal static string GetEscapedUnicode(string input)
        {
            if (input == null)
            {
                return null;
            }

            if (input.Length == 0)
            {
                return input;
            }

            string ret = string.Empty;

            // Two bytes hold exactly one UTF-16 code unit, which is all that one char encodes to
            // with Encoding.Unicode.
            byte[] utf32Bytes = new byte[2];

            for (int i = 0; i < input.Length; i++)
            {
                try
                {
                    Encoding.Unicode.GetBytes(input, i, 1, utf32Bytes, 0);
                    short symbol = BitConverter.ToInt16(utf32Bytes, 0);
                    ret = ret + "\\u" + symbol.ToString(CultureInfo.InvariantCulture) + "?";
                }
                catch
                {
                    // If encoding a single char throws, that char is appended unescaped and the
                    // rest of the string is still processed.
                    ret = ret + input[i].ToString();
                }
            }

            return ret;
        }
        #endregion
    }

    /// <summary>
    /// Class that manages the automatic measurement report.
    /// </summary>
    internal class WizardReport
    {
        #region internal classes

        /// <summary>
        /// Format flags for text lines.
        /// </summary>
        [Flags]
        internal enum ReportLineFormat : short
        {
            /// <summary>
            /// Line shall be printed in bold characters.
            /// </summary>
            Bold = 1,

            /// <summary>
            /// Line shall be printed in italic characters.
            /// </summary>
            Italic = 2,

            /// <summary>
            /// Line shall be printed underlined.
            /// </summary>
            Underlined = 4,
        }

        #endregion

        #region internal variables

        /// <summary>
        /// Recent setp result
        /// </summary>
        internal WizardReportResult RecentStepResult;

        /// <summary>
        /// Holds the current culture.
        /// </summary>
        internal CultureInfo CurrentCulture;

        #endregion

        #region private variables

        /// <summary>
        /// Report text provided by complete commissioning execution.
        /// </summary>
        private readonly StringBuilder rtfStringBuilder;

        /// <summary>
        /// Is first step. The first reported step keeps the initial step index.
        /// </summary>
        private bool isFirstStep = true;

        #endregion

        #region public class

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardReport"/> class.
        /// </summary>
        /// <param name="currentCulture">Holds the current culture.</param>
        /// <param name="tabPos1">The position of the first tabulator.</param>
        /// <param name="tabPos2">The position of the second tabulator.</param>
        /// <param name="tabPos3">The position of the third tabulator.</param>
        /// <param name="tabPos4">The position of the fourth tabulator.</param>
        internal WizardReport(CultureInfo currentCulture, uint tabPos1, uint tabPos2, uint tabPos3, uint tabPos4)
        {
            this.CurrentCulture = currentCulture;

            this.rtfStringBuilder = new StringBuilder();

            // The RTF group opened here is not closed by this class, so RtfStringBuilderText ends
            // without a closing brace.
            this.rtfStringBuilder.AppendLine(@"{\rtf1{\fonttbl{\f0\fswiss\fcharset0 Microsoft Sans Serif;}}");
            // Tab stops are written as given, in twips; \fs17 is in half points (8.5 pt), and
            // \sl220 is the line spacing in twips.
            this.rtfStringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, @"\tx{0}\tx{1}\tx{2}\tx{3}\f0\fs17\sl220", tabPos1, tabPos2, tabPos3, tabPos4));

            this.RecentStepResult = WizardReportResult.Undefined;
            this.RecentStepErrorsCount = 0;
            this.OverallErrorsCount = 0;
        }

        /// <summary>
        /// Gets the index of the active step.
        /// </summary>
        /// <remarks>
        /// Indexing starts at 0.
        /// </remarks>
        internal int ActiveStepIndex { get; private set; }

        /// <summary>
        /// Gets the step text of the active step.
        /// </summary>
        internal string ActiveStepText { get; private set; }

        /// <summary>
        /// Gets value indicating whether indication was terminated by user.
        /// </summary>
        internal bool AbortedByUserRequest { get; private set; }

        /// <summary>
        /// Gets value indicating whether indication was terminated after errors.
        /// </summary>
        internal bool AbortedAfterErrors { get; private set; }

        /// <summary>
        /// Gets number of recent step failures.
        /// </summary>
        internal int RecentStepErrorsCount { get; private set; }

        /// <summary>
        /// Gets number of overall failures.
        /// </summary>
        internal int OverallErrorsCount { get; private set; }
        #endregion

        #region public methods

        /// <summary>
        /// Reports new steps.
        /// </summary>
        /// <param name="stepIndex">The index of the new step.</param>
        /// <param name="stepText">The step text of the new step.</param>
        private void ReportNewStep(int stepIndex, string stepText)
        {
            this.ActiveStepIndex = stepIndex;
            this.ActiveStepText = stepText;
            this.RecentStepResult = WizardReportResult.Undefined;
            this.RecentStepErrorsCount = 0;

            // The step text is inserted as raw RTF, so braces or backslashes in it act as markup.
            this.ReportRtfLine(@"\ul {0}\ul0\par\par", this.ActiveStepText);
        }

        /// <summary>
        /// Reports new steps.
        /// </summary>
        /// <param name="stepText">The step text of the new step.</param>
        internal void ReportNewStep(string stepText)
        {
            // remark: The first reported step keeps the initial step index,
            // every following step increments the step index.
            if (this.isFirstStep)
            {
                // The first step keeps whatever ActiveStepIndex holds, which is 0 unless already
                // changed, and every later call adds one.
                this.ReportNewStep(this.ActiveStepIndex, stepText);
            }
            else
            {
                this.ReportNewStep(this.ActiveStepIndex + 1, stepText);
            }

            this.isFirstStep = false;
        }

        /// <summary>
        /// Finishes the active step and assigns the result.
        /// </summary>
        /// <param name="result">The result of the active step.</param>
        internal void FinishStep(WizardReportResult result)
        {
            // An empty line ends the step with a blank paragraph before the result is stored.
            this.ReportLine(string.Empty);
            this.RecentStepResult = result;
        }

        /// <summary>
        /// Reports a text line.
        /// </summary>
        /// <param name="line">The text line that shall be reported.</param>
        internal void ReportLine(string line)
        {
            if (string.IsNullOrEmpty(line))
            {
                this.rtfStringBuilder.AppendLine(string.Format(Lanrovel.Engineering.CultureSettings.RegionalSettings, @"\par"));
                return;
            }

            // The line is not escaped, because callers pass ready RTF such as tab and bold control
            // words.
            this.rtfStringBuilder.AppendLine(string.Format(Lanrovel.Engineering.CultureSettings.RegionalSettings, @"{0}\par ", line));
        }

        /// <summary>
        /// Reports a text line with custom format.
        /// </summary>
        /// <param name="line">The text line that shall be reported.</param>
        /// <param name="lineFormat">The desired line format.</param>
        internal void ReportLine(string line, ReportLineFormat lineFormat)
        {
            //// assemble text line
            string reportLine = string.IsNullOrEmpty(line) ? @"\par" : line + @"\par";

            //// format line
            if ((lineFormat & ReportLineFormat.Bold) != 0)
            {
                // Bold is wrapped first, so with several flags the underline ends up outermost and
                // the bold innermost.
                reportLine = @"\b " + reportLine + @"\b0";
            }

            if ((lineFormat & ReportLineFormat.Italic) != 0)
            {
                reportLine = @"\i " + reportLine + @"\i0";
            }

            if ((lineFormat & ReportLineFormat.Underlined) != 0)
            {
                reportLine = @"\ul " + reportLine + @"\ul0";
            }

            //// add to string builder
            this.rtfStringBuilder.AppendLine(reportLine);
        }

        /// <summary>
        /// Reports errors.
        /// </summary>
        /// <param name="args">The errors that shall be reported.</param>
        internal void ReportError(params object[] args)
        {
            // Each call counts as one error however many messages are passed.
            this.RecentStepErrorsCount += 1;
            this.OverallErrorsCount += 1;

            foreach (object errorMessage in args)
            {
                this.ReportRtfLine(@"\b {0}\b0\par", errorMessage);
            }
        }

        /// <summary>
        /// Reports an error and aborts measurement.
        /// </summary>
        /// <param name="args">The errors that shall be reported.</param>
        internal void ReportErrorAndAbort(params object[] args)
        {
            this.RecentStepErrorsCount += 1;
            this.OverallErrorsCount += 1;

            // All arguments except the last become bold error lines; the last one is used as the
            // abort text.
            for (int i = 0; i < args.Length - 1; i++)
            {
                this.ReportRtfLine(@"\b {0}\b0\par", args[i]);
            }

            // With no arguments nothing is printed before the abort, and Abort writes an empty
            // bold line.
            this.Abort(args.Length == 0 ? null : args[args.Length - 1].ToString());
        }

        /// <summary>
        /// Reports step abort due to specified error.
        /// </summary>
        /// <param name="text">The reported abort text.</param>
        internal void Abort(string text)
        {
            //// set default error text if no error is applied
            if (text == null)
            {
                text = string.Empty;
            }

            this.ReportRtfLine(@"\b {0}\b0\par\par", text);
            // An abort overrides any earlier result of the step, and AbortedAfterErrors stays true
            // for the rest of the report.
            this.RecentStepResult = WizardReportResult.AbortedAfterErrors;
            this.AbortedAfterErrors = true;
        }

        /// <summary>
        /// Shows the measurement process summary text.
        /// </summary>
        /// <param name="text">The summary text.</param>
        internal void FinishReport(string text)
        {
            this.ReportRtfLine(@"{0}: {1}\par", Resources.Summary, text);
        }

        /// <summary>
        /// Reports a parameter access to device.
        /// </summary>
        /// <param name="startText">The text objects.</param>
        /// <param name="parameter">The applied parameter.</param>
        /// <param name="parameterValue">The applied parameter value. Might be null or a parameter value without value.</param>
        internal void ReportParameterAccess(string startText, IParameter parameter, IParameterValue parameterValue)
        {
            //// set default start text object if no start text object is applied
            if (startText == null)
            {
                startText = string.Empty;
            }

            string parameterIdString = null;
            IIndexParameter indexParameter = parameter as IIndexParameter;
            if (indexParameter != null)
            {
                parameterIdString = indexParameter.IndexText;
            }

            if (parameterIdString == null)
            {
                ICodeParameter codeParameter = parameter as ICodeParameter;
                if (codeParameter != null)
                {
                    parameterIdString = codeParameter.CodeText;
                }
            }

            if (parameterIdString == null)
            {
                // The numeric Id is the last fallback when the parameter has neither an index text
                // nor a code text.
                parameterIdString = parameter.Id.ToString();
            }

            //// report parameter access
            if (parameterValue == null)
            {
                // Without a value, only the id and display name are written, with no value or unit
                // columns.
                this.ReportRtfLine(@"{0}\tab {1}\tab {2}\par", startText, parameterIdString, parameter.DisplayName);
                return;
            }

            if (string.IsNullOrEmpty(parameter.Unit))
            {
                this.ReportRtfLine(@"{0}\tab {1}\tab {2}\tab {3}\par", startText, parameterIdString, parameter.DisplayName, parameterValue.ValueText);
                return;
            }

            this.ReportRtfLine(@"{0}\tab {1}\tab {2}\tab {3}\tab {4}\par", startText, parameterIdString, parameter.DisplayName, parameterValue.ValueText, WizardFunctionLibrary.GetEscapedUnicode(parameter.Unit));
        }

        /// <summary>
        /// Reports a parameter value which could not be set.
        /// </summary>
        /// <param name="parameterId">The parameter id of the not set value.</param>
        /// <param name="parameter">The applied parameter.</param>
        /// <param name="parameterValue">The not set parameter value.</param>
        internal void ReportFailedParameterSetting(ParameterId parameterId, IParameter parameter, Engineering.IResult<object, IParameterValue> parameterValue)
        {
            //// assemble parameter id string
            string parameterIdString = string.Empty;
            if (null != parameterId)
            {
                parameterIdString = parameterId.IdString;
            }

            //// assemble parameter name
            string parameterName = string.Empty;
            if (parameter != null)
            {
                parameterName = parameter.DisplayName;
            }

            //// parameter value
            string resultText = string.Empty;
            // The context text is only a fallback, and it is replaced below whenever the result
            // object holds an actual value.
            string testAsText = parameterValue.ContextObject as string;
            if (testAsText != null)
            {
                resultText = testAsText;
            }

            if (parameterValue.ResultObject != null && parameterValue.ResultObject.Value != null)
            {
                resultText = parameterValue.ResultObject.ValueText;
            }

            //// parameter unit
            string parameterUnit = string.Empty;
            if (parameter != null && !string.IsNullOrEmpty(parameter.Unit))
            {
                parameterUnit = WizardFunctionLibrary.GetEscapedUnicode(parameter.Unit);
            }

            //// report line
            this.ReportLine(string.Format(this.CurrentCulture, @"\tab\b {0}\tab {1}\tab {2}\tab {3}\b0", parameterIdString, parameterName, resultText, parameterUnit));

            //// report error raised by the parameter manager
            this.ReportError(string.Format(this.CurrentCulture, @"\tab\tab {0}\tab {1}", Resources.InvalidParameterValue, ((IResult)parameterValue).ErrorObject));
        }

        #endregion

        #region private methods
        /// <summary>
        /// Reports a formatted line to the report.
        /// </summary>
        /// <param name="format">The format representation.</param>
        /// <param name="args">The objects to format.</param>
        private void ReportRtfLine(string format, params object[] args)
        {
            // Even without arguments, the format still passes through string.Format, so any
            // literal braces must be doubled.
            if (args == null || args.Length == 0)
            {
                this.rtfStringBuilder.AppendLine(string.Format(Lanrovel.Engineering.CultureSettings.RegionalSettings, format));
                return;
            }

            this.rtfStringBuilder.AppendLine(string.Format(Lanrovel.Engineering.CultureSettings.RegionalSettings, format, args));
        }

        /// <summary>
        /// Reports step abort due to user request.
        /// </summary>
        /// <param name="args">The reported abort text.</param>
        internal void ReportUserAbortRequest(params object[] args)
        {
            // The array is passed as the whole argument list, so only its first element fills {0}
            // and further elements are ignored.
            this.ReportRtfLine(@"\b {0}\b0\par", args);
            this.ReportLine(string.Empty);

            this.RecentStepResult = WizardReportResult.AbortedByUserRequest;
            // A user abort sets its own flag and leaves AbortedAfterErrors untouched.
            this.AbortedByUserRequest = true;
        }
        #endregion

        #region properties
        /// <summary>
        /// Gets the rtf string builder text.
        /// </summary>
        internal string RtfStringBuilderText
        {
            get { return this.rtfStringBuilder.ToString(); }
        }
        #endregion
    }
}
