/*
 * Adds to the partial dialog class a shared one-entry list of encoder interface names and a
 * private enum of feedback system kinds.
 */
namespace Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback
{
    using System.Collections.Generic;
    using Lanrovel.Gui.ParameterDialogs;

    public partial class MotorFeedbackControl : ParameterDialogBase
    {
        private static readonly IList<string> encoderInterfaceHtl = new List<string>() { "HTL" };

        /// <summary>
        /// NoneOrUnknown is listed first, so it has value zero and is what an unassigned field of
        /// this enum holds.
        /// </summary>
        private enum MotorFeedbackSystem
        {
            NoneOrUnknown,
            Resolver,
            Encoder
        }
    }
}
