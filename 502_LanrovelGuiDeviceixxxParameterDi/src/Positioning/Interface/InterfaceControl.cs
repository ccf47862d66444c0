// Written for the build: the main part of the interface page, whose designer part (the layout in
// InitializeComponent) is all the first commit holds. It creates the page from that layout and
// declares the controls the layout fills.
using Lanrovel.Gui.ParameterDialogs;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Positioning.Interface
{
    public partial class InterfaceControl : ParameterDialogBase
    {
        /// <summary>
        /// Holds the page's non-control components; Dispose releases it only when it is non-null,
        /// so it can stay null if nothing is ever added to it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBoxInterface;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        /// <summary>
        /// Checkboxes for bits 6 down to 2 of sub-index 1. Bit 1 of the same sub-index is declared
        /// further down, and bit 0 is declared under the 0x5030 name rather than 0x50xx.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub1Bit6;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub1Bit5;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub1Bit4;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub1Bit3;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub1Bit2;
        /// <summary>
        /// Switch pictures numbered 126 down to 122; 121, 10 and 11 are declared elsewhere in this
        /// list. No method in this class changes them, so what they show comes from the layout
        /// alone.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBoxSwitch126;
        private System.Windows.Forms.PictureBox pictureBoxSwitch125;
        private System.Windows.Forms.PictureBox pictureBoxSwitch124;
        private System.Windows.Forms.PictureBox pictureBoxSwitch123;
        private System.Windows.Forms.PictureBox pictureBoxSwitch122;
        /// <summary>
        /// Parameter controls for sub-indices 16, 15, 14, 23 and 12, with 11, 110 and 10 declared
        /// later. Nothing in this class reads them, so each works only through what the layout sets
        /// on it.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x50xxSub16;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x50xxSub15;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x50xxSub14;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x50xxSub23;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x50xxSub12;
        private System.Windows.Forms.PictureBox pictureBoxSwitch10;
        /// <summary>
        /// Thirty-two checkboxes for sub-index 110, one per bit from 31 down to 0. The two lowest
        /// bits carry 0x5030 in their names and the other thirty carry 0x50xx, so a search by one
        /// prefix finds only part of the set.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit31;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit30;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit29;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit28;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit27;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit26;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit25;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit24;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit23;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit22;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit21;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit20;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit19;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit18;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit17;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit16;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit15;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit14;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit13;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit12;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit11;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit10;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit9;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit8;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit7;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit6;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit5;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit4;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit3;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub110Bit2;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5030Sub110Bit1;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5030Sub110Bit0;
        /// <summary>
        /// Thirty-two LEDs for sub-index 110, bits 31 down to 0. They match the checkbox set above
        /// bit for bit, so a change to the bit range of one set should be made to the other as
        /// well.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit31;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit30;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit29;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit28;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit27;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit26;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit25;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit24;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit23;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit22;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit21;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit20;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit19;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit18;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit17;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit16;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit15;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit14;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit13;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit12;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit11;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit10;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit9;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit8;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit7;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit6;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit5;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit4;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit3;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit2;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit1;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub110Bit0;
        /// <summary>
        /// Thirty-two checkboxes for sub-index 10, bits 31 down to 0. Unlike the sub-index 110 set,
        /// all of them use the 0x50xx name.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit31;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit30;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit29;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit28;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit27;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit26;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit25;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit24;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit23;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit22;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit21;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit20;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit19;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit18;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit17;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit16;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit15;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit14;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit13;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit12;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit11;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit10;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit9;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit8;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit7;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit6;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit5;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit4;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit3;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit2;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit1;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub10Bit0;
        /// <summary>
        /// Thirty-two LEDs for sub-index 10, bits 31 down to 0, paired by bit number with the
        /// sub-index 10 checkboxes above.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit31;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit30;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit29;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit28;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit27;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit26;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit25;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit24;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit23;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit22;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit21;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit20;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit19;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit18;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit17;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit16;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit15;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit14;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit13;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit12;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit11;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit10;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit9;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit8;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit7;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit6;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit5;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit4;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit3;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit2;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit1;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x50xxSub10Bit0;
        /// <summary>
        /// The only checkbox for sub-index 101, covering bit 0, under the 0x5030 name.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5030Sub101Bit0;
        /// <summary>
        /// Whole-value controls for sub-indices 110 and 10, the same two sub-indices that the
        /// bitwise checkbox and LED sets above cover.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x50xxSub110;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5030Sub10;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5030Sub1Bit0;
        private System.Windows.Forms.PictureBox pictureBoxSwitch11;
        /// <summary>
        /// Value components for sub-indices 1 and 101. Their results reach the two handlers below,
        /// which do nothing with them.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x50xxSub1;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x50xxSub101;
        private System.Windows.Forms.Label label1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x50xxSub11;
        private System.Windows.Forms.PictureBox pictureBoxSwitch121;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x50xxSub1Bit1;
        /// <summary>
        /// Three controls under the 500A name for sub-indices 11, 10 and 12. Field order does not
        /// set the draw order or tab order on the page; WinForms takes those from the order
        /// controls are added and from their TabIndex values.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl500ASub11;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl500ASub10;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl500ASub12;

        /// <summary>
        /// Builds the page entirely from the layout and adds no state or event wiring of its own.
        /// </summary>
        public InterfaceControl()
        {
            // Until this call returns, every control field above is null. Any code added to the
            // constructor that touches a control has to come after this line.
            this.InitializeComponent();
        }

        // The layout feeds these from the parameters 0x5030:1 and :101; no part holds what the page
        // does with them beyond what its monitor already shows.
        private void parameterValueComponent0x50xxSub1_ParameterResultNotified(object sender, Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
        }

        /// <summary>
        /// Has an empty body, like the handler above. If the layout subscribes this method by name,
        /// removing or renaming it stops the build, so it stays even though it does nothing.
        /// </summary>
        private void parameterValueComponent0x50xxSub101_ParameterResultNotified(object sender, Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
        }

        /// <summary>
        /// Follows the standard WinForms dispose pattern. disposing is true on an explicit Dispose
        /// call and false from the finalizer, and only the true case may touch other managed
        /// objects.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Both checks are needed. On the finalizer path, other managed objects may already
            // have been collected, and components is null whenever no container was created.
            if (disposing && this.components != null)
            {
                // Disposing the container disposes each component that was added to it.
                this.components.Dispose();
            }

            // Runs on both paths and after the container, so the base class and the Control chain
            // still release the window handle and dispose the child controls in Controls.
            base.Dispose(disposing);
        }
    }
}
