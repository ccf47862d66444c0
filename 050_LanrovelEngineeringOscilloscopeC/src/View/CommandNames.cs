/*
 * String identifiers for oscilloscope commands, grouped into recording, file, printing,
 * visualization, loading, scaling and safety validation commands. The value of each constant
 * equals its own name, so comparing against the constant and comparing against nameof of it give
 * the same result.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
    public static class CommandNames
    {
        /// <summary>
        /// StartRecording is a prefix of StartRecording2, which is a separate string. A handler
        /// must test both to react to either start button, and must compare whole strings so that
        /// one is not taken for the other.
        /// </summary>
        public const string StartRecording = "StartRecording";

        public const string StartConfiguredRecording = "StartConfiguredRecording";

        public const string StartCharging = "StartCharging";

        public const string StopRecording = "StopRecording";

        public const string ActivateTriggerOption = "ActivateTriggerOption";

        /// <summary>
        /// Every option constant ends in Option. That suffix is only part of the string; nothing
        /// here checks it.
        /// </summary>
        public const string WriteSettingsToDeviceOption = "WriteSettingsToDeviceOption";

        // File command => -> File menu

        public const string Load = "Load";

        public const string Save = "Save";

        public const string Close = "Close";

        /// <summary>
        /// Every Copy variant begins with the same text as the Copy drop-down constant. A prefix
        /// test on Copy would match all four entries as well as the drop-down, so handlers need
        /// exact comparison.
        /// </summary>
        public const string CopyAsText = "CopyAsText";

        public const string CopyAsTable = "CopyAsTable";

        public const string CopyAsImage = "CopyAsImage";

        public const string CopyAsRawValues = "CopyAsRawValues";

        // Printing command => -> File menu

        public const string PrinterSetup = "PrinterSetup";

        public const string PrintPreview = "PrintPreview";

        public const string Print = "Print";

        // Visualization Commmands => Tool menu?

        public const string Zoom = "Zoom";

        public const string ShowCursor = "ShowCursor";

        /// <summary>
        /// CenterCursor1 and CenterCursor2 both begin with CenterCursor, the drop-down's name, so
        /// only exact comparison can tell the drop-down from its entries. The same holds for Load
        /// and LoadOscillogram.
        /// </summary>
        public const string CenterCursor1 = "CenterCursor1";

        public const string CenterCursor2 = "CenterCursor2";

        // Load command

        public const string LoadOscillogram = "LoadOscillogram";

        // AutoScaling commands => Tool menu

        public const string Autoscale = "Autoscale";

        public const string SetAllToZeroLevel = "SetAllToZeroLevel";

        public const string ResetRecordingSetup = "ResetRecordingSetup";

        public const string ToolSettings = "ToolSettings";
        public const string StartSafetyValidation = "StartSafetyValidation";
        /// <summary>
        /// The names SafetyTestPassed and SafetyTestFailed echo the Passed and Failed values of
        /// TestStatus, but no mapping between the two appears here.
        /// </summary>
        public const string SafetyTestPassed = "SafetyTestPassed";
        public const string SafetyTestFailed = "SafetyTestFailed";

        /// <summary>
        /// Second start recording button.
        /// </summary>
        public const string StartRecording2 = "StartRecording2";

        /// <summary>
        /// Copy drop-down.
        /// </summary>
        public const string Copy = "Copy";

        /// <summary>
        /// Center cursor drop-down.
        /// </summary>
        public const string CenterCursor = "CenterCursor";

        /// <summary>
        /// Automatic oscillogram load option.
        /// </summary>
        public const string AutoLoad = "AutoLoad";

        /// <summary>
        /// Applies the recording setup.
        /// </summary>
        public const string ApplySetup = "ApplySetup";
    }
}
