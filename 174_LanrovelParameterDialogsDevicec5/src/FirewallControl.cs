/*
 * Declares a Windows Forms dialog control, derived from ParameterDialogBase, whose state is the
 * set of labels, panels, picture boxes, a tooltip and parameter widgets held in the fields below.
 * The widget fields form named groups tagged 0x5910, 0x5911, 0x5912 and 0x5913, and each tag is
 * followed by sub-numbers that repeat in a regular pattern. Beside the widgets sit eight string
 * fields and eight ushort fields whose suffixes match some of the value components. The
 * constructor's only step is InitializeComponent, and every field is null, or 0 for the ushorts,
 * until something assigns it.
 */
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;
using Lanrovel.Gui.ParameterToolbox;
using System.Windows.Forms;
using System.ComponentModel;
using Lanrovel.Common;
using Lanrovel.Gui.OpcUaServerDialogs.Controls;
using Lanrovel.GuiToolbox;
using Lanrovel.ParameterDialogs.Devicec500.Common;

namespace Lanrovel.ParameterDialogs.Devicec500.Communication
{
	public partial class FirewallControl : ParameterDialogBase
	{
		/// <summary>
		/// Eight strings with the suffixes Sub2 through Sub9 of the 0x5910 group. Each one shares
		/// its suffix with a ParameterControl and a ParameterValueComponent declared further down.
		/// With no initializer, each starts as null.
		/// </summary>
		private string param0x5910Sub2ValueText;
		private string param0x5910Sub3ValueText;
		private string param0x5910Sub4ValueText;
		private string param0x5910Sub5ValueText;
		private string param0x5910Sub6ValueText;
		private string param0x5910Sub7ValueText;
		private string param0x5910Sub8ValueText;
		private string param0x5910Sub9ValueText;
		/// <summary>
		/// Eight ushorts whose suffixes are 8 and 9 plus 0, 10, 20 and 30, giving Sub8, Sub9,
		/// Sub18, Sub19, Sub28, Sub29, Sub38 and Sub39. This is the same set as the 0x5913 value
		/// components declared further down. Each starts at 0 and can hold 0 to 65535.
		/// </summary>
		private ushort param0x5913Sub8Value;
		private ushort param0x5913Sub9Value;
		private ushort param0x5913Sub18Value;
		private ushort param0x5913Sub19Value;
		private ushort param0x5913Sub28Value;
		private ushort param0x5913Sub29Value;
		private ushort param0x5913Sub38Value;
		private ushort param0x5913Sub39Value;
		/// <summary>
		/// A System.ComponentModel container, which is IDisposable. It is null until assigned.
		/// </summary>
		private IContainer components;
		private DeviceVisualizationControl deviceVisualizationControl;
		private ParameterDialogLabel parameterDialogLabel1;
		private ParameterControl parameterControl1;
		/// <summary>
		/// Unlike Sub2 to Sub9, this 0x5910 suffix has no matching string field and no
		/// parameterControl0x5910Sub1 in this class. Its neighbour here is the unnumbered
		/// parameterControl1.
		/// </summary>
		private ParameterValueComponent parameterValueComponent0x5910Sub1;
		/// <summary>
		/// There are three expandable panels, named for well-known, registered and application
		/// ports. They sit beside three RotatableLabel fields further down.
		/// </summary>
		private ExpandablePanel expandablePanelWellKnownPorts;
		private ExpandablePanel expandablePanelRegisteredPorts;
		private ExpandablePanel expandablePanelApplicationPorts;
		/// <summary>
		/// Besides the header panel, the plain numbered panels are panel1, panel2 and panel3.
		/// </summary>
		private Panel panelHeader;
		private Panel panel3;
		private ParameterDialogLabel parameterDialogLabel2;
		private ParameterDialogLabel parameterDialogLabel3;
		private ParameterDialogLabel parameterDialogLabel4;
		private ParameterDialogLabel parameterDialogLabel5;
		private ParameterDialogLabel parameterDialogLabel6;
		/// <summary>
		/// Declaration order here (Sub2, 8, 6, 4, 9, 7, 5, 3) has no effect, because these fields
		/// have no initializers.
		/// </summary>
		private ParameterControl parameterControl0x5910Sub2;
		private ParameterControl parameterControl0x5910Sub8;
		private ParameterControl parameterControl0x5910Sub6;
		private ParameterControl parameterControl0x5910Sub4;
		private ParameterControl parameterControl0x5910Sub9;
		private ParameterControl parameterControl0x5910Sub7;
		private ParameterControl parameterControl0x5910Sub5;
		private ParameterControl parameterControl0x5910Sub3;
		private ParameterDialogLabel parameterDialogLabel7;
		private ParameterDialogLabel parameterDialogLabel8;
		private ParameterDialogLabel parameterDialogLabel9;
		private ParameterDialogLabel parameterDialogLabel10;
		private ParameterDialogLabel parameterDialogLabel11;
		private ParameterDialogLabel parameterDialogLabel12;
		private ParameterDialogLabel parameterDialogLabel13;
		private ParameterDialogLabel parameterDialogLabel15;
		private ParameterDialogLabel parameterDialogLabel14;
		private ParameterDialogLabel parameterDialogLabel16;
		private ParameterDialogLabel parameterDialogLabel18;
		private ParameterDialogLabel parameterDialogLabel17;
		private ParameterDialogLabel parameterDialogLabel19;
		private ParameterDialogLabel parameterDialogLabel21;
		private ParameterDialogLabel parameterDialogLabel20;
		/// <summary>
		/// The 0x5911 parameter controls use suffixes 2, 3, 32, 33, 52 and 53, which is 10n+2 and
		/// 10n+3 for n = 0, 3 and 5. That n matches panel0x5911n0, n3 and n5.
		/// </summary>
		private ParameterControl parameterControl0x5911Sub3;
		private ParameterControl parameterControl0x5911Sub53;
		private ParameterControl parameterControl0x5911Sub33;
		/// <summary>
		/// Row panels are named panel&lt;group&gt;n&lt;n&gt;. Row n pairs with a bit-checkbox set
		/// at suffix 10n+1, a ParameterControl at 10n+2, and a ParameterControl and a
		/// ParameterValueComponent at 10n+3. Example: n = 0 gives Sub1, Sub2 and Sub3 here.
		/// </summary>
		private Panel panel0x5911n0;
		private ParameterControl parameterControl0x5911Sub2;
		/// <summary>
		/// Bit checkboxes are named Sub&lt;suffix&gt;Bit&lt;k&gt;. Every suffix ending in 1, across
		/// the 0x5911, 0x5912 and 0x5913 rows, has k = 0, 1 and 2 declared in this class.
		/// </summary>
		private BitCheckboxControl bitCheckboxControl0x5911Sub1Bit0;
		private ParameterValueComponent parameterValueComponent0x5911Sub3;
		/// <summary>
		/// The 0x5912 group follows the same row pattern, with value-side suffixes 3, 13, 33, 43,
		/// 53, 63, 73, 93, 103, 133 and 153. That is eleven rows, with no n of 2, 8, 11, 12 or 14.
		/// </summary>
		private ParameterControl parameterControl0x5912Sub3;
		private ParameterDialogLabel parameterDialogLabel22;
		private ParameterDialogLabel parameterDialogLabel23;
		private ParameterDialogLabel parameterDialogLabel24;
		private ParameterControl parameterControl0x5912Sub13;
		private ParameterDialogLabel parameterDialogLabel25;
		private ParameterDialogLabel parameterDialogLabel26;
		private ParameterDialogLabel parameterDialogLabel27;
		private ParameterDialogLabel parameterDialogLabel28;
		private ParameterDialogLabel parameterDialogLabel29;
		private ParameterDialogLabel parameterDialogLabel30;
		private ParameterControl parameterControl0x5912Sub33;
		private ParameterDialogLabel parameterDialogLabel31;
		private ParameterDialogLabel parameterDialogLabel32;
		private ParameterDialogLabel parameterDialogLabel33;
		private ParameterControl parameterControl0x5912Sub43;
		private ParameterDialogLabel parameterDialogLabel34;
		private ParameterDialogLabel parameterDialogLabel35;
		private ParameterDialogLabel parameterDialogLabel36;
		private ParameterControl parameterControl0x5912Sub53;
		private ParameterDialogLabel parameterDialogLabel37;
		private ParameterDialogLabel parameterDialogLabel38;
		private ParameterDialogLabel parameterDialogLabel39;
		private ParameterControl parameterControl0x5912Sub63;
		private ParameterDialogLabel parameterDialogLabel40;
		private ParameterDialogLabel parameterDialogLabel41;
		private ParameterDialogLabel parameterDialogLabel42;
		private ParameterControl parameterControl0x5912Sub73;
		private ParameterDialogLabel parameterDialogLabel43;
		private ParameterDialogLabel parameterDialogLabel44;
		private ParameterDialogLabel parameterDialogLabel45;
		private ParameterControl parameterControl0x5912Sub93;
		private ParameterControl parameterControl0x5912Sub103;
		private ParameterDialogLabel parameterDialogLabel46;
		private ParameterDialogLabel parameterDialogLabel47;
		private ParameterDialogLabel parameterDialogLabel48;
		private ParameterControl parameterControl0x5912Sub133;
		private ParameterDialogLabel parameterDialogLabel49;
		private ParameterDialogLabel parameterDialogLabel50;
		private ParameterDialogLabel parameterDialogLabel51;
		private ParameterDialogLabel parameterDialogLabel52;
		/// <summary>
		/// The 0x5913 rows add a ParameterControl at suffix 10(n+1), so row 0 ends at Sub10 and row
		/// 3 ends at Sub40.
		/// </summary>
		private ParameterControl parameterControl0x5913Sub10;
		private ParameterControl parameterControl0x5913Sub20;
		private ParameterControl parameterControl0x5913Sub30;
		private ParameterControl parameterControl0x5913Sub40;
		private ParameterControl parameterControl0x5913Sub8;
		private ParameterControl parameterControl0x5913Sub9;
		private ParameterDialogLabel parameterDialogLabel53;
		private ParameterDialogLabel parameterDialogLabel54;
		private ParameterControl parameterControl0x5913Sub19;
		private ParameterControl parameterControl0x5913Sub18;
		private ParameterDialogLabel parameterDialogLabel55;
		private ParameterControl parameterControl0x5913Sub29;
		private ParameterControl parameterControl0x5913Sub28;
		private ParameterDialogLabel parameterDialogLabel56;
		private ParameterControl parameterControl0x5913Sub39;
		private ParameterControl parameterControl0x5913Sub38;
		/// <summary>
		/// The 0x5913 rows also carry a ParameterControl at 10n+7. Example: n = 2 gives Sub27.
		/// </summary>
		private ParameterControl parameterControl0x5913Sub7;
		private ParameterControl parameterControl0x5913Sub17;
		private ParameterControl parameterControl0x5913Sub27;
		private ParameterControl parameterControl0x5913Sub37;
		private ParameterControl parameterControl0x5913Sub33;
		private ParameterControl parameterControl0x5913Sub23;
		private ParameterControl parameterControl0x5913Sub13;
		private ParameterControl parameterControl0x5913Sub3;
		private ParameterDialogLabel parameterDialogLabel57;
		private ParameterDialogLabel parameterDialogLabel58;
		private ParameterDialogLabel parameterDialogLabel59;
		private ParameterDialogLabel parameterDialogLabel60;
		/// <summary>
		/// There are four IP-range and four port-range picture boxes, the same count as the four
		/// 0x5913 rows (n = 0 to 3).
		/// </summary>
		private PictureBox pictureBoxIPrange1;
		private PictureBox pictureBoxIPrange2;
		private PictureBox pictureBoxIPrange3;
		private PictureBox pictureBoxIPrange4;
		/// <summary>
		/// A Windows Forms ToolTip shows text when the pointer rests on a control that was given
		/// text through SetToolTip.
		/// </summary>
		private ToolTip toolTip1;
		private PictureBox pictureBoxPortRange1;
		private PictureBox pictureBoxPortRange2;
		private PictureBox pictureBoxPortRange3;
		private PictureBox pictureBoxPortRange4;
		/// <summary>
		/// The value components for 0x5910 Sub2 to Sub9 match the string fields and parameter
		/// controls with the same suffixes.
		/// </summary>
		private ParameterValueComponent parameterValueComponent0x5910Sub2;
		private ParameterValueComponent parameterValueComponent0x5910Sub3;
		private ParameterValueComponent parameterValueComponent0x5910Sub4;
		private ParameterValueComponent parameterValueComponent0x5910Sub5;
		private ParameterValueComponent parameterValueComponent0x5910Sub6;
		private ParameterValueComponent parameterValueComponent0x5910Sub7;
		private ParameterValueComponent parameterValueComponent0x5910Sub8;
		private ParameterValueComponent parameterValueComponent0x5910Sub9;
		/// <summary>
		/// These eight value components for 0x5913 carry suffixes 10n+8 and 10n+9 for n = 0 to 3.
		/// Example: n = 1 gives Sub18 and Sub19, matching the ushort fields.
		/// </summary>
		private ParameterValueComponent parameterValueComponent0x5913Sub8;
		private ParameterValueComponent parameterValueComponent0x5913Sub9;
		private ParameterValueComponent parameterValueComponent0x5913Sub19;
		private ParameterValueComponent parameterValueComponent0x5913Sub18;
		private ParameterValueComponent parameterValueComponent0x5913Sub29;
		private ParameterValueComponent parameterValueComponent0x5913Sub28;
		private ParameterValueComponent parameterValueComponent0x5913Sub39;
		private ParameterValueComponent parameterValueComponent0x5913Sub38;
		/// <summary>
		/// The remaining 0x5911 rows are n = 3 and n = 5, so their suffixes are 31, 32 and 33, and
		/// 51, 52 and 53.
		/// </summary>
		private Panel panel0x5911n3;
		private BitCheckboxControl bitCheckboxControl0x5911Sub31Bit0;
		private ParameterControl parameterControl0x5911Sub32;
		private Panel panel0x5911n5;
		private BitCheckboxControl bitCheckboxControl0x5911Sub51Bit0;
		private ParameterControl parameterControl0x5911Sub52;
		private ParameterValueComponent parameterValueComponent0x5911Sub33;
		private ParameterValueComponent parameterValueComponent0x5911Sub53;
		/// <summary>
		/// The 0x5912 row panels cover n = 0, 1, 3, 4, 5, 6, 7, 9, 10, 13 and 15. Example: n = 13
		/// pairs with Sub131Bit0, parameterControl0x5912Sub132, and both Sub133 fields.
		/// </summary>
		private Panel panel0x5912n0;
		private BitCheckboxControl bitCheckboxControl0x5912Sub1Bit0;
		private ParameterControl parameterControl0x5912Sub2;
		private ParameterValueComponent parameterValueComponent0x5912Sub3;
		private Panel panel0x5912n1;
		private BitCheckboxControl bitCheckboxControl0x5912Sub11Bit0;
		private ParameterControl parameterControl0x5912Sub12;
		private Panel panel0x5912n3;
		private BitCheckboxControl bitCheckboxControl0x5912Sub31Bit0;
		private ParameterControl parameterControl0x5912Sub32;
		private Panel panel0x5912n4;
		private BitCheckboxControl bitCheckboxControl0x5912Sub41Bit0;
		private ParameterControl parameterControl0x5912Sub42;
		private Panel panel0x5912n5;
		private BitCheckboxControl bitCheckboxControl0x5912Sub51Bit0;
		private ParameterControl parameterControl0x5912Sub52;
		private Panel panel0x5912n6;
		private BitCheckboxControl bitCheckboxControl0x5912Sub61Bit0;
		private ParameterControl parameterControl0x5912Sub62;
		private Panel panel0x5912n7;
		private BitCheckboxControl bitCheckboxControl0x5912Sub71Bit0;
		private ParameterControl parameterControl0x5912Sub72;
		private Panel panel0x5912n9;
		private BitCheckboxControl bitCheckboxControl0x5912Sub91Bit0;
		private ParameterControl parameterControl0x5912Sub92;
		private Panel panel0x5912n10;
		private BitCheckboxControl bitCheckboxControl0x5912Sub101Bit0;
		private ParameterControl parameterControl0x5912Sub102;
		private Panel panel0x5912n13;
		private BitCheckboxControl bitCheckboxControl0x5912Sub131Bit0;
		private ParameterControl parameterControl0x5912Sub132;
		private ParameterValueComponent parameterValueComponent0x5912Sub13;
		private ParameterValueComponent parameterValueComponent0x5912Sub33;
		private ParameterValueComponent parameterValueComponent0x5912Sub43;
		private ParameterValueComponent parameterValueComponent0x5912Sub53;
		private ParameterValueComponent parameterValueComponent0x5912Sub63;
		private ParameterValueComponent parameterValueComponent0x5912Sub73;
		private ParameterValueComponent parameterValueComponent0x5912Sub93;
		private ParameterValueComponent parameterValueComponent0x5912Sub103;
		private ParameterValueComponent parameterValueComponent0x5912Sub133;
		/// <summary>
		/// The 0x5913 row panels cover n = 0 to 3. A full row, for n = 2, spans Sub21 bits 0 to 2,
		/// then Sub22, Sub23, Sub27, Sub28, Sub29 and Sub30.
		/// </summary>
		private Panel panel0x5913n0;
		private BitCheckboxControl bitCheckboxControl0x5913Sub1Bit0;
		private ParameterControl parameterControl0x5913Sub2;
		private Panel panel0x5913n1;
		private BitCheckboxControl bitCheckboxControl0x5913Sub11Bit0;
		private ParameterControl parameterControl0x5913Sub12;
		private Panel panel0x5913n2;
		private BitCheckboxControl bitCheckboxControl0x5913Sub21Bit0;
		private ParameterControl parameterControl0x5913Sub22;
		private Panel panel0x5913n3;
		private BitCheckboxControl bitCheckboxControl0x5913Sub31Bit0;
		private ParameterControl parameterControl0x5913Sub32;
		private ParameterValueComponent parameterValueComponent0x5913Sub3;
		private ParameterValueComponent parameterValueComponent0x5913Sub13;
		private ParameterValueComponent parameterValueComponent0x5913Sub23;
		private ParameterValueComponent parameterValueComponent0x5913Sub33;
		/// <summary>
		/// panel1 and panel3 are the only panels here with a bare number and no group tag, apart
		/// from panel2 further down.
		/// </summary>
		private Panel panel1;
		/// <summary>
		/// There are three rotatable labels, the same count as the three expandable port panels.
		/// </summary>
		private RotatableLabel rotatableLabel1;
		private RotatableLabel rotatableLabel2;
		private RotatableLabel rotatableLabel3;
		/// <summary>
		/// The ParameterDialogLabel fields run from 1 to 63 with no gaps. Some are declared out of
		/// numeric order (61, 63, 62), which has no effect here.
		/// </summary>
		private ParameterDialogLabel parameterDialogLabel61;
		private ParameterDialogLabel parameterDialogLabel63;
		private ParameterDialogLabel parameterDialogLabel62;
		/// <summary>
		/// Row n = 15 of 0x5912 is declared apart from the other rows but follows the same pattern:
		/// Sub151 bits, then Sub152 and Sub153.
		/// </summary>
		private ParameterControl parameterControl0x5912Sub153;
		private Panel panel0x5912n15;
		private BitCheckboxControl bitCheckboxControl0x5912Sub151Bit0;
		private ParameterControl parameterControl0x5912Sub152;
		private ParameterValueComponent parameterValueComponent0x5912Sub153;
		/// <summary>
		/// Bit 1 and bit 2 checkboxes for every row suffix ending in 1. Bit 0 for each suffix is
		/// declared beside its row panel.
		/// </summary>
		private BitCheckboxControl bitCheckboxControl0x5911Sub51Bit1;
		private BitCheckboxControl bitCheckboxControl0x5911Sub51Bit2;
		private BitCheckboxControl bitCheckboxControl0x5911Sub31Bit2;
		private BitCheckboxControl bitCheckboxControl0x5911Sub31Bit1;
		private BitCheckboxControl bitCheckboxControl0x5911Sub1Bit2;
		private BitCheckboxControl bitCheckboxControl0x5911Sub1Bit1;
		private BitCheckboxControl bitCheckboxControl0x5912Sub1Bit2;
		private BitCheckboxControl bitCheckboxControl0x5912Sub1Bit1;
		private BitCheckboxControl bitCheckboxControl0x5912Sub11Bit1;
		private BitCheckboxControl bitCheckboxControl0x5912Sub11Bit2;
		private BitCheckboxControl bitCheckboxControl0x5912Sub31Bit1;
		/// <summary>
		/// Unlike its neighbours, this name uses a lowercase "bit2". C# names are case-sensitive,
		/// so any reference must use this exact spelling.
		/// </summary>
		private BitCheckboxControl bitCheckboxControl0x5912Sub31bit2;
		private BitCheckboxControl bitCheckboxControl0x5912Sub151Bit1;
		private BitCheckboxControl bitCheckboxControl0x5912Sub41Bit2;
		private BitCheckboxControl bitCheckboxControl0x5912Sub41Bit1;
		private BitCheckboxControl bitCheckboxControl0x5912Sub151Bit2;
		private BitCheckboxControl bitCheckboxControl0x5912Sub51Bit2;
		private BitCheckboxControl bitCheckboxControl0x5912Sub51Bit1;
		private BitCheckboxControl bitCheckboxControl0x5912Sub61Bit1;
		private BitCheckboxControl bitCheckboxControl0x5912Sub71Bit1;
		private BitCheckboxControl bitCheckboxControl0x5912Sub61Bit2;
		private BitCheckboxControl bitCheckboxControl0x5912Sub71Bit2;
		private BitCheckboxControl bitCheckboxControl0x5912Sub91Bit1;
		private BitCheckboxControl bitCheckboxControl0x5912Sub91Bit2;
		private BitCheckboxControl bitCheckboxControl0x5912Sub101Bit1;
		private BitCheckboxControl bitCheckboxControl0x5912Sub101Bit2;
		private BitCheckboxControl bitCheckboxControl0x5912Sub131Bit1;
		private BitCheckboxControl bitCheckboxControl0x5912Sub131Bit2;
		private BitCheckboxControl bitCheckboxControl0x5913Sub1Bit1;
		private BitCheckboxControl bitCheckboxControl0x5913Sub1Bit2;
		private BitCheckboxControl bitCheckboxControl0x5913Sub11Bit1;
		private BitCheckboxControl bitCheckboxControl0x5913Sub11Bit2;
		private BitCheckboxControl bitCheckboxControl0x5913Sub21Bit1;
		private BitCheckboxControl bitCheckboxControl0x5913Sub21Bit2;
		private BitCheckboxControl bitCheckboxControl0x5913Sub31Bit1;
		private BitCheckboxControl bitCheckboxControl0x5913Sub31Bit2;
		private Panel panel2;
		/// <summary>
		/// This picture box and pictureBox_Activation use an underscore, unlike the other picture
		/// box names in this class.
		/// </summary>
		private PictureBox pictureBox_ClientIpRange;
		private PictureBox pictureBox_Activation;
		/// <summary>
		/// This is the only ParameterMonitorComponent declared in this class. It is named for a
		/// deactivated firewall.
		/// </summary>
		private ParameterMonitorComponent parameterMonitorComponentFirewallDeactivated;

		/// <summary>
		/// Base-class construction runs first. None of the fields above has an initializer, so each
		/// is null, or 0 for the ushorts, on entry.
		/// </summary>
		public FirewallControl()
		{
			// This is the only statement in the constructor. Any code added here that touches the
			// fields above must come after it.
			InitializeComponent();
		}
	}
}
