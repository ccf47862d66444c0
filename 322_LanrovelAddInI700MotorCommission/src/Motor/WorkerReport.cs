using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using Lanrovel.Engineering;
using DorsaVo;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Strategies;

namespace Lanrovel.AddIn.I700MotorCommissioning.Motor
{
    /// <summary>
    /// Class for the generation of the motor commissioning report
    /// </summary>
    internal class WorkerReport
    {
        #region Fields
        /// <summary>
        /// Private members
        /// </summary>
        private string currentMainStep;
        private string currentSubStep;
        private readonly StringBuilder rtfStringBuilder;
        #endregion

        #region Properties
        /// <summary>
        /// Internal members
        /// </summary>
        internal UseCaseResult UseCaseResult;
        internal IMotorDescription MotorDescription;
        internal FileVersionInfo CalculationDllFileVersionInfo;
        internal Assembly MotorStrategyAssembly;
        internal LXDDevice LxdDevice;
        internal string DeviceDisplayName;
        #endregion

        #region Methods
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="motorCommissioning"></param>
        internal WorkerReport(IMotorCommissioning motorCommissioning, IMotorDescription motorDescription, LXDDevice lxdDevice, string deviceDisplayName)
        {
            rtfStringBuilder = new StringBuilder();
            // The header opens an RTF group that nothing here closes; whoever consumes
            // RtfStringBuilderText must append the closing brace.
            ReportRtfLine(@"{\rtf1{\fonttbl{\f0\fswiss\fcharset0 Microsoft Sans Serif;}}");
            // Tab stops are in twips and line up the four columns written by
            // ReportParameterWithValue; \fs17 is half-points, so 8.5 pt text.
            ReportRtfLine(@"\tx300\tx1400\tx6700\tx7700\f0\fs17\sl220");
            UseCaseResult = UseCaseResult.Undefined;
            MotorDescription = motorDescription;
            CalculationDllFileVersionInfo = GetCalculationDllInfo();
            MotorStrategyAssembly = motorCommissioning.GetType().Assembly;
            LxdDevice = lxdDevice;
            DeviceDisplayName = deviceDisplayName;
        }

        /// <summary>
        /// RTF string builder command, that adds a formatted text line
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments for the format string</param>
        internal void ReportRtfLine(string format, params object[] args)
        {
            // A null args array means the overload was called with an explicit null, so the format
            // string is used without arguments.
            if (args == null)
            {
                rtfStringBuilder.AppendLine(string.Format(CultureSettings.RegionalSettings, format));
            }
            else
            {
                rtfStringBuilder.AppendLine(string.Format(CultureSettings.RegionalSettings, format, args));
            }
        }

        /// <summary>
        /// RTF string builder command, that adds a parameter name, description and value line
        /// </summary>
        /// <param name="parameter">Parameter</param>
        /// <param name="parameterValue">Value of the parameter</param>
        internal void ReportParameterWithValue(Engineering.Parameter.Contracts.Model.IParameter parameter, Engineering.Parameter.Contracts.Model.IParameterValue parameterValue)
        {
            if (string.IsNullOrEmpty(parameter.Unit))
            {
                // Values are inserted unescaped, so braces or backslashes in a name or value are
                // read as RTF.
                ReportRtfLine(@"\par\tab {0}" + @"\tab {1}" + @"\tab {2}", parameter.Id, parameter.DisplayName, parameterValue.ValueText);
            }
            else
            {
                ReportRtfLine(@"\par\tab {0}" + @"\tab {1}" + @"\tab {2}" + @"\tab {3}", parameter.Id, parameter.DisplayName, parameterValue.ValueText, WizardFunctionLibrary.GetEscapedUnicode(parameter.Unit));
            }
        }

        /// <summary>
        /// Abort motor commisioning without success and report the abort message in bold
        /// key words <see href="https://learn.microsoft.com/en-us/windows/win32/controls/rtf-control-words"/>
        /// </summary>
        /// <param name="abortMessage">Abort message</param>
        internal void Abort(string abortMessage)
        {
            // The message is formatted into RTF without escaping, and the result is set to Aborted
            // regardless of any earlier value.
            ReportRtfLine(@"\par\par\b " + @"{0}" + @"\b0", abortMessage);
            UseCaseResult = UseCaseResult.Aborted;
        }

        /// <summary>
        /// RTF string builder command, that adds a simple text line
        /// </summary>
        /// <param name="simpleString">Text that should be displayed</param>
        internal void ReportRtfLine(string simpleString)
        {
            rtfStringBuilder.AppendLine(simpleString);
        }

        /// <summary>
        /// Get the FileVersionInfo of the installed calculation dll
        /// </summary>
        /// <returns>FileVersionInfo of the installed ..i700.calculations.dll</returns>
        private static FileVersionInfo GetCalculationDllInfo()
        {
            // GetEntryAssembly returns null when called from unmanaged code, so this line would
            // throw before the null check below.
            string applicationPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            // GetDirectoryName returns null for a root path; callers must accept a null version
            // info.
            if (applicationPath == null)
            {
                return null;
            }
            string fileName = Path.Combine(applicationPath, "Device.i700.Calculations.dll");
            // A missing library yields null rather than an exception.
            if (!File.Exists(fileName))
            {
                return null;
            }
            return FileVersionInfo.GetVersionInfo(fileName);
        }
        #endregion

        #region Accessors
        internal string CurrentStepInformation
        {
            // Either part may be null, which concatenates as empty, e.g. " : ".
            get { return CurrentMainStep + " : " + CurrentSubStep; }
        }

        internal string CurrentMainStep
        {
            get { return currentMainStep; }
            set
            {
                // The first main step gets no leading blank lines; later ones are separated by two
                // paragraph breaks.
                if (string.IsNullOrEmpty(currentMainStep))
                {
                    ReportRtfLine(@"\ul " + @"{0}" + @"\ul0\par", value);
                }
                else
                {
                    ReportRtfLine(@"\par\par\ul " + @"{0}" + @"\ul0\par", value);
                }
                // Assigned after writing so the check above sees the previous step.
                currentMainStep = value;
            }
        }

        internal string CurrentSubStep
        {
            get { return currentSubStep; }
            set
            {
                currentSubStep = value;
                // Every assignment appends a line, even when the value is unchanged.
                ReportRtfLine(@"\par {0}", value);
            }
        }

        internal string RtfStringBuilderText
        {
            get { return rtfStringBuilder.ToString(); }
        }

        internal bool ParameterValuesCorrected { get; set; }
        #endregion
    }
}
