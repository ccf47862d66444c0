/*
 * Turns stored integer values of the 0x2118 parameters into what is shown for terminal X831 and
 * X832: pin label texts, and whether an LED or a plain label is visible. SetTerminalX831IO reads
 * five stored fields (_001, _016, _017, _046, _061). It picks the first branch whose conditions
 * match, then sets the Pin1, Pin3 and Pin5 labels and calls SetTerminalX831LED for pins 2 and 4.
 * The ParameterResultNotified handlers run the other way: each checks an incoming result, stores
 * it as an int in its own field, and then redraws X832 through SetTerminalX832IO.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;

using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.ParameterToolbox;

namespace Lanrovel.AddIn.Devicei500.SafetyDiagnosis
{
    public partial class SafetyDiagnosisControl : UserControl, IAddInControl
    {


        #region

        /// <summary>
        /// Has no parameters and returns nothing; it reads only the five stored X831 fields, so any
        /// field must be assigned before this is called or the display shows the old value. The
        /// chain is ordered and the first match wins. The branches fall into groups: all zero, then
        /// _001 in 1..3, then _016/_017 combinations with _061 = 0, then the same with _046 = 1 or
        /// _061 = 1. Some branches leave a field untested, so that field does not affect them.
        /// </summary>
        private void SetTerminalX831IO()
        {
            // Everything zero means nothing is configured: both LEDs are hidden, their labels are
            // shown instead, and every pin reads n.c.
            if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 0 && this._parameter_0x2118_017_value == 0 && this._parameter_0x2118_046_value == 0 && this._parameter_0x2118_061_value == 0)
            {
                this.SetTerminalX831LED(false, false);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 1 && this._parameter_0x2118_016_value == 0 && this._parameter_0x2118_017_value == 0 && this._parameter_0x2118_046_value == 0)
            {
                // _001 = 1 with _016, _017 and _046 all zero puts CLA1 on pin 1 and CLB1 on pin 5.
                // _061 is not tested in this group, so it has no effect here. Any nonzero _001 in
                // this group shows both LEDs.
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_CLA1;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_CLB1;
            }
            else if (this._parameter_0x2118_001_value == 2 && this._parameter_0x2118_016_value == 0 && this._parameter_0x2118_017_value == 0 && this._parameter_0x2118_046_value == 0)
            {
                // _001 = 2 still shows both LEDs and GND on pin 3, but pins 1 and 5 read n.c.
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 3 && this._parameter_0x2118_016_value == 0 && this._parameter_0x2118_017_value == 0 && this._parameter_0x2118_046_value == 0)
            {
                // _001 = 3 shows 24V on pin 1 only; pin 5 stays n.c.
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 1 && this._parameter_0x2118_017_value == 0 && this._parameter_0x2118_061_value == 0)
            {
                // From here to the _046 = 1 case, _061 = 0, and _016 and _017 each drive one side.
                // The LED for pin 2 is on when _016 ≠ 0, and the LED for pin 4 when _017 ≠ 0. Pin
                // 1 follows _016 (1 → CLA1, 2 → n.c., 3 → 24V) and pin 5 follows _017 (1 → CLB1, 2
                // → n.c., 3 → 24V). _046 is not tested in these branches. Example: _016 = 1, _017
                // = 0 gives LED(true,false), CLA1/GND/n.c.
                this.SetTerminalX831LED(true, false);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_CLA1;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 2 && this._parameter_0x2118_017_value == 0 && this._parameter_0x2118_061_value == 0)
            {
                this.SetTerminalX831LED(true, false);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 3 && this._parameter_0x2118_017_value == 0 && this._parameter_0x2118_061_value == 0)
            {
                this.SetTerminalX831LED(true, false);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 0 && this._parameter_0x2118_017_value == 1 && this._parameter_0x2118_061_value == 0)
            {
                // Only _017 set: the pin 2 LED is hidden and the pin 4 LED is shown, with CLB1 on
                // pin 5.
                this.SetTerminalX831LED(false, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_CLB1;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 1 && this._parameter_0x2118_017_value == 1 && this._parameter_0x2118_061_value == 0)
            {
                // Both set to 1 combines the two single cases: both LEDs, CLA1 on pin 1, CLB1 on
                // pin 5.
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_CLA1;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_CLB1;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 2 && this._parameter_0x2118_017_value == 1 && this._parameter_0x2118_061_value == 0)
            {
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_CLB1;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 3 && this._parameter_0x2118_017_value == 1 && this._parameter_0x2118_061_value == 0)
            {
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_CLB1;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 0 && this._parameter_0x2118_017_value == 2 && this._parameter_0x2118_061_value == 0)
            {
                // _017 = 2 lights the pin 4 LED while pin 5 still reads n.c., the same as _016 = 2
                // does for pin 1.
                this.SetTerminalX831LED(false, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 1 && this._parameter_0x2118_017_value == 2 && this._parameter_0x2118_061_value == 0)
            {
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_CLA1;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 2 && this._parameter_0x2118_017_value == 2 && this._parameter_0x2118_061_value == 0)
            {
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 3 && this._parameter_0x2118_017_value == 2 && this._parameter_0x2118_061_value == 0)
            {
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 0 && this._parameter_0x2118_017_value == 3 && this._parameter_0x2118_061_value == 0)
            {
                // _017 = 3 puts 24V on pin 5, matching the way _016 = 3 puts 24V on pin 1.
                this.SetTerminalX831LED(false, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_24V;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 1 && this._parameter_0x2118_017_value == 3 && this._parameter_0x2118_061_value == 0)
            {
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_CLA1;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_24V;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 2 && this._parameter_0x2118_017_value == 3 && this._parameter_0x2118_061_value == 0)
            {
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_24V;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 3 && this._parameter_0x2118_017_value == 3 && this._parameter_0x2118_061_value == 0)
            {
                // Both at 3 gives 24V on both outer pins. The _061 = 1 branch for this pair gives
                // the same display, because swapping two equal texts changes nothing.
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_24V;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 0 && this._parameter_0x2118_017_value == 0 && this._parameter_0x2118_046_value == 1 && this._parameter_0x2118_061_value == 0)
            {
                // Reached only when _046 = 1 and every other field is 0, because earlier branches
                // need either _046 = 0 or a nonzero _001/_016/_017. The result is the same all-off
                // display as the first branch.
                this.SetTerminalX831LED(false, false);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 1 && this._parameter_0x2118_016_value == 0 && this._parameter_0x2118_017_value == 0 && this._parameter_0x2118_046_value == 1)
            {
                // With _046 = 1, _001 = 1 swaps the outer pins compared with _046 = 0: CLB1 on pin
                // 1 and CLA1 on pin 5. _061 is again not tested.
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_CLB1;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_CLA1;
            }
            else if (this._parameter_0x2118_001_value == 2 && this._parameter_0x2118_016_value == 0 && this._parameter_0x2118_017_value == 0 && this._parameter_0x2118_046_value == 1)
            {
                // _001 = 2 gives the same display whether _046 is 0 or 1.
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 3 && this._parameter_0x2118_016_value == 0 && this._parameter_0x2118_017_value == 0 && this._parameter_0x2118_046_value == 1)
            {
                // _001 = 3 also matches its _046 = 0 case. _046 changes the display only when _001
                // = 1.
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 1 && this._parameter_0x2118_017_value == 0 && this._parameter_0x2118_061_value == 1)
            {
                // From here on _061 = 1, which swaps the outer pins. _016 now drives pin 5 (1 →
                // CLA1, 3 → 24V) and _017 drives pin 1 (1 → CLB1, 3 → 24V). The LED rule is
                // unchanged: pin 2 follows _016 and pin 4 follows _017. Example: _016 = 3, _017 =
                // 0, _061 = 1 gives LED(true,false), n.c./GND/24V.
                this.SetTerminalX831LED(true, false);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_CLA1;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 2 && this._parameter_0x2118_017_value == 0 && this._parameter_0x2118_061_value == 1)
            {
                this.SetTerminalX831LED(true, false);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 3 && this._parameter_0x2118_017_value == 0 && this._parameter_0x2118_061_value == 1)
            {
                this.SetTerminalX831LED(true, false);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_24V;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 0 && this._parameter_0x2118_017_value == 1 && this._parameter_0x2118_061_value == 1)
            {
                // _017 = 1 alone, swapped, shows the pin 4 LED but puts CLB1 on pin 1 rather than
                // pin 5.
                this.SetTerminalX831LED(false, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_CLB1;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 1 && this._parameter_0x2118_017_value == 1 && this._parameter_0x2118_061_value == 1)
            {
                // Both at 1, swapped: CLB1 on pin 1 and CLA1 on pin 5, the mirror of the _061 = 0
                // case.
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_CLB1;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_CLA1;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 2 && this._parameter_0x2118_017_value == 1 && this._parameter_0x2118_061_value == 1)
            {
                // _016 = 2 leaves pin 5 at n.c. while _017 = 1 still puts CLB1 on pin 1.
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_CLB1;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 3 && this._parameter_0x2118_017_value == 1 && this._parameter_0x2118_061_value == 1)
            {
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_CLB1;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_24V;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 0 && this._parameter_0x2118_017_value == 2 && this._parameter_0x2118_061_value == 1)
            {
                // _017 = 2 lights the pin 4 LED, but both outer pins read n.c.
                this.SetTerminalX831LED(false, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 1 && this._parameter_0x2118_017_value == 2 && this._parameter_0x2118_061_value == 1)
            {
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_CLA1;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 2 && this._parameter_0x2118_017_value == 2 && this._parameter_0x2118_061_value == 1)
            {
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 3 && this._parameter_0x2118_017_value == 2 && this._parameter_0x2118_061_value == 1)
            {
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_n_c;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_24V;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 0 && this._parameter_0x2118_017_value == 3 && this._parameter_0x2118_061_value == 1)
            {
                // _017 = 3, swapped, puts 24V on pin 1, even though only the pin 4 LED is lit.
                this.SetTerminalX831LED(false, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 1 && this._parameter_0x2118_017_value == 3 && this._parameter_0x2118_061_value == 1)
            {
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_CLA1;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 2 && this._parameter_0x2118_017_value == 3 && this._parameter_0x2118_061_value == 1)
            {
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_n_c;
            }
            else if (this._parameter_0x2118_001_value == 0 && this._parameter_0x2118_016_value == 3 && this._parameter_0x2118_017_value == 3 && this._parameter_0x2118_061_value == 1)
            {
                // Both at 3 gives the same texts as the unswapped case.
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.Text_24V;
                this.Label_Pin3_Safe_InputOne.Text = Strings.TextGND;
                this.Label_Pin5_Safe_InputOne.Text = Strings.Text_24V;
            }
            else
            {
                // Catches every state that matched no branch: a value outside 0..3, _061 not 0 or
                // 1, _001 nonzero together with _016 or _017, or _001 nonzero with _046 outside
                // 0..1. It also catches _061 = 1 with all other fields 0, since the all-zero
                // branch needs _061 = 0. Both LEDs are shown and the labels list every possible
                // text.
                this.SetTerminalX831LED(true, true);
                this.Label_Pin1_Safe_InputOne.Text = Strings.text_CLA1_CLB1_24V_N_C;
                this.Label_Pin3_Safe_InputOne.Text = Strings.Text_GND_N_C;
                this.Label_Pin5_Safe_InputOne.Text = Strings.text_CLA1_CLB1_24V_N_C;
            }
        }

        /// <summary>
        /// The first argument controls pin 2 and the second controls pin 4. Each argument shows its
        /// LED control and hides the text label in the same place.
        /// </summary>
        private void SetTerminalX831LED(bool led_0x211B_000_Bit0, bool led_0x211B_000_Bit1)
        {
            // The LED and the label take opposite Visible values, so exactly one of the pair is
            // shown at any time.
            this.ledControl_Pin2_Safe_Input1.Visible = led_0x211B_000_Bit0;
            this.Label_Pin2_Safe_InputOne.Visible = !led_0x211B_000_Bit0;

            this.ledControlPin4_Safe_Input1.Visible = led_0x211B_000_Bit1;
            this.Label_Pin4_Safe_InputOne.Visible = !led_0x211B_000_Bit1;
        }

        /// <summary>
        /// Runs when the parameter component reports a result for 0x2118 sub 002. It validates the
        /// result, stores it in _parameter_0x2118_002_value, and redraws X832.
        /// </summary>
        private void parameterValueComponent_0x2118_002_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Stops on a missing event, a missing result, an error flag or a null value. The
            // stored field then keeps its last good value and the display is not redrawn.
            if (e is null || e.ParameterResult is null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue is null || e.ParameterResult.ParameterValue.Value is null)
            {
                return;
            }

            // Convert.ToInt32 accepts boxed numbers or numeric strings; InvariantCulture makes
            // string parsing the same in every locale. A value that cannot be converted throws
            // here, before the field changes.
            this._parameter_0x2118_002_value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            // The refresh runs after the field is assigned, so SetTerminalX832IO reads the new
            // value. Calling it first would show the previous state.
            this.SetTerminalX832IO();
        }

        /// <summary>
        /// Same flow as the 002 handler, for sub 018: validate, store in
        /// _parameter_0x2118_018_value, then redraw X832.
        /// </summary>
        private void parameterValueComponent_0x2118_018_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e is null || e.ParameterResult is null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue is null || e.ParameterResult.ParameterValue.Value is null)
            {
                return;
            }

            this._parameter_0x2118_018_value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            this.SetTerminalX832IO();
        }

        /// <summary>
        /// Same flow for sub 019. A rejected result leaves _parameter_0x2118_019_value unchanged.
        /// </summary>
        private void parameterValueComponent_0x2118_019_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e is null || e.ParameterResult is null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue is null || e.ParameterResult.ParameterValue.Value is null)
            {
                return;
            }

            this._parameter_0x2118_019_value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            this.SetTerminalX832IO();
        }
        /// <summary>
        /// Stores into _parameter_0x2118_047_value; the handler name spells the index as 47.
        /// </summary>
        private void parameterValueComponent0x2118_47_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e is null || e.ParameterResult is null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue is null || e.ParameterResult.ParameterValue.Value is null)
            {
                return;
            }

            // The assignment must come before the redraw on the next line for the new value to be
            // shown.
            this._parameter_0x2118_047_value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            this.SetTerminalX832IO();
        }
        /// <summary>
        /// Stores into _parameter_0x2118_063_value; the handler name spells the index as 63. It
        /// uses the same guard and conversion as the other handlers.
        /// </summary>
        private void parameterValueComponent0x2118_63_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e is null || e.ParameterResult is null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue is null || e.ParameterResult.ParameterValue.Value is null)
            {
                return;
            }

            // If conversion throws, the field keeps its previous value and SetTerminalX832IO is
            // not called.
            this._parameter_0x2118_063_value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            this.SetTerminalX832IO();
        }



        #endregion
    }
}
