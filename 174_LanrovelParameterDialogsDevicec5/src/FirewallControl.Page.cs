/*
 * Keeps a firewall parameter page in step with device values. Each parameter component's
 * notification handler first passes its result through IsInvalid, then caches the value it needs
 * in a field and shows or hides a panel or a warning picture. Initialize hides the sections, and
 * only the 0x5910:1 handler brings them back, starting or stopping the deactivated-firewall
 * monitor at the same time. Each range warning is worked out again by whichever end of the pair
 * last reported, using the other end's cached value, so the two handlers of a pair share their
 * fields. OnShow and OnHide pass the visibility change on to the device visualization control.
 */
using System;
using System.Net;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;

namespace Lanrovel.ParameterDialogs.Devicec500.Communication
{
    /// <summary>
    /// Written for the build: the firewall page's set-up and the handlers its designer part joins, which
    /// no part holds. The page shows its sections while the firewall is active (0x5910:1 = 1), a rule
    /// block while its port or protocol entry (subindex N3) is set, and marks an IP range (0x5910:2..9)
    /// or port range (0x5913:N8..N9) whose end lies below its start.
    /// </summary>
    public partial class FirewallControl
    {
        public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
        {
            // The base call runs first, so the device, description and container are set up before
            // this page's own components use them.
            base.Initialize(device, description, container);
            // The monitor only gets its device here; it starts or stops later, in the 0x5910:1
            // handler, never in this method.
            this.parameterMonitorComponentFirewallDeactivated.Initialize(device);
            // The sections stay hidden from here until a valid 0x5910:1 result equal to 1 arrives;
            // if that result never comes or has an error, they stay hidden.
            this.ShowSections(false);
        }

        public override void OnShow()
        {
            base.OnShow();
            // Forwards the show to the visualization control after the base page has handled it.
            this.deviceVisualizationControl.OnShow();
        }

        public override void OnHide()
        {
            base.OnHide();
            // Mirrors OnShow, so the visualization control is hidden whenever the page is.
            this.deviceVisualizationControl.OnHide();
        }

        /// <summary>Whether the start address of an IP range lies at or below its end; false where either does not parse.</summary>
        public static bool IsRangeValid(string ipRangeStart, string ipRangeEnd)
        {
            // A text that does not parse, such as an empty or half-typed address, makes the range
            // count as invalid, so its warning picture shows.
            if (!IPAddress.TryParse(ipRangeStart, out IPAddress start) || !IPAddress.TryParse(ipRangeEnd, out IPAddress end))
            {
                return false;
            }

            byte[] startBytes = start.GetAddressBytes();
            byte[] endBytes = end.GetAddressBytes();
            for (int i = 0; i < startBytes.Length && i < endBytes.Length; i++)
            {
                if (endBytes[i] != startBytes[i])
                {
                    return endBytes[i] > startBytes[i];
                }
            }

            // Reached only when every byte of the shorter array matched: equal lengths mean the
            // same address, which counts as a valid one-address range, while unequal lengths (4
            // bytes for IPv4, 16 for IPv6) give false.
            return endBytes.Length == startBytes.Length;
        }

        private static bool IsInvalid(ParameterResultEventArgs e)
        {
            // True for null arguments, a missing result, a result with an error, or a null value;
            // every handler returns early on true, so cached fields and visibility keep their last
            // state.
            return e?.ParameterResult == null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue?.Value == null;
        }

        private void ShowSections(bool enabled)
        {
            // The header, panel2 and the three port-category panels always change together, so the
            // page shows either all of its sections or none.
            this.panelHeader.Visible = enabled;
            this.panel2.Visible = enabled;
            this.expandablePanelWellKnownPorts.Visible = enabled;
            this.expandablePanelRegisteredPorts.Visible = enabled;
            this.expandablePanelApplicationPorts.Visible = enabled;
        }

        private void ShowBlock(ParameterResultEventArgs e, Control block)
        {
            // An invalid result leaves the block as it was, rather than hiding it.
            if (!IsInvalid(e))
            {
                // Any nonzero value shows the block: 0 hides it, while 1 or 6 show it.
                // Convert.ToInt64 throws if the value cannot be converted to a number.
                block.Visible = Convert.ToInt64(e.ParameterResult.ParameterValue.Value) != 0;
            }
        }

        private void expandablePanel_ExpandedChanged(object sender, EventArgs e)
        {
            // Expanding or collapsing a panel changes its height, so the page lays out again to
            // move the controls below it.
            this.PerformLayout();
        }

        private void parameterValueComponent0x5910Sub1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (IsInvalid(e))
            {
                return;
            }

            // Only exactly 1 turns the sections on; 0, 2 or any other number hides them and stops
            // the monitor.
            bool enabled = Convert.ToInt32(e.ParameterResult.ParameterValue.Value) == 1;
            this.ShowSections(enabled);
            if (enabled)
            {
                // The monitor runs only while the sections are shown, so it is stopped whenever
                // they are hidden.
                this.parameterMonitorComponentFirewallDeactivated.Start();
            }
            else
            {
                this.parameterMonitorComponentFirewallDeactivated.Stop();
            }
        }

        private void parameterValueComponent0x5910Sub2_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (IsInvalid(e))
            {
                return;
            }

            // Caches the text so the 0x5910:3 handler can compare against it later; the check on
            // the next line uses whatever the 0x5910:3 field holds at that moment.
            this.param0x5910Sub2ValueText = e.ParameterResult.ParameterValue.ValueText;
            // The picture shows when the range is invalid, which includes the case where either
            // cached text does not parse.
            this.pictureBoxIPrange1.Visible = !IsRangeValid(this.param0x5910Sub2ValueText, this.param0x5910Sub3ValueText);
        }

        private void parameterValueComponent0x5910Sub3_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (IsInvalid(e))
            {
                return;
            }

            this.param0x5910Sub3ValueText = e.ParameterResult.ParameterValue.ValueText;
            // Same check as the 0x5910:2 handler with the roles swapped, so the warning follows
            // whichever end changed last.
            this.pictureBoxIPrange1.Visible = !IsRangeValid(this.param0x5910Sub2ValueText, this.param0x5910Sub3ValueText);
        }

        private void parameterValueComponent0x5910Sub4_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (IsInvalid(e))
            {
                return;
            }

            this.param0x5910Sub4ValueText = e.ParameterResult.ParameterValue.ValueText;
            // The second IP range pairs 0x5910:4 with 0x5910:5 and drives pictureBoxIPrange2.
            this.pictureBoxIPrange2.Visible = !IsRangeValid(this.param0x5910Sub4ValueText, this.param0x5910Sub5ValueText);
        }

        private void parameterValueComponent0x5910Sub5_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (IsInvalid(e))
            {
                return;
            }

            this.param0x5910Sub5ValueText = e.ParameterResult.ParameterValue.ValueText;
            this.pictureBoxIPrange2.Visible = !IsRangeValid(this.param0x5910Sub4ValueText, this.param0x5910Sub5ValueText);
        }

        private void parameterValueComponent0x5910Sub6_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (IsInvalid(e))
            {
                return;
            }

            this.param0x5910Sub6ValueText = e.ParameterResult.ParameterValue.ValueText;
            // The third pair, 0x5910:6 and 0x5910:7, drives pictureBoxIPrange3.
            this.pictureBoxIPrange3.Visible = !IsRangeValid(this.param0x5910Sub6ValueText, this.param0x5910Sub7ValueText);
        }

        private void parameterValueComponent0x5910Sub7_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (IsInvalid(e))
            {
                return;
            }

            this.param0x5910Sub7ValueText = e.ParameterResult.ParameterValue.ValueText;
            this.pictureBoxIPrange3.Visible = !IsRangeValid(this.param0x5910Sub6ValueText, this.param0x5910Sub7ValueText);
        }

        private void parameterValueComponent0x5910Sub8_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (IsInvalid(e))
            {
                return;
            }

            this.param0x5910Sub8ValueText = e.ParameterResult.ParameterValue.ValueText;
            // The fourth pair, 0x5910:8 and 0x5910:9, drives pictureBoxIPrange4.
            this.pictureBoxIPrange4.Visible = !IsRangeValid(this.param0x5910Sub8ValueText, this.param0x5910Sub9ValueText);
        }

        private void parameterValueComponent0x5910Sub9_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (IsInvalid(e))
            {
                return;
            }

            this.param0x5910Sub9ValueText = e.ParameterResult.ParameterValue.ValueText;
            this.pictureBoxIPrange4.Visible = !IsRangeValid(this.param0x5910Sub8ValueText, this.param0x5910Sub9ValueText);
        }

        private void parameterValueComponent0x5913Sub8_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (IsInvalid(e))
            {
                return;
            }

            // Convert.ToUInt16 throws OverflowException for a value below 0 or above 65535, so a
            // port outside that range never reaches the cached field.
            this.param0x5913Sub8Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
            // The warning shows only when the end is strictly below the start: 8080 to 80 shows
            // it, while 80 to 80 does not.
            this.pictureBoxPortRange1.Visible = this.param0x5913Sub9Value < this.param0x5913Sub8Value;
        }

        private void parameterValueComponent0x5913Sub9_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (IsInvalid(e))
            {
                return;
            }

            this.param0x5913Sub9Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
            // The end-port handler repeats the same comparison, so the warning follows whichever
            // end was reported last.
            this.pictureBoxPortRange1.Visible = this.param0x5913Sub9Value < this.param0x5913Sub8Value;
        }

        private void parameterValueComponent0x5913Sub18_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (IsInvalid(e))
            {
                return;
            }

            this.param0x5913Sub18Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
            // Port ranges come in pairs of subindexes N8 and N9: 18 and 19 here drive
            // pictureBoxPortRange2, and 28/29 and 38/39 drive pictures 3 and 4.
            this.pictureBoxPortRange2.Visible = this.param0x5913Sub19Value < this.param0x5913Sub18Value;
        }

        private void parameterValueComponent0x5913Sub19_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (IsInvalid(e))
            {
                return;
            }

            this.param0x5913Sub19Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
            this.pictureBoxPortRange2.Visible = this.param0x5913Sub19Value < this.param0x5913Sub18Value;
        }

        private void parameterValueComponent0x5913Sub28_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (IsInvalid(e))
            {
                return;
            }

            this.param0x5913Sub28Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
            this.pictureBoxPortRange3.Visible = this.param0x5913Sub29Value < this.param0x5913Sub28Value;
        }

        private void parameterValueComponent0x5913Sub29_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (IsInvalid(e))
            {
                return;
            }

            this.param0x5913Sub29Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
            this.pictureBoxPortRange3.Visible = this.param0x5913Sub29Value < this.param0x5913Sub28Value;
        }

        private void parameterValueComponent0x5913Sub38_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (IsInvalid(e))
            {
                return;
            }

            this.param0x5913Sub38Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
            this.pictureBoxPortRange4.Visible = this.param0x5913Sub39Value < this.param0x5913Sub38Value;
        }

        private void parameterValueComponent0x5913Sub39_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (IsInvalid(e))
            {
                return;
            }

            this.param0x5913Sub39Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
            this.pictureBoxPortRange4.Visible = this.param0x5913Sub39Value < this.param0x5913Sub38Value;
        }

        private void parameterValueComponent0x5911Sub3_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Each block handler maps subindex N3 to the panel with suffix nN; Sub3 gives n0, so
            // this panel follows the 0x5911:3 entry.
            this.ShowBlock(e, this.panel0x5911n0);
        }

        private void parameterValueComponent0x5911Sub33_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Sub33 gives panel n3 of object 0x5911, following the same N3-to-nN rule.
            this.ShowBlock(e, this.panel0x5911n3);
        }

        private void parameterValueComponent0x5911Sub53_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowBlock(e, this.panel0x5911n5);
        }

        private void parameterValueComponent0x5912Sub3_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Object 0x5912 uses the same mapping; Sub3 shows or hides panel0x5912n0.
            this.ShowBlock(e, this.panel0x5912n0);
        }

        private void parameterValueComponent0x5912Sub13_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowBlock(e, this.panel0x5912n1);
        }

        private void parameterValueComponent0x5912Sub33_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowBlock(e, this.panel0x5912n3);
        }

        private void parameterValueComponent0x5912Sub43_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowBlock(e, this.panel0x5912n4);
        }

        private void parameterValueComponent0x5912Sub53_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowBlock(e, this.panel0x5912n5);
        }

        private void parameterValueComponent0x5912Sub63_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowBlock(e, this.panel0x5912n6);
        }

        private void parameterValueComponent0x5912Sub73_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowBlock(e, this.panel0x5912n7);
        }

        private void parameterValueComponent0x5912Sub93_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Sub93 gives panel n9, because the tens digit of the subindex picks the block.
            this.ShowBlock(e, this.panel0x5912n9);
        }

        private void parameterValueComponent0x5912Sub103_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Subindexes of 100 or more keep the rule: 103 gives n10 and 153 gives n15.
            this.ShowBlock(e, this.panel0x5912n10);
        }

        private void parameterValueComponent0x5912Sub133_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowBlock(e, this.panel0x5912n13);
        }

        private void parameterValueComponent0x5912Sub153_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowBlock(e, this.panel0x5912n15);
        }

        private void parameterValueComponent0x5913Sub3_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Object 0x5913 follows the same rule, and its blocks also hold the port pairs handled
            // above under subindexes N8 and N9.
            this.ShowBlock(e, this.panel0x5913n0);
        }

        private void parameterValueComponent0x5913Sub13_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowBlock(e, this.panel0x5913n1);
        }

        private void parameterValueComponent0x5913Sub23_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowBlock(e, this.panel0x5913n2);
        }

        private void parameterValueComponent0x5913Sub33_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Sub33 gives panel0x5913n3; like every block handler, it leaves the panel unchanged
            // when the result is invalid.
            this.ShowBlock(e, this.panel0x5913n3);
        }
    }
}
