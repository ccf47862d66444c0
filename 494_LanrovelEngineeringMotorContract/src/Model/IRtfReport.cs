using System.Diagnostics;
using System.Reflection;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Motor.Contracts.Model {
    /// <summary>
    /// Enumeration of use case results.
    /// </summary>
    public enum UseCaseResult {
        /// <summary>Undefined result.</summary>
        Undefined,

        /// <summary>Use case was performend successful.</summary>
        Success,

        /// <summary>Use case has failed successfully (no error). Some data could have been retrieved.</summary>
        WithErrors,

        /// <summary>Use case was aborted due to a critical error.</summary>
        Aborted,

        /// <summary>Use case finished, with a warning.</summary>
        Warning,

        /// <summary>Use case finished, but some values could not be written.</summary>
        FinishedWithErrors,

        /// <summary>Use case cannot be performed with this device.</summary>
        NotPossibleWithDevice,

        /// <summary>The names the motor implementation and the drive commissioning data use.</summary>
        Unspecified = Undefined,
        Unknown = Undefined,
        Successful = Success,
        Ok = Success,
        Failed = WithErrors,
        Error = WithErrors
    }

    /// <summary>
    /// Report for rich text format output.
    /// </summary>
    public interface IRtfReport {
        /// <summary>
        /// Gets the use case result.
        /// </summary>
        UseCaseResult UseCaseResult { get; }

        /// <summary>
        /// Gets the motor description file of the current motor.
        /// Note: The wizard does initially not contain a motor description file. 
        /// The MotorSelectionForm abstract base class does query the MotorQueryDialog if the 
        /// motor selection is valid. In such a case, the MotorDescription property is set to 
        /// the selected motor per IMotorDescriptionIndexEntry. If a motor description file is specified,
        /// the motor description is assigned to the motor description file instance.
        /// </summary>
        IMotorDescription MotorDescription { get; }

        /// <summary>
        /// Gets the file version info from the calculation dll including assembly version info.
        /// </summary>
        FileVersionInfo CalculationDllFileVersionInfo { get; }

        /// <summary>
        /// Gets the motor commissioning strategy assembly.
        /// </summary>
        Assembly MotorStrategyAssembly { get; }

        /// <summary>
        /// Gets the device itself.
        /// </summary>
        IDevice Device { get; }

        /// <summary>
        /// Gets the device display name to be shown in the RTF report.
        /// </summary>
        string DeviceDisplayName { get; }

        /// <summary>
        /// Gets the information about the current work step. Agregates current main step and current sub step (if any)
        /// via SetCurrentMainStep and SetCurrentSubStep.
        /// </summary>
        string CurrentStepInformation { get; }

        /// <summary>
        /// Gets the information about the current main step. Something like
        /// 'DCI 1/5: Changing DCI settings at cpu 1 (X212)'.
        /// </summary>
        string CurrentMainStep { get; }

        /// <summary>
        /// Gets the information about the current sub step (if any). Something like
        /// 'DCI 1 mode'.
        /// </summary>
        string CurrentSubStep { get; }

        /// <summary>
        /// Gets the rich text format string builder text.
        /// </summary>
        string RtfStringBuilderText { get; }

        /// <summary>
        /// Gets a value indicating whether the value of the outgoing parameter set was 
        /// modified to avoid a device error.
        /// </summary>
        bool ParameterValuesCorrected { get; }

        /// <summary>
        /// Sets the use case result.
        /// </summary>
        /// <param name="result">The result.</param>
        void SetUseCaseResult(UseCaseResult result);

        /// <summary>
        /// Reports an rich text format line.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <param name="args">The arguments.</param>
        void ReportRtfLine(string format, params object[] args);

        /// <summary>
        /// Reports a parameter and a value to the report.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="parameterValue">The value.</param>
        void ReportParameterWithValue(IParameter parameter, IParameterValue parameterValue);

        /// <summary>
        /// Aborts the application with the given message.
        /// </summary>
        /// <param name="abortMessage">The abort message to be reported to user.</param>
        void Abort(string abortMessage);

        /// <summary>
        /// Reports a given string into the RTF report.
        /// </summary>
        /// <param name="simpleString">The simple string.</param>
        void ReportRtfLine(string simpleString);

        /// <summary>
        /// Set the current main step that should be shown when reporting progress.
        /// </summary>
        /// <param name="text">The text to be shown.</param>
        void SetCurrentMainStep(string text);

        /// <summary>
        /// Set the current sub step that should be shown when reporting progress.
        /// </summary>
        /// <param name="text">The text to be shown.</param>
        void SetCurrentSubStep(string text);

        /// <summary>
        /// Sets the flag that indicates that the value of the outgoing parameter set was 
        /// modified to avoid a device error.
        /// </summary>
        void SetParameterValuesCorrectedFlag();

        /// <summary>
        /// Reports a progress to the progress window. This will be used for the progress 
        /// analysis and cancellation request analysis (display greatest progress in all parallel activities /
        /// ask user for cancellation confirmation in case of really dangerous activities). If the active step
        /// ist not monitored (only authorized for master steps), the progress report will be ignored.
        /// </summary>
        /// <param name="progress">Progress value between 0 and 100.</param>
        void ReportProgress(int progress);

        /// <summary>
        /// Gets an escaped string that identifies the Unicode value of a char within the RTF-Report.
        /// </summary>
        /// <param name="input">String in which the Unicode value of a char is escaped.</param>
        /// <returns>Escaped string with Unicode value of a char.</returns>
        string GetEscapedUnicode(string input);

        /// <summary>
        /// Sets the value of the property <see cref="IRtfReport.MotorDescription" />.
        /// </summary>
        /// <param name="motorDescription">The new value of the property <see cref="IRtfReport.MotorDescription" />.</param>
        void SetMotorDescription(IMotorDescription motorDescription);
    }
}
