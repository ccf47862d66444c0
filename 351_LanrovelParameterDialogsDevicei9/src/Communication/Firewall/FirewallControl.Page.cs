/*
 * Event handlers of the firewall page that turn parameter results into visibility changes. Each
 * port-range handler first drops results that are missing, failed or unverified. It then stores
 * its value in a field of the control and hands the stored start and end of its pair, with that
 * pair's picture box, to UpdatePortRangeCrossImgCtrlVisibility. The rule-block handlers pass their
 * result to ShowRuleBlock, which shows or hides one panel from the entry's value. Start and end of
 * a range arrive as separate notifications, so each range is re-evaluated from the last values
 * stored for both ends.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.ParameterDialogs.Devicei900.Communication.Firewall
{
    /// <summary>
    /// Written for the build: the handlers that the firewall page's designer part joins and its main part
    /// (FirewallControl_v1.2.cs, another version) lacks, written as their siblings there: the ends of the
    /// port ranges 2 to 4 (0x5913:N8..N9) mark a range whose end lies below its start, and a rule block
    /// shows while its port or protocol entry (subindex N3) is set.
    /// </summary>
    public partial class FirewallControl
    {
        /// <summary>A result that has an error, no value, or a value not yet verified is not shown.</summary>
        private bool IsParamValueInvalidOrNotVerified(ParameterResultEventArgs e)
        {
            // Because of the null-conditional chain, a null event or a null ParameterResult also
            // counts as invalid. Once this returns false, callers can read
            // e.ParameterResult.ParameterValue.Value without a further null check.
            return e?.ParameterResult == null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue?.Value == null
                || !e.ParameterResult.ParameterValue.IsVerified;
        }

        /// <summary>
        /// An invalid or unverified result does not hide the block. It leaves the block's current
        /// Visible state as it was, so only a verified value can change it.
        /// </summary>
        private void ShowRuleBlock(ParameterResultEventArgs e, Control block)
        {
            if (!this.IsParamValueInvalidOrNotVerified(e))
            {
                // Convert.ToInt64 accepts any numeric value type. For example, a value of 0 hides
                // the block, while 1 or 443 shows it.
                block.Visible = Convert.ToInt64(e.ParameterResult.ParameterValue.Value) != 0;
            }
        }

        private void expandablePanel_ExpandedChanged(object sender, EventArgs e)
        {
            // Forces the firewall control to run its layout again after an expandable panel opens
            // or closes, so the positions of the controls follow the panel's new size.
            this.PerformLayout();
        }

        /// <summary>
        /// The start of this first pair is read from param0x5913Sub8Value as it was last stored. If
        /// no start has been stored yet, the check sees that field's current value.
        /// </summary>
        private void parameterValueComponent0x5913Sub9_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (this.IsParamValueInvalidOrNotVerified(e))
            {
                return;
            }

            // Convert.ToUInt16 throws OverflowException for values below 0 or above 65535, so the
            // value must fit the ushort range.
            this.param0x5913Sub9Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
            // The update runs after every store, so the pair is checked again each time either end
            // arrives. Example: start 8080 is stored first, then end 80 arrives; the second call
            // passes 8080 and 80 together.
            this.UpdatePortRangeCrossImgCtrlVisibility(this.param0x5913Sub8Value, this.param0x5913Sub9Value, this.pictureBoxPortRange1);
        }

        private void parameterValueComponent0x5913Sub18_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (this.IsParamValueInvalidOrNotVerified(e))
            {
                return;
            }

            this.param0x5913Sub18Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
            this.UpdatePortRangeCrossImgCtrlVisibility(this.param0x5913Sub18Value, this.param0x5913Sub19Value, this.pictureBoxPortRange2);
        }

        private void parameterValueComponent0x5913Sub19_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (this.IsParamValueInvalidOrNotVerified(e))
            {
                return;
            }

            this.param0x5913Sub19Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
            this.UpdatePortRangeCrossImgCtrlVisibility(this.param0x5913Sub18Value, this.param0x5913Sub19Value, this.pictureBoxPortRange2);
        }

        private void parameterValueComponent0x5913Sub28_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (this.IsParamValueInvalidOrNotVerified(e))
            {
                return;
            }

            this.param0x5913Sub28Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
            this.UpdatePortRangeCrossImgCtrlVisibility(this.param0x5913Sub28Value, this.param0x5913Sub29Value, this.pictureBoxPortRange3);
        }

        private void parameterValueComponent0x5913Sub29_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (this.IsParamValueInvalidOrNotVerified(e))
            {
                return;
            }

            this.param0x5913Sub29Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
            this.UpdatePortRangeCrossImgCtrlVisibility(this.param0x5913Sub28Value, this.param0x5913Sub29Value, this.pictureBoxPortRange3);
        }

        private void parameterValueComponent0x5913Sub38_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (this.IsParamValueInvalidOrNotVerified(e))
            {
                return;
            }

            this.param0x5913Sub38Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
            this.UpdatePortRangeCrossImgCtrlVisibility(this.param0x5913Sub38Value, this.param0x5913Sub39Value, this.pictureBoxPortRange4);
        }

        private void parameterValueComponent0x5913Sub39_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (this.IsParamValueInvalidOrNotVerified(e))
            {
                return;
            }

            this.param0x5913Sub39Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
            this.UpdatePortRangeCrossImgCtrlVisibility(this.param0x5913Sub38Value, this.param0x5913Sub39Value, this.pictureBoxPortRange4);
        }

        /// <summary>
        /// Rule-block handlers map subindex N3 of an index to panel nN of the same index. So 0x5911
        /// Sub23 drives panel0x5911n2, and Sub53 drives panel0x5911n5.
        /// </summary>
        private void parameterValueComponent0x5911Sub23_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowRuleBlock(e, this.panel0x5911n2);
        }

        private void parameterValueComponent0x5911Sub53_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowRuleBlock(e, this.panel0x5911n5);
        }

        private void parameterValueComponent0x5912Sub3_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowRuleBlock(e, this.panel0x5912n0);
        }

        private void parameterValueComponent0x5912Sub13_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowRuleBlock(e, this.panel0x5912n1);
        }

        private void parameterValueComponent0x5912Sub33_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowRuleBlock(e, this.panel0x5912n3);
        }

        private void parameterValueComponent0x5912Sub43_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowRuleBlock(e, this.panel0x5912n4);
        }

        private void parameterValueComponent0x5912Sub53_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowRuleBlock(e, this.panel0x5912n5);
        }

        private void parameterValueComponent0x5912Sub83_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowRuleBlock(e, this.panel0x5912n8);
        }

        private void parameterValueComponent0x5912Sub93_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowRuleBlock(e, this.panel0x5912n9);
        }

        /// <summary>
        /// The same rule with a two-digit block number: 13 * 10 + 3 = 133, so Sub133 drives
        /// panel0x5912n13.
        /// </summary>
        private void parameterValueComponent0x5912Sub133_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowRuleBlock(e, this.panel0x5912n13);
        }

        /// <summary>
        /// Index 0x5913 has its own panels n0 to n3, separate from the 0x5912 panels with the same
        /// block numbers.
        /// </summary>
        private void parameterValueComponent0x5913Sub3_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowRuleBlock(e, this.panel0x5913n0);
        }

        private void parameterValueComponent0x5913Sub13_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowRuleBlock(e, this.panel0x5913n1);
        }

        private void parameterValueComponent0x5913Sub23_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowRuleBlock(e, this.panel0x5913n2);
        }

        private void parameterValueComponent0x5913Sub33_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowRuleBlock(e, this.panel0x5913n3);
        }
    }
}
