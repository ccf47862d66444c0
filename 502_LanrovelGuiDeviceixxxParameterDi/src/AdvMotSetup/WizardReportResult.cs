/*
 * Outcome of a wizard run. Undefined is zero, so it is the default before any result is set.
 */
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup
{
    internal enum WizardReportResult
    {
        Undefined = 0,
        Finished,
        AbortedAfterErrors,
        AbortedByUserRequest
    }
}
