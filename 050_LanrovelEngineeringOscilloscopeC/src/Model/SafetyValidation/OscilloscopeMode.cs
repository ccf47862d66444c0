/*
 * Oscilloscope operating mode. SafetyMode is an alias equal to SafetyValidationMode.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation
{
    public enum OscilloscopeMode { NormalMode, SafetyValidationMode,
        // The i750 tool's (603) name.
        SafetyMode = SafetyValidationMode };
}
