/*
 * Declares the state of a Windows Forms user control that also implements IAddInControl. The state
 * consists of nullable integer caches and IParameterValue references for single parameter
 * sub-entries, four device-variant flags, two fonts, and every child control the window holds.
 * Each field name pairs a hexadecimal index with a sub-index, and each cached value field (the
 * int? and IParameterValue ones) has a ParameterValueComponent with the same index and sub-index.
 * Many of these pairs also have a ParameterControl or LED field. These lines define storage only
 * and set no behaviour, so every field starts at its type's default: null for references and
 * nullable integers, false for the flags.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.ParameterToolbox;

namespace Lanrovel.AddIn.DeviceI900
{
  /// <summary>
  /// Diagnosis window for the i900/i950 controllers (default and safety versions)
  /// </summary>
  public partial class SafetyDiagnosis : UserControl, IAddInControl
  {
    /// <summary>
    /// Fields without an access modifier are private, the same as the ones marked private. Nullable
    /// int lets "nothing stored yet" (null) be told apart from a real reading of 0. Each of these
    /// four caches has a ParameterValueComponent of the same index and sub-index: 0x2128/0,
    /// 0x212A/2, 0xEA00/1 and 0x4000/0.
    /// </summary>
    int?                              _param0x2128Sub0Value;  
    int?                              _param0x212ASub2Value;  
    int?                              _param0xEA00Sub1Value;
    int?                              _param0x4000Sub0Value;
    /// <summary>
    /// These 22 fields keep the IParameterValue object itself rather than a copied number. Each has
    /// a matching ParameterValueComponent declared further down, and most also have a
    /// ParameterControl with the same name pair. They start as null, so any reader has to expect
    /// null until one is assigned.
    /// </summary>
    private IParameterValue           _param0x500ASub33Value;
    private IParameterValue           _param0x500ASub34Value;
    private IParameterValue           _param0x500ASub25Value;
    private IParameterValue           _param0x500ASub26Value;
    private IParameterValue           _param0x500ASub32Value;
    private IParameterValue           _param0x500BSub32Value;
    private IParameterValue           _param0x500ESub32Value;
    private IParameterValue           _param0x287BSub4Value;
    private IParameterValue           _param0x287BSub5Value;
    private IParameterValue           _param0x287BSub6Value;
    private IParameterValue           _param0x28BASub5Value;
    private IParameterValue           _param0x289FSub3Value;
    private IParameterValue           _param0x28CASub4Value;
    private IParameterValue           _param0x287CSub3Value;
    private IParameterValue           _param0x287CSub4Value;
    private IParameterValue           _param0x287CSub5Value;
    private IParameterValue           _param0x2884Sub2Value;
    private IParameterValue           _param0x2884Sub3Value;
    private IParameterValue           _param0x2884Sub6Value;
    private IParameterValue           _param0x2894Sub8Value;
    private IParameterValue           _param0x2894Sub7Value;
    private IParameterValue           _param0x28DESub12Value;
    /// <summary>
    /// Paired by name with parameterValueComponent0x287ASub1, which has no ParameterControl or
    /// cached value field of its own. The explicit false only repeats the bool default.
    /// </summary>
    private bool                      parameter0x287ASub1exist = false;
    /// <summary>
    /// Plain bool flags, all false at construction; nothing in these declarations sets them to
    /// true.
    /// </summary>
    private bool                      isSingleEncoder = false;
    /// <summary>
    /// Two separate flags rather than one enum, so both can be true at once unless the code that
    /// assigns them prevents it. Three function-status panels exist below (default, I750 and
    /// I750AS), and these flags are independent of one another.
    /// </summary>
    private bool                      isi750Device = false;
    private bool                      isi750DeviceAS = false;
    /// <summary>
    /// Font objects wrap a GDI+ resource and implement IDisposable. These two references are null
    /// until assigned and are distinct from the control's own Font property.
    /// </summary>
    Font                              defaultFont;
    Font                              editFont;

    /// <summary>
    /// An IContainer disposes every component added to it when the container itself is disposed.
    /// This is the usual home for non-visual components in a Windows Forms control.
    /// </summary>
    private IContainer components;
    private ToolStrip toolStrip;
    private ToolStripButton tsbDeleteHomePosition;
    private Panel panel1;
    private ParameterControl parameterControl0x2132Sub0;
    private ParameterControl parameterControl0x287CSub2;
    private ParameterControl parameterControl0x287BSub3;
    /// <summary>
    /// A single LED field with no index or bit in its name, unlike the bit-numbered LEDs that
    /// follow.
    /// </summary>
    private LedControl ledControlSBusStatus;
    private ParameterControl parameterControl0x2128Sub0;
    private ParameterControl parameterControl0x212ASub2;
    private ParameterControl parameterControl0x6041Sub0;
    private ParameterControl parameterControl0x603FSub0;
    private ParameterControl parameterControl0x2115Sub1;
    private ParameterControl parameterControl0x2114Sub1;
    private ParameterControl parameterControl0x212CSub1;
    private ParameterControl parameterControl0xF980Sub1;
    private ParameterControl parameterControl0x2115Sub2;
    private ParameterControl parameterControl0xEA00Sub1;
    private Label label2;
    private ExpandablePanel expandablePanelIO;
    /// <summary>
    /// The only ParameterMonitorComponent field; the other value holders are
    /// ParameterValueComponent instances.
    /// </summary>
    private ParameterMonitorComponent parameterMonitorComponent;
    private ParameterControl parameterControl0x2122Sub0;
    private ParameterControl parameterControl0x211BSub0;
    /// <summary>
    /// LEDs for bits of 0x211B/0 and 0x2122/0. By name, bits 0 to 7, 16, 17, 24, 25 and 31 of
    /// 0x211B/0 are covered. Bits 16 and 17 each get a second field with a b suffix, so those two
    /// positions have two LED fields each. Bits 0 and 1 of 0x2122/0 have one each.
    /// </summary>
    private LedControl ledControl0x211BSub0Bit7;
    private LedControl ledControl0x211BSub0Bit5;
    private LedControl ledControl0x211BSub0Bit3;
    private LedControl ledControl0x211BSub0Bit1;
    private LedControl ledControl0x211BSub0Bit16b;
    private LedControl ledControl0x211BSub0Bit17b;
    private LedControl ledControl0x211BSub0Bit25;
    private LedControl ledControl0x2122Sub0Bit1;
    private LedControl ledControl0x211BSub0Bit6;
    private LedControl ledControl0x211BSub0Bit4;
    private LedControl ledControl0x211BSub0Bit2;
    private LedControl ledControl0x211BSub0Bit0;
    private LedControl ledControl0x211BSub0Bit16;
    private LedControl ledControl0x211BSub0Bit17;
    private LedControl ledControl0x211BSub0Bit24;
    private LedControl ledControl0x2122Sub0Bit0;
    /// <summary>
    /// Bit 31 is the top bit of a 32-bit value, so this LED field sits apart from the contiguous
    /// low bits and the 16/17/24/25 group.
    /// </summary>
    private LedControl ledControl0x211BSub0Bit31;
    private PictureBox pictureBox1;
    /// <summary>
    /// Groups the default function-status LEDs. Four bit fields have per-bit LEDs here: sub-entries
    /// 1, 2 and 3 of index 0x2870 and sub-entry 0 of index 0x2874, each followed by its
    /// ParameterControl.
    /// </summary>
    private ExpandablePanel expandablePanelFunctionStatus;
    /// <summary>
    /// 23 LED fields cover bits 0 to 12 and 16 to 25 of 0x2870/3; bits 13 to 15 and 26 to 31 have
    /// no LED.
    /// </summary>
    private LedControl ledControl0x2870Sub3Bit25;
    private LedControl ledControl0x2870Sub3Bit24;
    private LedControl ledControl0x2870Sub3Bit23;
    private LedControl ledControl0x2870Sub3Bit22;
    private LedControl ledControl0x2870Sub3Bit21;
    private LedControl ledControl0x2870Sub3Bit20;
    private LedControl ledControl0x2870Sub3Bit19;
    private LedControl ledControl0x2870Sub3Bit18;
    private LedControl ledControl0x2870Sub3Bit17;
    private LedControl ledControl0x2870Sub3Bit16;
    private LedControl ledControl0x2870Sub3Bit12;
    private LedControl ledControl0x2870Sub3Bit11;
    private LedControl ledControl0x2870Sub3Bit10;
    private LedControl ledControl0x2870Sub3Bit9;
    private LedControl ledControl0x2870Sub3Bit8;
    private LedControl ledControl0x2870Sub3Bit7;
    private LedControl ledControl0x2870Sub3Bit6;
    private LedControl ledControl0x2870Sub3Bit5;
    private LedControl ledControl0x2870Sub3Bit4;
    private LedControl ledControl0x2870Sub3Bit3;
    private LedControl ledControl0x2870Sub3Bit2;
    private LedControl ledControl0x2870Sub3Bit1;
    private LedControl ledControl0x2870Sub3Bit0;
    private ParameterControl parameterControl0x2870Sub3;
    /// <summary>
    /// 29 LED fields cover bits 0 to 27 and bit 31 of 0x2870/2; bits 28 to 30 have none.
    /// </summary>
    private LedControl ledControl0x2870Sub2Bit31;
    private LedControl ledControl0x2870Sub2Bit27;
    private LedControl ledControl0x2870Sub2Bit26;
    private LedControl ledControl0x2870Sub2Bit25;
    private LedControl ledControl0x2870Sub2Bit24;
    private LedControl ledControl0x2870Sub2Bit23;
    private LedControl ledControl0x2870Sub2Bit22;
    private LedControl ledControl0x2870Sub2Bit21;
    private LedControl ledControl0x2870Sub2Bit20;
    private LedControl ledControl0x2870Sub2Bit19;
    private LedControl ledControl0x2870Sub2Bit18;
    private LedControl ledControl0x2870Sub2Bit17;
    private LedControl ledControl0x2870Sub2Bit16;
    private LedControl ledControl0x2870Sub2Bit15;
    private LedControl ledControl0x2870Sub2Bit14;
    private LedControl ledControl0x2870Sub2Bit13;
    private LedControl ledControl0x2870Sub2Bit12;
    private LedControl ledControl0x2870Sub2Bit11;
    private LedControl ledControl0x2870Sub2Bit10;
    private LedControl ledControl0x2870Sub2Bit9;
    private LedControl ledControl0x2870Sub2Bit8;
    private LedControl ledControl0x2870Sub2Bit7;
    private LedControl ledControl0x2870Sub2Bit6;
    private LedControl ledControl0x2870Sub2Bit5;
    private LedControl ledControl0x2870Sub2Bit4;
    private LedControl ledControl0x2870Sub2Bit3;
    private LedControl ledControl0x2870Sub2Bit2;
    private LedControl ledControl0x2870Sub2Bit1;
    private LedControl ledControl0x2870Sub2Bit0;
    private ParameterControl parameterControl0x2870Sub2;
    /// <summary>
    /// Bits 0 to 15 of 0x2870/1 are listed in this block. The bit 16 LED for this sub-entry is
    /// declared separately lower down, giving 17 in total.
    /// </summary>
    private LedControl ledControl0x2870Sub1Bit15;
    private LedControl ledControl0x2870Sub1Bit14;
    private LedControl ledControl0x2870Sub1Bit13;
    private LedControl ledControl0x2870Sub1Bit12;
    private LedControl ledControl0x2870Sub1Bit11;
    private LedControl ledControl0x2870Sub1Bit10;
    private LedControl ledControl0x2870Sub1Bit9;
    private LedControl ledControl0x2870Sub1Bit8;
    private LedControl ledControl0x2870Sub1Bit7;
    private LedControl ledControl0x2870Sub1Bit6;
    private LedControl ledControl0x2870Sub1Bit5;
    private LedControl ledControl0x2870Sub1Bit4;
    private LedControl ledControl0x2870Sub1Bit3;
    private LedControl ledControl0x2870Sub1Bit2;
    private LedControl ledControl0x2870Sub1Bit1;
    private LedControl ledControl0x2870Sub1Bit0;
    private ParameterControl parameterControl0x2870Sub1;
    /// <summary>
    /// 26 LED fields cover bits 0 to 25 of 0x2874/0 with no gaps. This is the only fully contiguous
    /// bit block in the default panel.
    /// </summary>
    private LedControl ledControl0x2874Sub0Bit25;
    private LedControl ledControl0x2874Sub0Bit24;
    private LedControl ledControl0x2874Sub0Bit23;
    private LedControl ledControl0x2874Sub0Bit22;
    private LedControl ledControl0x2874Sub0Bit21;
    private LedControl ledControl0x2874Sub0Bit20;
    private LedControl ledControl0x2874Sub0Bit19;
    private LedControl ledControl0x2874Sub0Bit18;
    private LedControl ledControl0x2874Sub0Bit17;
    private LedControl ledControl0x2874Sub0Bit16;
    private LedControl ledControl0x2874Sub0Bit15;
    private LedControl ledControl0x2874Sub0Bit14;
    private LedControl ledControl0x2874Sub0Bit13;
    private LedControl ledControl0x2874Sub0Bit12;
    private LedControl ledControl0x2874Sub0Bit11;
    private LedControl ledControl0x2874Sub0Bit10;
    private LedControl ledControl0x2874Sub0Bit9;
    private LedControl ledControl0x2874Sub0Bit8;
    private LedControl ledControl0x2874Sub0Bit7;
    private LedControl ledControl0x2874Sub0Bit6;
    private LedControl ledControl0x2874Sub0Bit5;
    private LedControl ledControl0x2874Sub0Bit4;
    private LedControl ledControl0x2874Sub0Bit3;
    private LedControl ledControl0x2874Sub0Bit2;
    private LedControl ledControl0x2874Sub0Bit1;
    private LedControl ledControl0x2874Sub0Bit0;
    private ParameterControl parameterControl0x2874Sub0;
    /// <summary>
    /// The logbook group holds 17 ParameterControls, one for each sub-index 1 to 17 of index
    /// 0x2130. They are declared in descending order, and declaration order does not set their
    /// layout.
    /// </summary>
    private ExpandablePanel expandablePanelLogbook;
    private ParameterControl parameterControl0x2130Sub17;
    private ParameterControl parameterControl0x2130Sub16;
    private ParameterControl parameterControl0x2130Sub15;
    private ParameterControl parameterControl0x2130Sub14;
    private ParameterControl parameterControl0x2130Sub13;
    private ParameterControl parameterControl0x2130Sub12;
    private ParameterControl parameterControl0x2130Sub11;
    private ParameterControl parameterControl0x2130Sub10;
    private ParameterControl parameterControl0x2130Sub9;
    private ParameterControl parameterControl0x2130Sub8;
    private ParameterControl parameterControl0x2130Sub7;
    private ParameterControl parameterControl0x2130Sub6;
    private ParameterControl parameterControl0x2130Sub5;
    private ParameterControl parameterControl0x2130Sub4;
    private ParameterControl parameterControl0x2130Sub3;
    private ParameterControl parameterControl0x2130Sub2;
    private ParameterControl parameterControl0x2130Sub1;
    /// <summary>
    /// These five value components have no ParameterControl fields, except for 0x2128/0, 0x212A/2
    /// and 0xEA00/1. Those three have both a control and an int? cache.
    /// </summary>
    private ParameterValueComponent parameterValueComponent0x287ASub1;
    private ParameterValueComponent parameterValueComponent0x2128Sub0;
    private ParameterValueComponent parameterValueComponent0x212ASub2;
    private ParameterValueComponent parameterValueComponent0xEA00Sub1;
    /// <summary>
    /// 0x2871/54 is the only value component here with neither a cached value field nor a
    /// ParameterControl of the same name pair.
    /// </summary>
    private ParameterValueComponent parameterValueComponent0x2871Sub54;
    /// <summary>
    /// Holds its own separate LED and ParameterControl objects for the same four bit fields as the
    /// default panel, marked with the i750 prefix. Updating a default-panel LED does not change its
    /// i750 counterpart, because they are distinct instances.
    /// </summary>
    private ExpandablePanel expandablePanelFunctionStatusI750;
    /// <summary>
    /// Only bits 8 to 11 of 0x2870/3 have LEDs in this group, against 23 bits in the default group.
    /// </summary>
    private LedControl i750ledControl0x2870Sub3Bit11;
    private LedControl i750ledControl0x2870Sub3Bit10;
    private LedControl i750ledControl0x2870Sub3Bit9;
    private LedControl i750ledControl0x2870Sub3Bit8;
    private ParameterControl i750parameterControl0x2870Sub3;
    /// <summary>
    /// 26 LED fields cover bits 0 to 24 and bit 31 of 0x2870/2; bits 25 to 27, which the default
    /// group shows, are absent here.
    /// </summary>
    private LedControl i750ledControl0x2870Sub2Bit31;
    private LedControl i750ledControl0x2870Sub2Bit24;
    private LedControl i750ledControl0x2870Sub2Bit23;
    private LedControl i750ledControl0x2870Sub2Bit22;
    private LedControl i750ledControl0x2870Sub2Bit21;
    private LedControl i750ledControl0x2870Sub2Bit20;
    private LedControl i750ledControl0x2870Sub2Bit19;
    private LedControl i750ledControl0x2870Sub2Bit18;
    private LedControl i750ledControl0x2870Sub2Bit17;
    private LedControl i750ledControl0x2870Sub2Bit16;
    private LedControl i750ledControl0x2870Sub2Bit15;
    private LedControl i750ledControl0x2870Sub2Bit14;
    private LedControl i750ledControl0x2870Sub2Bit13;
    private LedControl i750ledControl0x2870Sub2Bit12;
    private LedControl i750ledControl0x2870Sub2Bit11;
    private LedControl i750ledControl0x2870Sub2Bit10;
    private LedControl i750ledControl0x2870Sub2Bit9;
    private LedControl i750ledControl0x2870Sub2Bit8;
    private LedControl i750ledControl0x2870Sub2Bit7;
    private LedControl i750ledControl0x2870Sub2Bit6;
    private LedControl i750ledControl0x2870Sub2Bit5;
    private LedControl i750ledControl0x2870Sub2Bit4;
    private LedControl i750ledControl0x2870Sub2Bit3;
    private LedControl i750ledControl0x2870Sub2Bit2;
    private LedControl i750ledControl0x2870Sub2Bit1;
    private LedControl i750ledControl0x2870Sub2Bit0;
    private ParameterControl i750parameterControl0x2870Sub2;
    /// <summary>
    /// Bits 0 to 12, 14 and 15 of 0x2870/1 appear in this block, with no bit 13. Bit 16 is declared
    /// separately just below, giving 16 LEDs in total.
    /// </summary>
    private LedControl i750ledControl0x2870Sub1Bit15;
    private LedControl i750ledControl0x2870Sub1Bit14;
    private LedControl i750ledControl0x2870Sub1Bit12;
    private LedControl i750ledControl0x2870Sub1Bit11;
    private LedControl i750ledControl0x2870Sub1Bit10;
    private LedControl i750ledControl0x2870Sub1Bit9;
    private LedControl i750ledControl0x2870Sub1Bit8;
    private LedControl i750ledControl0x2870Sub1Bit7;
    private LedControl i750ledControl0x2870Sub1Bit6;
    private LedControl i750ledControl0x2870Sub1Bit5;
    private LedControl i750ledControl0x2870Sub1Bit4;
    private LedControl i750ledControl0x2870Sub1Bit3;
    private LedControl i750ledControl0x2870Sub1Bit2;
    private LedControl i750ledControl0x2870Sub1Bit1;
    private LedControl i750ledControl0x2870Sub1Bit0;
    private ParameterControl i750parameterControl0x2870Sub1;
    /// <summary>
    /// 24 LED fields cover 0x2874/0 bits 0 to 25, without bit 11 and bit 24.
    /// </summary>
    private LedControl i750ledControl0x2874Sub0Bit25;
    private LedControl i750ledControl0x2874Sub0Bit23;
    private LedControl i750ledControl0x2874Sub0Bit22;
    private LedControl i750ledControl0x2874Sub0Bit21;
    private LedControl i750ledControl0x2874Sub0Bit20;
    private LedControl i750ledControl0x2874Sub0Bit19;
    private LedControl i750ledControl0x2874Sub0Bit18;
    private LedControl i750ledControl0x2874Sub0Bit17;
    private LedControl i750ledControl0x2874Sub0Bit16;
    private LedControl i750ledControl0x2874Sub0Bit15;
    private LedControl i750ledControl0x2874Sub0Bit14;
    private LedControl i750ledControl0x2874Sub0Bit13;
    private LedControl i750ledControl0x2874Sub0Bit12;
    private LedControl i750ledControl0x2874Sub0Bit10;
    private LedControl i750ledControl0x2874Sub0Bit9;
    private LedControl i750ledControl0x2874Sub0Bit8;
    private LedControl i750ledControl0x2874Sub0Bit7;
    private LedControl i750ledControl0x2874Sub0Bit6;
    private LedControl i750ledControl0x2874Sub0Bit5;
    private LedControl i750ledControl0x2874Sub0Bit4;
    private LedControl i750ledControl0x2874Sub0Bit3;
    private LedControl i750ledControl0x2874Sub0Bit2;
    private LedControl i750ledControl0x2874Sub0Bit1;
    private LedControl i750ledControl0x2874Sub0Bit0;
    private ParameterControl i750parameterControl0x2874Sub0;
    /// <summary>
    /// The bit 16 LEDs of 0x2870/1 for both the i750 and the default groups sit here, apart from
    /// the rest of their blocks.
    /// </summary>
    private LedControl i750ledControl0x2870Sub1Bit16;
    private LedControl ledControl0x2870Sub1Bit16;
    /// <summary>
    /// The process-data group mixes ParameterControls with plain TextBoxes. The text boxes are not
    /// parameter-bound by type, so their text changes only when code writes it.
    /// </summary>
    private ExpandablePanel expandablePanelProcessData;
    /// <summary>
    /// Position-related text boxes grouped in one panel; their names suggest load-side values, but
    /// nothing in the declarations links them to a parameter.
    /// </summary>
    private Panel panelActPosShomSSPDSSCal;
    private Label label46;
    private Label label47;
    private TextBox textBoxCurrentMonitoredSpeedLoadSide;
    private Label label41;
    private Label label42;
    private Label label43;
    private TextBox textBoxCurrSpeedRampLoadSide;
    private TextBox textBoxMinDiffRampLoadSide;
    private Label label17;
    private Label label25;
    private Label label26;
    private Label label27;
    private TextBox textBoxUpperDiagPos;
    private TextBox textBoxCurrDiffDiagPos;
    private TextBox textBoxLowerDiagPos;
    private Label label22;
    private Label label23;
    private Label label24;
    private Label label16;
    private TextBox textBoxActPosPbdLoadSide;
    private TextBox textBoxActPosDiffLoadSide;
    private TextBox textBoxActPosPsdLoadSide;
    /// <summary>
    /// A second panel of text boxes for speed and maximum position change, kept apart from the
    /// position panel above.
    /// </summary>
    private Panel panelActSpeedSDISOSSLICalc;
    private Label label37;
    private Label label38;
    private TextBox textBoxSliMaxPosChangeLoadSide;
    private Label label28;
    private Label label34;
    private TextBox textBoxSosMaxPosChangeLoadSide;
    private Label label30;
    private Label label31;
    private TextBox textBoxMaxPosChangeLoadSide;
    private Label label21;
    private Label label20;
    private Label label19;
    private Label label14;
    private TextBox textBoxActSpeedNbdLoadSide;
    private TextBox textBoxActSpeedDiffLoadSide;
    private TextBox textBoxActSpeedNsdLoadSide;
    private Label label48;
    private Label label49;
    /// <summary>
    /// Each ParameterControl from here to 0x287B/4 has both a ParameterValueComponent and an
    /// IParameterValue cache with the same index and sub-index. This block holds three controls
    /// each for 0x287B, 0x287C and 0x2884, two for 0x2894, and one each for 0x28BA, 0x289F, 0x28CA
    /// and 0x28DE.
    /// </summary>
    private ParameterControl parameterControl0x28DESub12;
    private Label label44;
    private Label label45;
    private ParameterControl parameterControl0x2894Sub7;
    private ParameterControl parameterControl0x2894Sub8;
    private Label label39;
    private Label label40;
    private ParameterControl parameterControl0x28CASub4;
    private Label label35;
    private Label label36;
    private ParameterControl parameterControl0x289FSub3;
    private Label label32;
    private Label label33;
    private ParameterControl parameterControl0x28BASub5;
    /// <summary>
    /// The only two labels with descriptive names in this group; all other labels carry bare
    /// numbers.
    /// </summary>
    private Label labelShomMotorOrLoadSide;
    private Label label29;
    private ParameterControl parameterControl0x2884Sub6;
    private ParameterControl parameterControl0x2884Sub3;
    private ParameterControl parameterControl0x2884Sub2;
    private Label labelActPosMotorOrLoadSide;
    private Label label18;
    private ParameterControl parameterControl0x287CSub5;
    private ParameterControl parameterControl0x287CSub4;
    private ParameterControl parameterControl0x287CSub3;
    private Label label13;
    private Label labelInc;
    private ParameterControl parameterControl0x287BSub6;
    private ParameterControl parameterControl0x287BSub5;
    private ParameterControl parameterControl0x287BSub4;
    private Label label1;
    /// <summary>
    /// Three panels each own a separate set of text boxes for transmission, encoder resolution or
    /// feed values. These are distinct objects, so writing a value into one panel's box leaves the
    /// same-named boxes in the other panels untouched.
    /// </summary>
    private Panel panelForCiaAdvanced;
    private Label label9;
    private TextBox textBoxFeedConsForCiaAdv;
    private Label label10;
    private Label label6;
    private TextBox textBoxLoadEncResolutionForCiaAdv;
    private TextBox textBoxTotalTransmissionForCiaAdv;
    private Label label7;
    private Label label8;
    private Panel panelForOtherTAs;
    private Label label5;
    private TextBox textBoxLoadEncResolOtherTA;
    private TextBox textBoxTotalTransmissionOtherTA;
    /// <summary>
    /// The sole ParameterControl among the three transmission panels. Its name pair 0x500A/32 also
    /// has a value component and an IParameterValue cache.
    /// </summary>
    private ParameterControl parameterControl0x500ASub32;
    private Label label4;
    private Label label3;
    private Panel panelForCia402;
    private Label label11;
    private TextBox textBoxFeedConstForCia;
    private Label label12;
    private TextBox textBoxTotalTransForCia;
    private Label label15;
    /// <summary>
    /// 23 value components, one for each cached value field in this name range. 0x4000/0 caches
    /// into an int?, while the other 22 use IParameterValue fields. Sub-entries 25, 26, 33 and 34
    /// of 0x500A, 32 of 0x500B and 32 of 0x500E have no ParameterControl.
    /// </summary>
    private ParameterValueComponent parameterValueComponent0x500ASub32;
    private ParameterValueComponent parameterValueComponent0x500BSub32;
    private ParameterValueComponent parameterValueComponent0x4000Sub0;
    private ParameterValueComponent parameterValueComponent0x287BSub4;
    private ParameterValueComponent parameterValueComponent0x287BSub5;
    private ParameterValueComponent parameterValueComponent0x287BSub6;
    private ParameterValueComponent parameterValueComponent0x500ASub34;
    private ParameterValueComponent parameterValueComponent0x500ASub33;
    private ParameterValueComponent parameterValueComponent0x500ASub25;
    private ParameterValueComponent parameterValueComponent0x500ASub26;
    private ParameterValueComponent parameterValueComponent0x28BASub5;
    private ParameterValueComponent parameterValueComponent0x289FSub3;
    private ParameterValueComponent parameterValueComponent0x28CASub4;
    private ParameterValueComponent parameterValueComponent0x500ESub32;
    private ParameterValueComponent parameterValueComponent0x287CSub3;
    private ParameterValueComponent parameterValueComponent0x287CSub4;
    private ParameterValueComponent parameterValueComponent0x287CSub5;
    private ParameterValueComponent parameterValueComponent0x2884Sub2;
    private ParameterValueComponent parameterValueComponent0x2884Sub3;
    private ParameterValueComponent parameterValueComponent0x2884Sub6;
    private ParameterValueComponent parameterValueComponent0x2894Sub8;
    private ParameterValueComponent parameterValueComponent0x2894Sub7;
    private ParameterValueComponent parameterValueComponent0x28DESub12;
    /// <summary>
    /// The I750AS group has 13 LEDs and 4 ParameterControls whose names carry no index or bit.
    /// Which parameter and bit each one shows cannot be read from the field names.
    /// </summary>
    private ExpandablePanel expandablePanelFunctionStatusI750AS;
    private LedControl ledControl1;
    private LedControl ledControl4;
    private LedControl ledControl5;
    private ParameterControl parameterControl1;
    private LedControl ledControl6;
    private LedControl ledControl12;
    private ParameterControl parameterControl2;
    private LedControl ledControl32;
    private LedControl ledControl45;
    private LedControl ledControl46;
    private ParameterControl parameterControl3;
    private LedControl ledControl47;
    private LedControl ledControl54;
    private LedControl ledControl55;
    private LedControl ledControl69;
    private LedControl ledControl70;
    private ParameterControl parameterControl4;
    /// <summary>
    /// The highest-numbered label field; numbering runs with gaps and does not follow declaration
    /// order.
    /// </summary>
    private Label label50;
  }
}
