namespace Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Forms;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Engineering.Encoder.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Gui.ParameterDialogs;

    /// <summary>
    /// Written for the build: the part of the motor feedback page that no part holds, from the other parts' calls and
    /// as the application feedback page's siblings: the objects it names (NM_0x...), the feedback system the motor
    /// encoder value 0x2C42:16 stands for, the readers of the card in slot A (0x2DDF:5) and the function of terminal
    /// X109 (0x2DDF:7), the EnDat 3 and HIPERFACE DSL panels (0x2DE1:1 values 10 and 11, which the page's texts name),
    /// and the handlers its designer part joins. The pole position identification and cable check commands are in
    /// no part: their buttons are shown and enabled by the page's rules, their clicks start nothing.
    /// </summary>
    public partial class MotorFeedbackControl
    {
        private static class NM_0x2C41
        {
            public const int Index = 0x2C41;
            public const int Sub8 = 8;
        }

        private static class NM_0x2DDF
        {
            public const int Index = 0x2DDF;
            public const int Sub5 = 5;
            public const int Sub7 = 7;
        }

        private static class NM_0x2DE1
        {
            public const int Index = 0x2DE1;
            public const int Sub1 = 1;
        }

        private static class NM_0x6041
        {
            public const int Index = 0x6041;
            public const int Sub0 = 0;
        }

        private static class NM_0x608F
        {
            public const int Index = 0x608F;
        }

        /// <summary>The feedback system the motor encoder value (0x2C42:16) stands for.</summary>
        private MotorFeedbackSystem ActiveMotorFeedbackSystem =>
            Enum.IsDefined(typeof(MotorFeedbackSystem), this.motorEncoderValue) ? (MotorFeedbackSystem)this.motorEncoderValue : MotorFeedbackSystem.NoneOrUnknown;

        private static bool HasValue(ParameterResultEventArgs e)
        {
            return e?.ParameterResult?.ParameterValue?.Value != null && !e.ParameterResult.HasError;
        }

        private void GetSupportedFeedbackType(IParameterResult parameterResult)
        {
            try
            {
                this.supportedFeedbackType = Convert.ToByte(parameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            }
            catch
            {
                this.tracing?.Debug("Value conversion error related to: {0}", nameof(this.supportedFeedbackType));
            }
        }

        private void GetFunctionOfTerminalX109(IParameterResult parameterResult)
        {
            try
            {
                this.functionOfTerminalX109 = Convert.ToByte(parameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            }
            catch
            {
                this.tracing?.Debug("Value conversion error related to: {0}", nameof(this.functionOfTerminalX109));
            }
        }

        /// <summary>The waiting level of the i²t identification (0x2C61:3) is shown where the device has a value for it.</summary>
        private void ShowI2tWaitingLevel(IParameterResult parameterResult)
        {
            this.parameterControl0x2C61Sub3.Visible = parameterResult?.ParameterValue?.Value != null && !parameterResult.HasError;
        }

        /// <summary>The EnDat 3 panel is offered where the device has its movement parameter 0x2C4C:7.</summary>
        private void ToggleofPanelsforEnDat3()
        {
            this.expandablePanelOctX109EnDat3.Visible = Defines.ExistsParameter(this.Device, new IndexId(0x2C4C, 7));
        }

        /// <summary>0x2DE1:1 value 10 opens the EnDat 3 panel, 11 the HIPERFACE DSL panel.</summary>
        private void UpdateEnDat3AndHiperfaceDslExpansionState()
        {
            this.expandablePanelOctX109EnDat3.IsExpanded = this.parameter2DE1Sub1Value == 10;
            this.expandablePanelOctX109HiperfaceDsl.IsExpanded = this.parameter2DE1Sub1Value == 11;
        }

        /// <summary>Opens the encoder selection for the motor feedback, with the interfaces it may or may not offer.</summary>
        private void ButtonEncoderClicked(IList<string> encoderInterfaceWhiteList, IList<string> encoderInterfaceBlackList)
        {
            using (var wizard = new SelectEncoderWizardForm2())
            {
                wizard.Initialize(this.Device, FeedbackConfigurationDataI900.FeedbackRole.Motor, false, encoderInterfaceWhiteList, encoderInterfaceBlackList);
                wizard.ShowDialog(this);
            }
        }

        private void ParameterValueComponent0x6041Sub0_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (!HasValue(e) || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            uint statusword = Convert.ToUInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            this.driveStatusWord = (ushort)statusword;

            // Bit 2 clear counts as inhibited, as on the application feedback page.
            this.isControllerInhibited = ((statusword >> 2) & 1) == 0;
            this.RefreshControls();
        }

        private void ParameterValueComponent0x2DDFSub5_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (HasValue(e))
            {
                this.GetSupportedFeedbackType(e.ParameterResult);
                this.parameter2DDFSub5Value = this.supportedFeedbackType;
                this.expandablePanelSlotAHTL.IsExpanded = this.parameter2DDFSub5Value == 7;
                this.RefreshControls();
            }
        }

        private void ParameterValueComponent0x2DDFSub7_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (HasValue(e))
            {
                this.GetFunctionOfTerminalX109(e.ParameterResult);
            }
        }

        private void ParameterValueComponent0x2C61Sub3_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowI2tWaitingLevel(e?.ParameterResult);
        }

        private void ParameterValueComponent0x2630Sub3_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (HasValue(e))
            {
                this.parameter2630Sub3Value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            }
        }

        private void parameterValueComponent0x2C42Sub16_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (HasValue(e))
            {
                this.GetMotorEncoderValue(e.ParameterResult);
                this.ToggleofPanelsforEnDat3();
                this.RefreshControls();
            }
        }

        private void parameterValueComponent0x2DE1Sub1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (HasValue(e))
            {
                this.parameter2DE1Sub1Value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
                this.UpdateEnDat3AndHiperfaceDslExpansionState();
            }
        }

        private void parameterValueComponent0x2C4CSub7_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (HasValue(e))
            {
                this.parameter2C4CSub7Value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
                this.encoderMovementCalculationControlPanelEnDat.RefreshControls();
            }
        }

        private void parameterValueComponent0x608FSub1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (HasValue(e))
            {
                this.parameter608FSub1Value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>The calculate buttons of the movement formulas 1 to 4 have their calculation panels recompute.</summary>
        private void buttonCalculateVariant1_Click(object sender, EventArgs e)
        {
            this.calculationControleExpandablePanelOct.RefreshControls();
            this.calculationControlFormula2Panel0x2C40Sub0Eq2.RefreshControls();
        }

        /// <summary>The calculate buttons of the movement formulas 5 and 7 have their calculation panel recompute.</summary>
        private void buttonCalculateVariant2_Click(object sender, EventArgs e)
        {
            this.calculationControlPanel0x2C40SubEq7.RefreshControls();
        }

        private void ButtonIdentifyPolePosition_Click(object sender, EventArgs e)
        {
        }

        private void ButtonExecuteCableCheck_Click(object sender, EventArgs e)
        {
        }

        /// <summary>Over a disabled button, its panel shows the button's tooltip, once until the mouse leaves it.</summary>
        private void ExpandablePanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (!(sender is Panel panel))
            {
                return;
            }

            if (panel.GetChildAtPoint(e.Location) is Button button && button.Visible && !button.Enabled)
            {
                if (!this.isShown)
                {
                    string text = this.toolTipForDisabledButtons.GetToolTip(button);
                    this.toolTipForDisabledButtons.Show(string.IsNullOrEmpty(text) ? button.Text : text, panel, e.Location.X, e.Location.Y + 18);
                    this.isShown = true;
                }
            }
            else if (this.isShown)
            {
                this.toolTipForDisabledButtons.Hide(panel);
                this.isShown = false;
            }
        }
    }
}
