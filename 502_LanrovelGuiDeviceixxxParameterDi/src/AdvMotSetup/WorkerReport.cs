using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

using Lanrovel.Engineering;
using DorsaVo;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup
{
    internal enum UseCase
    {
        AssignMotor,
        EstimateMotorParameters,
        InitializeControllerSettings,
        InitializeSpeedControllerOnly,
        InitializeMonitoringSettings,
        NonEnergized
    }

    internal enum UseCaseResult
    {
        Undefined,
        NotSet = Undefined,
        Success,
        WithErrors,
        Aborted
    }

    internal class WorkerReport
    {
        /// <summary>
        ///     The current main step which will be headline f rthe next rtf-Line
        /// </summary>
        private string currentMainStep;

        /// <summary>
        ///     The current sub step
        /// </summary>
        private string currentSubStep;

        private readonly StringBuilder rtfStringBuilder;

        internal string CurrentStepInformation
        {
            // A step that was never set contributes an empty string here, for example "Assign : "
            // when no sub step has been set yet.
            get { return CurrentMainStep + " : " + CurrentSubStep; }
        }

        /// <summary>
        ///     The current main step; setting it reports a new headline
        /// </summary>
        internal string CurrentMainStep
        {
            get { return currentMainStep; }
            set
            {
                //setting 1. line or next line
                if (string.IsNullOrEmpty(currentMainStep))
                {
                    // The first headline gets no leading paragraph breaks, so the log does not
                    // start with blank lines. Every later headline is separated from the previous
                    // block by an empty line.
                    ReportRtfLine(@"\ul {0}\ul0\par", value);
                }
                else
                {
                    ReportRtfLine(@"\par\par\ul {0}\ul0\par", value);
                }

                //keep value
                currentMainStep = value;
            }
        }

        /// <summary>
        ///     Only displaying current sub step, but also setting a new sub step
        /// </summary>
        internal string CurrentSubStep
        {
            get { return currentSubStep; }
            // The value is stored first and then reported on a new paragraph. Setting the same
            // value twice writes it twice.
            set
            {
                currentSubStep = value;
                ReportRtfLine(@"\par {0}", value);
            }
        }

        /// <summary>
        ///     String of the current rtf string builder
        /// </summary>
        internal string RtfStringBuilderText
        {
            get { return rtfStringBuilder.ToString(); }
        }

        internal UseCaseResult UseCaseResult;
        internal IMotorDescription MotorDescription;
        internal FileVersionInfo CalculationDllFileVersionInfo;
        internal Assembly MotorStrategyAssembly;
        internal LXDDevice LxdDevice;
        internal string DeviceDisplayName;

        /// <summary>
        ///     Did the use case change any parameter values in the device?
        /// </summary>
        internal bool ParameterValuesCorrected
        {
            get;
            set;
        }

        /// <summary>
        /// The RTF header opens a group with "{\rtf1" that this class never closes. Whoever
        /// finishes the report must append the closing brace before RtfStringBuilderText becomes
        /// valid RTF.
        /// </summary>
        internal WorkerReport(IMotorCommissioning motorCommissioning, IMotorDescription motorDescription, LXDDevice lxdDevice, string deviceDisplayName)
        {
            rtfStringBuilder = new StringBuilder();

            //report start
            ReportRtfLine(@"{\rtf1{\fonttbl{\f0\fswiss\fcharset0 Microsoft Sans Serif;}}");
            // Tab stops at 300, 1400, 6700 and 7700 twips give the four columns that
            // ReportParameterWithValue fills with its tab-separated fields. \fs17 is in
            // half-points, so the text is 8.5 pt.
            ReportRtfLine(@"\tx300\tx1400\tx6700\tx7700\f0\fs17\sl220");

            //report all basic information
            UseCaseResult = UseCaseResult.Undefined;
            MotorDescription = motorDescription;
            CalculationDllFileVersionInfo = GetCalculationDllInfo();
            // Records the assembly of the concrete commissioning strategy, not the contract
            // assembly, so the log names the implementation that actually ran.
            MotorStrategyAssembly = motorCommissioning.GetType().Assembly;
            LxdDevice = lxdDevice;
            DeviceDisplayName = deviceDisplayName;
        }

        /// <summary>
        /// Arguments go through string.Format, so a literal brace in the format string must be
        /// doubled. Brace-heavy RTF control text without arguments should use the single-argument
        /// overload instead.
        /// </summary>
        internal void ReportRtfLine(string format, params object[] args)
        {
            // An explicit null array is formatted without arguments. In that case any {n}
            // placeholder in the format throws a FormatException.
            if (args == null)
            {
                rtfStringBuilder.AppendLine(string.Format(CultureSettings.RegionalSettings, format));
            }
            else
            {
                rtfStringBuilder.AppendLine(string.Format(CultureSettings.RegionalSettings, format, args));
            }
        }

        internal void ReportParameterWithValue(IParameter parameter, IParameterValue parameterValue)
        {
            //report parameter without unit
            if (string.IsNullOrEmpty(parameter.Unit))
            {
                // Without a unit the line has three fields, and the fourth tab column stays empty.
                ReportRtfLine(@"\par\tab {0}\tab {1}\tab {2}", parameter.Id, parameter.DisplayName, parameterValue.ValueText);
            }
            else
            {
                //report unit to rtf
                ReportRtfLine(@"\par\tab {0}\tab {1}\tab {2}\tab {3}", parameter.Id, parameter.DisplayName, parameterValue.ValueText, WizardFunctionLibrary.GetEscapedUnicode(parameter.Unit));
            }
        }

        /// <summary>
        ///     Reports an abort message and sets the use case result to aborted.
        /// </summary>
        /// <param name="abortMessage">The message to report.</param>
        internal void Abort(string abortMessage)
        {
            //report
            ReportRtfLine(@"\par\par\b {0}\b0", abortMessage);

            //set the return value
            UseCaseResult = UseCaseResult.Aborted;
        }

        /// <summary>
        /// The text is appended verbatim, with no formatting. This is what lets RTF group braces
        /// such as the document header pass through.
        /// </summary>
        internal void ReportRtfLine(string simpleString)
        {
            rtfStringBuilder.AppendLine(simpleString);
        }

        /// <summary>
        ///     The text formats of <see cref="ReportLine(string, ReportLineFormat)"/>.
        /// </summary>
        internal enum ReportLineFormat
        {
            Normal,
            Fat
        }

        /// <summary>
        ///     The culture report texts are formatted in.
        /// </summary>
        internal CultureInfo CurrentCulture => CultureSettings.RegionalSettings;

        /// <summary>
        ///     Starts a new paragraph with the text, which may hold RTF control words.
        /// </summary>
        internal void ReportLine(string text)
        {
            ReportLine(text, ReportLineFormat.Normal);
        }

        internal void ReportLine(string text, ReportLineFormat format)
        {
            ReportRtfLine(format == ReportLineFormat.Fat ? @"\par\b " + text + @"\b0" : @"\par " + text);
        }

        /// <summary>
        ///     Reports a parameter that was read or written: its id and name, and its value when there is one.
        /// </summary>
        internal void ReportParameterAccess(string prefix, IParameter parameter)
        {
            ReportRtfLine(@"\par\tab {0}{1}\tab {2}", prefix, parameter.Id, parameter.DisplayName);
        }

        internal void ReportParameterAccess(string prefix, IParameter parameter, IParameterValue parameterValue)
        {
            ReportRtfLine(@"\par\tab {0}{1}\tab {2}\tab {3}", prefix, parameter.Id, parameter.DisplayName, parameterValue.ValueText);
        }

        /// <summary>
        ///     Reports an error line, with the error's text when one is given.
        /// </summary>
        internal void ReportError(string message)
        {
            ReportRtfLine(@"\par\tab\b {0}\b0", message);
        }

        internal void ReportError(string message, object error)
        {
            ReportRtfLine(@"\par\tab\b {0}\b0 {1}", message, error);
        }

        /// <summary>
        ///     Get file version info of calculation dll.
        /// </summary>
        /// <returns>
        ///     File version info of calculation dll or null.
        /// </returns>
        private static FileVersionInfo GetCalculationDllInfo()
        {
            // Get install directory of Engineering.
            string assemblyDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

            // Path.GetDirectoryName returns null for a root path. In that case, or when the DLL is
            // absent, the version info stays null.
            if (assemblyDirectory == null)
            {
                return null;
            }

            // Get file path of calculation dll.
            string fileName = Path.Combine(assemblyDirectory, "Device.i500.Calculations.dll");

            if (!File.Exists(fileName))
            {
                return null;
            }

            // Get version info of calculation dll.
            return FileVersionInfo.GetVersionInfo(fileName);
        }
    }
}
