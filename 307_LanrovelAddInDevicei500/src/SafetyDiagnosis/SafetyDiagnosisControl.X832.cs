// Written for the build: the X832 half of the page's terminal display, which no part holds. It is the twin of
// SetTerminalX831IO (SafetyDiagnosisControl.X831.cs) for the second safe input: 0x2118:2/18/19/47/63 in place of
// 0x2118:1/16/17/46/61, the InputTwo labels and the Input2 LEDs.
using Lanrovel.Gui.ParameterToolbox;

namespace Lanrovel.AddIn.Devicei500.SafetyDiagnosis
{
    public partial class SafetyDiagnosisControl
    {
        /// <summary>
        /// Chooses the LED states and the pin 1, 3 and 5 labels of terminal X832 from the cached
        /// values of 0x2118 subindices 2, 18, 19, 47 and 63. It runs one if/else chain in which the
        /// first matching branch wins. Subindex 2 alone drives both LEDs, 18 drives the first LED
        /// and pin 1, and 19 drives the second LED and pin 5. 63 set to 1 swaps the pins those two
        /// write to, and 47 set to 1 swaps CLA1 and CLB1 only for subindex 2 value 1. Any
        /// combination not listed falls through to the final branch.
        /// </summary>
        private void SetTerminalX832IO()
        {
            // Without this branch the all-zero case would match none of the later ones, because
            // each needs 2, 18, 19 or 47 nonzero. It would then fall to the final branch with its
            // combined labels.
            if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 0 && this._parameter_0x2118_019_value == 0 && this._parameter_0x2118_047_value == 0 && this._parameter_0x2118_063_value == 0)
            {
                // With nothing set, pins 2 and 4 show their labels instead of LEDs and all three
                // pins read n.c. Apart from the final branch, this branch and the one where only
                // 47 is 1 are the only places where pin 3 is not GND.
                this.SetTerminalX832LED(false, false);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 1 && this._parameter_0x2118_018_value == 0 && this._parameter_0x2118_019_value == 0 && this._parameter_0x2118_047_value == 0)
            {
                // Subindex 2 values 1 to 3 take this branch and the next two only while 18, 19 and
                // 47 are zero. 63 is not checked, so it has no effect on these three. If 18 or 19
                // is also nonzero, no branch matches and the chain ends in the final branch.
                this.SetTerminalX832LED(true, true);
                // Both LEDs light for all three values. Value 1 puts CLA1 on pin 1 and CLB1 on pin
                // 5, value 2 leaves both pins n.c., and value 3 puts 24V on pin 1 only.
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_CLA1;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_CLB1;
            }
            else if (this._parameter_0x2118_002_value == 2 && this._parameter_0x2118_018_value == 0 && this._parameter_0x2118_019_value == 0 && this._parameter_0x2118_047_value == 0)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 3 && this._parameter_0x2118_018_value == 0 && this._parameter_0x2118_019_value == 0 && this._parameter_0x2118_047_value == 0)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 1 && this._parameter_0x2118_019_value == 0 && this._parameter_0x2118_063_value == 0)
            {
                // From here until the branch where only 47 is 1, subindex 2 must be 0 and 63 must
                // be 0, but 47 is not checked. So 47 = 1 still lands in these branches whenever 18
                // or 19 is nonzero.
                this.SetTerminalX832LED(true, false);
                // Subindex 18 alone lights only the first LED, and its value picks pin 1: 1 gives
                // CLA1, 2 gives n.c. and 3 gives 24V, with pin 5 left n.c.
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_CLA1;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 2 && this._parameter_0x2118_019_value == 0 && this._parameter_0x2118_063_value == 0)
            {
                this.SetTerminalX832LED(true, false);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 3 && this._parameter_0x2118_019_value == 0 && this._parameter_0x2118_063_value == 0)
            {
                this.SetTerminalX832LED(true, false);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 0 && this._parameter_0x2118_019_value == 1 && this._parameter_0x2118_063_value == 0)
            {
                // Subindex 19 alone lights only the second LED and sets pin 5, with value 1 giving
                // CLB1. Values 2 and 3 follow below as n.c. and 24V, mirroring what 18 does on pin
                // 1.
                this.SetTerminalX832LED(false, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_CLB1;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 1 && this._parameter_0x2118_019_value == 1 && this._parameter_0x2118_063_value == 0)
            {
                // With both 18 and 19 nonzero both LEDs light and the pins combine the
                // single-value cases. For example, 18 = 3 and 19 = 1 gives 24V on pin 1 and CLB1
                // on pin 5, and 18 = 3 with 19 = 3 puts 24V on both.
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_CLA1;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_CLB1;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 2 && this._parameter_0x2118_019_value == 1 && this._parameter_0x2118_063_value == 0)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_CLB1;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 3 && this._parameter_0x2118_019_value == 1 && this._parameter_0x2118_063_value == 0)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_CLB1;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 0 && this._parameter_0x2118_019_value == 2 && this._parameter_0x2118_063_value == 0)
            {
                // 19 = 2 with 18 = 0 still lights the second LED though pin 5 reads n.c., just as
                // 18 = 2 lights the first LED while pin 1 reads n.c.
                this.SetTerminalX832LED(false, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 1 && this._parameter_0x2118_019_value == 2 && this._parameter_0x2118_063_value == 0)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_CLA1;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 2 && this._parameter_0x2118_019_value == 2 && this._parameter_0x2118_063_value == 0)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 3 && this._parameter_0x2118_019_value == 2 && this._parameter_0x2118_063_value == 0)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 0 && this._parameter_0x2118_019_value == 3 && this._parameter_0x2118_063_value == 0)
            {
                this.SetTerminalX832LED(false, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_24V;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 1 && this._parameter_0x2118_019_value == 3 && this._parameter_0x2118_063_value == 0)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_CLA1;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_24V;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 2 && this._parameter_0x2118_019_value == 3 && this._parameter_0x2118_063_value == 0)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_24V;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 3 && this._parameter_0x2118_019_value == 3 && this._parameter_0x2118_063_value == 0)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_24V;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 0 && this._parameter_0x2118_019_value == 0 && this._parameter_0x2118_047_value == 1 && this._parameter_0x2118_063_value == 0)
            {
                // Subindex 47 set to 1 with every other value zero gives the same idle display as
                // the all-zero case. If 63 is also 1 this branch is skipped and the chain ends in
                // the final branch.
                this.SetTerminalX832LED(false, false);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 1 && this._parameter_0x2118_018_value == 0 && this._parameter_0x2118_019_value == 0 && this._parameter_0x2118_047_value == 1)
            {
                // Subindex 2 = 1 with 47 = 1 swaps the pin 1 and pin 5 labels of the 47 = 0 case,
                // putting CLB1 on pin 1 and CLA1 on pin 5. Values 2 and 3 below show the same
                // labels as with 47 = 0, so 47 changes only value 1.
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_CLB1;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_CLA1;
            }
            else if (this._parameter_0x2118_002_value == 2 && this._parameter_0x2118_018_value == 0 && this._parameter_0x2118_019_value == 0 && this._parameter_0x2118_047_value == 1)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 3 && this._parameter_0x2118_018_value == 0 && this._parameter_0x2118_019_value == 0 && this._parameter_0x2118_047_value == 1)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 1 && this._parameter_0x2118_019_value == 0 && this._parameter_0x2118_063_value == 1)
            {
                // Subindex 63 = 1 repeats the 63 = 0 table with pins 1 and 5 exchanged: 18 now
                // sets pin 5 and 19 sets pin 1. The LEDs still follow 18 for the first and 19 for
                // the second. For example, 18 = 1 gives CLA1 on pin 5 here instead of on pin 1.
                this.SetTerminalX832LED(true, false);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_CLA1;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 2 && this._parameter_0x2118_019_value == 0 && this._parameter_0x2118_063_value == 1)
            {
                this.SetTerminalX832LED(true, false);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 3 && this._parameter_0x2118_019_value == 0 && this._parameter_0x2118_063_value == 1)
            {
                this.SetTerminalX832LED(true, false);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_24V;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 0 && this._parameter_0x2118_019_value == 1 && this._parameter_0x2118_063_value == 1)
            {
                this.SetTerminalX832LED(false, true);
                // 19 = 1 with 63 = 1 puts CLB1 on pin 1, while the second LED, not the first, is
                // the one that lights.
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_CLB1;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 1 && this._parameter_0x2118_019_value == 1 && this._parameter_0x2118_063_value == 1)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_CLB1;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_CLA1;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 2 && this._parameter_0x2118_019_value == 1 && this._parameter_0x2118_063_value == 1)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_CLB1;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 3 && this._parameter_0x2118_019_value == 1 && this._parameter_0x2118_063_value == 1)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_CLB1;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_24V;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 0 && this._parameter_0x2118_019_value == 2 && this._parameter_0x2118_063_value == 1)
            {
                this.SetTerminalX832LED(false, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 1 && this._parameter_0x2118_019_value == 2 && this._parameter_0x2118_063_value == 1)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_CLA1;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 2 && this._parameter_0x2118_019_value == 2 && this._parameter_0x2118_063_value == 1)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 3 && this._parameter_0x2118_019_value == 2 && this._parameter_0x2118_063_value == 1)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_24V;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 0 && this._parameter_0x2118_019_value == 3 && this._parameter_0x2118_063_value == 1)
            {
                this.SetTerminalX832LED(false, true);
                // 19 = 3 puts 24V on pin 1 here, where with 63 = 0 it went to pin 5, and only the
                // second LED lights.
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 1 && this._parameter_0x2118_019_value == 3 && this._parameter_0x2118_063_value == 1)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_CLA1;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 2 && this._parameter_0x2118_019_value == 3 && this._parameter_0x2118_063_value == 1)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_002_value == 0 && this._parameter_0x2118_018_value == 3 && this._parameter_0x2118_019_value == 3 && this._parameter_0x2118_063_value == 1)
            {
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.Text_24V;
            }
            else
            {
                // Every combination the chain does not list ends here. Examples are any value
                // above 3, subindex 2 nonzero together with 18 or 19, 47 at a value other than 0
                // or 1 while 2 is nonzero, or 63 = 1 with 2, 18 and 19 all zero. Both LEDs are
                // shown and the three pins get the combined texts instead of a single option.
                this.SetTerminalX832LED(true, true);
                this.Label_Pin1_Safe_InputTwo.Text = Strings.text_CLA1_CLB1_24V_N_C;
                this.Label_Pin3_Safe_InputTwo.Text = Strings.Text_GND_N_C;
                this.Label_Pin5_Safe_InputTwo.Text = Strings.text_CLA1_CLB1_24V_N_C;
            }
        }

        /// <summary>
        /// Each flag shows the LED control of its pin and hides the label of the same pin, so pin 2
        /// and pin 4 each display exactly one of the two. In SetTerminalX832IO the first flag is
        /// true when 18 or 2 is nonzero, and the second when 19 or 2 is nonzero.
        /// </summary>
        private void SetTerminalX832LED(bool led_0x211B_000_Bit2, bool led_0x211B_000_Bit3)
        {
            this.ledControl_Pin2_Safe_Input2.Visible = led_0x211B_000_Bit2;
            this.Label_Pin2_Safe_InputTwo.Visible = !led_0x211B_000_Bit2;

            this.ledControl_Pin4_Safe_Input2.Visible = led_0x211B_000_Bit3;
            this.Label_Pin4_Safe_InputTwo.Visible = !led_0x211B_000_Bit3;
        }

        /// <summary>
        /// The error code (0x603F) is shown, not edited, on the diagnosis page: the page takes the editor
        /// request, so the field opens no editor.
        /// </summary>
        private void parameterControl_0x603F_000_ShowParameterEditor(object sender, ParameterEditorEventArgs e)
        {
            // The request is marked handled on every call, with no check of the sender or the
            // event data.
            e.Handled = true;
        }
    }
}
