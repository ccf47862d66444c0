/*
 * Adds to the motor feedback dialog a single-entry list naming the HTL encoder interface and an
 * enum of feedback system kinds.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Lanrovel.Gui.ParameterDialogs;

namespace Lanrovel.ParameterDialogs.Devicei750.Basic.MotorFeedback
{
    public partial class MotorFeedbackControl : ParameterDialogBase
    {
        private static readonly IList<string> encoderInterfaceHtl = new List<string> { "HTL" };

        private enum MotorFeedbackSystem
        {
            /// <summary>
            /// Zero is the enum's default value, so an unset value reads as none or unknown.
            /// </summary>
            NoneOrUnknown = 0,
            Resolver = 1,
            Encoder = 2
        }
    }
}
