/*
 * Lists outcome states, numbered from zero in declaration order.
 */
namespace Lanrovel.AddIn.I700MotorCommissioning
{
    enum WizardReportResult
    {
        /// <summary>
        /// Value zero, so an unassigned field of this type reads as Undefined.
        /// </summary>
        Undefined,
        Finished,
        AbortedAfterErrors,
        AbortedByUserRequest,
        FinishedWithErrors,
    }
}
