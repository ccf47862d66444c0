/*
 * Builds a rich text (RTF) log of a motor commissioning run and carries that run's result and
 * context. The constructor writes the RTF header and records the motor description, device and
 * assembly version details. Each main step written through CurrentMainStep becomes an underlined
 * heading, and each sub step becomes a paragraph under it. Parameter lines are laid out in tab
 * columns, and Abort adds a bold message. Text appears in call order, and RtfStringBuilderText
 * returns everything written so far.
 */
using Lanrovel.Engineering;
using DorsaVo;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.Motor
{
    internal class WorkerReport
    {
        /// <summary>
        /// Stays null until the first main step is set, which is how the setter tells the first
        /// heading from later ones.
        /// </summary>
        private string currentMainStep;
        private string currentSubStep;
        /// <summary>
        /// All output is appended here and never removed, so the log only grows.
        /// </summary>
        private readonly StringBuilder rtfStringBuilder;
        internal UseCaseResult UseCaseResult;
        internal IMotorDescription MotorDescription;
        internal FileVersionInfo CalculationDllFileVersionInfo;
        internal Assembly MotorStrategyAssembly;
        internal LXDDevice LxdDevice;
        internal string DeviceDisplayName;

        internal WorkerReport(IMotorCommissioning motorCommissioning, IMotorDescription motorDescription, LXDDevice lxdDevice, string deviceDisplayName)
        {
            rtfStringBuilder = new StringBuilder();
            // Opens the RTF document and declares font f0. It is passed as a single string, so it
            // uses the verbatim overload and its braces are not treated as format items.
            ReportRtfLine("{\\rtf1{\\fonttbl{\\f0\\fswiss\\fcharset0 Microsoft Sans Serif;}}");
            // Sets tab stops at 300, 1400, 6700 and 7700 twips for the columns of
            // ReportParameterWithValue, font size 8.5 pt (fs is in half-points) and 220-twip line
            // spacing.
            ReportRtfLine("\\tx300\\tx1400\\tx6700\\tx7700\\f0\\fs17\\sl220");
            UseCaseResult = UseCaseResult.Undefined;
            MotorDescription = motorDescription;
            // Null when the calculation DLL cannot be located.
            CalculationDllFileVersionInfo = GetCalculationDllInfo();
            // Records the assembly that defines the concrete commissioning implementation, not the
            // interface.
            MotorStrategyAssembly = motorCommissioning.GetType().Assembly;
            LxdDevice = lxdDevice;
            DeviceDisplayName = deviceDisplayName;
        }

        internal string CurrentStepInformation
        {
            get
            {
                return CurrentMainStep + " : " + CurrentSubStep;
            }
        }

        internal string CurrentMainStep
        {
            get
            {
                return currentMainStep;
            }
            set
            {
                // The first heading needs no separation, while later ones get two blank paragraphs
                // before them to close the previous section visually.
                if (string.IsNullOrEmpty(currentMainStep))
                {
                    ReportRtfLine("\\ul {0}\\ul0\\par", value);
                }
                else
                {
                    ReportRtfLine("\\par\\par\\ul {0}\\ul0\\par", value);
                }
                currentMainStep = value;
            }
        }

        internal string CurrentSubStep
        {
            get
            {
                return currentSubStep;
            }
            set
            {
                currentSubStep = value;
                // Starts a new paragraph, so setting the same text twice logs it twice.
                ReportRtfLine("\\par {0}", value);
            }
        }

        internal string RtfStringBuilderText
        {
            get
            {
                return rtfStringBuilder.ToString();
            }
        }

        internal bool ParameterValuesCorrected { get; set; }

        internal void ReportRtfLine(string format, params object[] args)
        {
            if (args == null)
            {
                rtfStringBuilder.AppendLine(string.Format(CultureSettings.RegionalSettings, format));
                return;
            }
            rtfStringBuilder.AppendLine(string.Format(CultureSettings.RegionalSettings, format, args));
        }

        internal void ReportParameterWithValue(IParameter parameter, IParameterValue parameterValue)
        {
            // Without a unit, three columns are written, for example "\par\tab P1\tab Speed\tab
            // 50". With a unit, the escaped unit goes in a fourth tab column.
            if (string.IsNullOrEmpty(parameter.Unit))
            {
                ReportRtfLine("\\par\\tab {0}\\tab {1}\\tab {2}", new object[]
                {
                    parameter.Id,
                    parameter.DisplayName,
                    parameterValue.ValueText
                });
                return;
            }
            ReportRtfLine("\\par\\tab {0}\\tab {1}\\tab {2}\\tab {3}", new object[]
            {
                parameter.Id,
                parameter.DisplayName,
                parameterValue.ValueText,
                WizardFunctionLibrary.GetEscapedUnicode(parameter.Unit)
            });
        }

        internal void Abort(string abortMessage)
        {
            // Overwrites any earlier result with Aborted.
            ReportRtfLine("\\par\\par\\b {0}\\b0", abortMessage);
            UseCaseResult = UseCaseResult.Aborted;
        }

        /// <summary>
        /// Appends text as is without string.Format, so literal RTF braces are safe here but would
        /// throw in the format overload.
        /// </summary>
        internal void ReportRtfLine(string simpleString)
        {
            rtfStringBuilder.AppendLine(simpleString);
        }

        private static FileVersionInfo GetCalculationDllInfo()
        {
            Assembly entryAssembly = Assembly.GetEntryAssembly();            
            // GetEntryAssembly returns null when the process was not started from a managed
            // executable.
            if (null == entryAssembly)
            {
                return null;
            }

            string directoryName = Path.GetDirectoryName(entryAssembly.Location);
            if(directoryName == null)
            {
                return null;
            }

            // Looks next to the entry executable, not next to this assembly. If any lookup step
            // fails, the method returns null rather than throwing.
            string filename = Path.Combine(directoryName, "Device.i900.Calculations.dll");
            if (!File.Exists(filename))
            {
                return null;
            }

            return FileVersionInfo.GetVersionInfo(filename);
        }
    }
}
