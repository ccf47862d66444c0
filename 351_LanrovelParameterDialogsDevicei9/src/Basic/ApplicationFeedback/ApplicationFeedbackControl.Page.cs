namespace Lanrovel.ParameterDialogs.Devicei900.Basic.ApplicationFeedback
{
    using System;
    using System.Collections.Generic;
    using Lanrovel.Engineering.Parameter.Contracts.Model;

    /// <summary>
    /// Written for the build: what the application feedback page's parts call and none holds, written as their
    /// siblings: the HTL interface list its HTL button hands the encoder selection (as the motor feedback page's), and
    /// the handler of 0x2630:3 its designer joins, which, like the one of 0x2DDF:6, shows the HTL warning while the
    /// slot holds the HTL card (7) and 0x2630:3 is 0.
    /// </summary>
    public partial class ApplicationFeedbackControl
    {
        private static readonly IList<string> encoderInterfaceHtl = new List<string>() { "HTL" };

        private void ParameterValueComponent0x2630Sub3_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e?.ParameterResult == null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue?.Value == null)
            {
                return;
            }

            this.parameter2630Sub3Value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
            this.warningHTLpanel1.Visible = this.parameter2DDFSub6Value == 7 && this.parameter2630Sub3Value == 0;
            this.RefreshControls();
        }
    }
}
