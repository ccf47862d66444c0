/*
 * Holds the state and child controls of a Windows Forms dialog that shows module diagnosis for one
 * IDevice. The state is the device, two background colours, an online flag, a connection state and
 * fixed channel caption strings. The controls are seventeen Panel fields named panelEPMS plus a
 * number, many LedControl and Label fields, two ParameterMonitorComponent fields, two
 * ParameterControl fields and one TextBox. The device field is readonly, so it can only be set in
 * a field initializer or a constructor. All fields are private, so a rename only affects code
 * inside DetailModuleDiagnosis, including its other partial declarations.
 */
namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT
{
    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Gui.ParameterToolbox;
    using Lanrovel.Model.Device;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Dies ist die Formularklasse für die ModuleDiagnoseForm.
    /// </summary>
    public partial class DetailModuleDiagnosis : System.Windows.Forms.Form
    {
        /// <summary>
        /// Das Gerät, für das die Modul-Diagnose realisiert wird.
        /// </summary>
        private readonly IDevice device;

        /// <summary>
        /// Speichert die Hintergrundfarbe für alle ReadOnly Textboxen.
        /// </summary>
        private System.Drawing.Color readOnlyBackColor;

        /// <summary>
        /// Speichert die Hintergrundfarbe für alle beschreibbaren Textboxen.
        /// </summary>
        private System.Drawing.Color writeableBackColor;

        /// <summary>
        /// Wurde das Modul online eingelesen?
        /// </summary>
        private bool isOnlineDevice;

        /// <summary>
        /// Der Verbindungszustand des Geräts.
        /// </summary>
        private ConnectionState connectionState;

        #region Constants

        /// <summary>
        /// Text für den Digitalen Kanal 0 speichern.
        /// </summary>
        private const string labelTextDI0 = "DI 0";

        /// <summary>
        /// Text für den Digitalen Kanal 1 speichern.
        /// </summary>
        private const string labelTextDI1 = "DI 1";

        /// <summary>
        /// Text für den Digitalen Kanal 2 speichern.
        /// </summary>
        private const string labelTextDI2 = "DI 2";

        /// <summary>
        /// Text für den Digitalen Kanal 3 speichern.
        /// </summary>
        private const string labelTextDI3 = "DI 3";

        /// <summary>
        /// Text für den Digitalen Kanal 4 speichern.
        /// </summary>
        private const string labelTextDI4 = "DI 4";

        /// <summary>
        /// Text für den Digitalen Kanal 5 speichern.
        /// </summary>
        private const string labelTextDI5 = "DI 5";

        /// <summary>
        /// Text für den Digitalen Kanal 6 speichern.
        /// </summary>
        private const string labelTextDI6 = "DI 6";

        /// <summary>
        /// Text für den Digitalen Kanal 7 speichern.
        /// </summary>
        private const string labelTextDI7 = "DI 7";

        /// <summary>
        /// Text für den Analogen Kanal 0 speichern.
        /// </summary>
        private const string labelTextAO0 = "AO 0";

        /// <summary>
        /// Text für den Analogen Kanal 1 speichern.
        /// </summary>
        private const string labelTextAO1 = "AO 1";

        /// <summary>
        /// Text für den Analogen Kanal 2 speichern.
        /// </summary>
        private const string labelTextAO2 = "AO 2";

        /// <summary>
        /// Text für den Analogen Kanal 3 speichern.
        /// </summary>
        private const string labelTextAO3 = "AO 3";

        /// <summary>
        /// Text für den Kanal 0 speichern.
        /// </summary>
        private const string labelTextCh0 = "Ch 0";

        /// <summary>
        /// Text für den Kanal 1 speichern.
        /// </summary>
        private const string labelTextCh1 = "Ch 1";

        /// <summary>
        /// Text für den Kanal 2 speichern.
        /// </summary>
        private const string labelTextCh2 = "Ch 2";

        #endregion Constants

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Designer controles

        /// <summary>
        /// Both monitor fields have the same type and differ only in name, so the compiler cannot
        /// catch one used where the other was meant.
        /// </summary>
        private ParameterMonitorComponent parameterMonitor;
        private ParameterMonitorComponent parameterMonitorComponent1;
        /// <summary>
        /// parameter0x5005_1 and parameterControl0x5005_1x are both ParameterControl and share the
        /// 0x5005_1 stem that the LED names also use. They differ only in prefix and the trailing
        /// x, so check which one a change is meant for.
        /// </summary>
        private ParameterControl parameter0x5005_1;
        private Label label1;
        private ParameterControl parameterControl0x5005_1x;
        /// <summary>
        /// The first of seventeen Panel fields whose names end in a number; the LED and label
        /// fields declared after a panel mostly carry that same number or a matching P1 or P2
        /// suffix.
        /// </summary>
        private Panel panelEPMS404;
        /// <summary>
        /// Starts the P1 group: LedControl fields named 0x5005_, a number, _bit, a bit number and
        /// _P1, mostly declared next to a Label ending in P1. The numbers used are 2, 3, 5 and 10
        /// to 13.
        /// </summary>
        private LedControl ledControl0x5005_2_bit0_P1;
        private Label labelModuleFaultP1;
        private Label labelChannel1P1;
        private LedControl ledControl0x5005_5_bit6_P1;
        private Label labelProcessAlarmLostP1;
        private LedControl ledControl0x5005_5_bit4_P1;
        private Label labelInternalCommunicationErrorP1;
        private LedControl ledControl0x5005_3_bit4_P1;
        private Label labelChannelInformationAvailableP1;
        private LedControl ledControl0x5005_2_bit7_P1;
        private Label labelParameterisationError_P1;
        private LedControl ledControl0x5005_2_bit4_P1;
        private Label labelNoExternalSupplyVoltageP1;
        /// <summary>
        /// This P1 field does not follow the group's pattern: it starts with ledControl3 and has no
        /// P1 suffix, so a search for _P1 names will not find it. By stem it matches
        /// ledControl0x5005_2_bit3_P2.
        /// </summary>
        private LedControl ledControl3ledControl0x5005_2_bit3;
        private Label labelChannelErrorAvailableP1;
        private LedControl ledControl0x5005_2_bit2_P1;
        private Label labelExternalErrorP1;
        private LedControl ledControl0x5005_2_bit1_P1;
        private Label labelInternalErrorP1;
        private LedControl ledControl0x5005_11_bit7_P1;
        private Label labelMeasuringRangeExceededCh2P1;
        private LedControl ledControl0x5005_11_bit6_P1;
        private Label labelMeasuringRangeNotReachedCh2P1;
        private Label labelProcessAlarmLostCh2P1;
        private LedControl ledControl0x5005_11_bit4_P1;
        private Label labelOpenCircuitCh2P1;
        private Label labelChannel2P1;
        private LedControl ledControl0x5005_10_bit7_P1;
        private Label labelMeasuringRangeExceededCh1P1;
        private LedControl ledControl0x5005_10_bit6_P1;
        private Label labelMeasuringRangeNotReachedCh1P1;
        /// <summary>
        /// Unlike its neighbours, this name has no underscore before P1, so a search for _P1 misses
        /// it.
        /// </summary>
        private LedControl ledControl0x5005_10_bit5P1;
        private Label labelProcessAlarmLostCh1P1;
        private LedControl ledControl0x5005_10_bit4_P1;
        private Label labelOpenCircuitCh1P1;
        /// <summary>
        /// The 11_bit5 P1 field is declared apart from the other stem 11 fields, directly before
        /// the stem 13 fields.
        /// </summary>
        private LedControl ledControl0x5005_11_bit5_P1;
        private LedControl ledControl0x5005_13_bit5_P1;
        private LedControl ledControl0x5005_13_bit7_P1;
        private Label labelMeasuringRangeExceededCh4P1;
        private LedControl ledControl0x5005_13_bit6_P1;
        private Label labelMeasuringRangeNotReachedCh4P1;
        private Label labelProcessAlarmLostCh4P1;
        private LedControl ledControl0x5005_13_bit4_P1;
        private Label labelOpenCircuitCh4P1;
        private Label labelChannel4P1;
        private LedControl ledControl0x5005_12_bit7_P1;
        private Label labelMeasuringRangeExceededCh3P1;
        private LedControl ledControl0x5005_12_bit6_P1;
        private Label labelMeasuringRangeNotReachedCh3P1;
        private LedControl ledControl0x5005_12_bit5_P1;
        private Label labelProcessAlarmLostCh3P1;
        private LedControl ledControl0x5005_12_bit4_P1;
        private Label labelOpenCircuitCh3P1;
        /// <summary>
        /// label1Channel4P1 and labelChannel4P1 are both Label fields with nearly the same name, so
        /// the compiler will not catch using one where the other was meant.
        /// </summary>
        private Label label1Channel4P1;
        /// <summary>
        /// panelEPMS405 and panelEPMS602 are declared back to back, with no LED or label fields
        /// between them or after 405.
        /// </summary>
        private Panel panelEPMS405;
        private Panel panelEPMS602;
        /// <summary>
        /// From here to ledControl34 the fields have generic numbered names with no stem or suffix,
        /// so only the code that uses a field shows its role.
        /// </summary>
        private LedControl ledControl1;
        private Label label4;
        private LedControl ledControl4;
        private Label label5;
        private Label label6;
        private LedControl ledControl7;
        private Label label9;
        private LedControl ledControl8;
        private Label label10;
        private Label label11;
        private LedControl ledControl26;
        private Label label31;
        private LedControl ledControl28;
        private Label label33;
        private LedControl ledControl30;
        private Label label35;
        private LedControl ledControl31;
        private Label label36;
        private LedControl ledControl32;
        private Label label37;
        private LedControl ledControl33;
        private Label label38;
        private LedControl ledControl34;
        /// <summary>
        /// Starts the P2 group. It repeats the P1 stems 2, 3, 5, 10 and 11 with the suffix _P2, in
        /// roughly reverse order, but has no stem 12 or 13 fields. Most of its labels are numbered
        /// (label12 to label26), and only the four error and fault labels at the end carry a P2
        /// name.
        /// </summary>
        private LedControl ledControl0x5005_11_bit5_P2;
        private LedControl ledControl0x5005_11_bit7_P2;
        private Label label12;
        private LedControl ledControl0x5005_11_bit6_P2;
        private Label label13;
        private Label label14;
        private LedControl ledControl0x5005_11_bit4_P2;
        private Label label15;
        private Label label16;
        private LedControl ledControl0x5005_10_bit7_P2;
        private Label label17;
        private LedControl ledControl0x5005_10_bit6_P2;
        private Label label18;
        private LedControl ledControl0x5005_10_bit5_P2;
        private Label label19;
        private LedControl ledControl0x5005_10_bit4_P2;
        private Label label20;
        private Label label21;
        private LedControl ledControl0x5005_5_bit6_P2;
        private Label label22;
        private LedControl ledControl0x5005_5_bit4_P2;
        private Label label23;
        private LedControl ledControl0x5005_3_bit4_P2;
        private Label label24;
        private LedControl ledControl0x5005_2_bit7_P2;
        private Label label25;
        private LedControl ledControl0x5005_2_bit4_P2;
        private Label label26;
        private LedControl ledControl0x5005_2_bit3_P2;
        /// <summary>
        /// These four P2 labels match P1 labels of the same stem, for example
        /// labelChannelErrorAvailableP1 and labelChannelErrorAvailableP2, so edits to one group
        /// usually need the same edit in the other.
        /// </summary>
        private Label labelChannelErrorAvailableP2;
        private LedControl ledControl0x5005_2_bit2_P2;
        private Label labelExternalErrorP2;
        private LedControl ledControl0x5005_2_bit1_P2;
        private Label labelInternalErrorP2;
        private LedControl ledControl0x5005_2_bit0_P2;
        private Label labelModuleFaultP2;
        /// <summary>
        /// panelEPMS601 and panelEPMS600 are declared next to each other; the numbered LED and
        /// label fields that follow carry no panel number in their names.
        /// </summary>
        private Panel panelEPMS601;
        private Panel panelEPMS600;
        private LedControl ledControl50;
        private Label label49;
        private LedControl ledControl37;
        private Label label44;
        private LedControl ledControl40;
        private Label label47;
        private LedControl ledControl42;
        private Label label50;
        private LedControl ledControl43;
        private Label label51;
        private LedControl ledControl44;
        private Label label53;
        private LedControl ledControl45;
        private Label label54;
        private LedControl ledControl46;
        private Label label55;
        private LedControl ledControl47;
        private Label label56;
        private LedControl ledControl48;
        private Label label57;
        private LedControl ledControl49;
        private Label label58;
        private LedControl ledControl2;
        private Label label2;
        private LedControl ledControl3;
        private Label label3;
        private Label label7;
        private LedControl ledControl5;
        private Label label8;
        private LedControl ledControl6;
        private Label label32;
        private Label label40;
        private LedControl ledControl27;
        private Label label41;
        private LedControl ledControl35;
        private Label label42;
        private LedControl ledControl36;
        private Label label43;
        private LedControl ledControl38;
        private Label label45;
        private LedControl ledControl39;
        private Label label46;
        private LedControl ledControl41;
        private Label label48;
        /// <summary>
        /// The only TextBox field declared in the class. The readOnlyBackColor and
        /// writeableBackColor fields hold colours for text boxes.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxType;
        private Label label39;
        /// <summary>
        /// panelEPMS210 starts a different naming scheme: LedControl names use 5005, then Sub, a
        /// number, Bit, a number and the E210 suffix, without the 0x and underscores of the P1 and
        /// P2 groups.
        /// </summary>
        private Panel panelEPMS210;
        /// <summary>
        /// Eight fields cover Sub10 to Sub17, all at Bit4; the next eight cover Sub9 with Bit7 down
        /// to Bit0.
        /// </summary>
        private LedControl ledControl5005Sub17Bit4E210;
        private LedControl ledControl5005Sub16Bit4E210;
        private LedControl ledControl5005Sub15Bit4E210;
        private LedControl ledControl5005Sub14Bit4E210;
        private LedControl ledControl5005Sub13Bit4E210;
        private LedControl ledControl5005Sub12Bit4E210;
        private LedControl ledControl5005Sub11Bit4E210;
        private LedControl ledControl5005Sub10Bit4E210;
        private LedControl ledControl5005Sub9Bit7E210;
        private LedControl ledControl5005Sub9Bit6E210;
        private LedControl ledControl5005Sub9Bit5E210;
        private LedControl ledControl5005Sub9Bit4E210;
        private LedControl ledControl5005Sub9Bit3E210;
        private LedControl ledControl5005Sub9Bit2E210;
        private LedControl ledControl5005Sub9Bit1E210;
        private LedControl ledControl5005Sub9Bit0E210;
        /// <summary>
        /// Besides the eight DI0 to DI7 labels, this panel has one channel error label and one wire
        /// break label, each ending in EPMS210.
        /// </summary>
        private Label lblChannelErrorEPMS210;
        /// <summary>
        /// The DI labels here run 0 to 7, the same range as the labelTextDI0 to labelTextDI7
        /// constants.
        /// </summary>
        private Label lblDI7EPMS210;
        private Label lblDI6EPMS210;
        private Label lblDI5EPMS210;
        private Label lblDI4EPMS210;
        private Label lblDI3EPMS210;
        private Label lblDI2EPMS210;
        private Label lblDI1EPMS210;
        private Label lblDI0EPMS210;
        private Label lblWireBreakEPMS210;
        /// <summary>
        /// panelEPMS312 holds four runs of eight numbered LedControl fields (57 to 64, 25 to 56
        /// with gaps, 17 to 24, and 9 to 16). Each of the first three runs is followed by a Label;
        /// the last run is followed directly by the Sub9 fields.
        /// </summary>
        private Panel panelEPMS312;
        private LedControl ledControl57;
        private LedControl ledControl58;
        private LedControl ledControl59;
        private LedControl ledControl60;
        private LedControl ledControl61;
        private LedControl ledControl62;
        private LedControl ledControl63;
        private LedControl ledControl64;
        /// <summary>
        /// labelWireBreak has no E312 suffix, unlike the other labels of this panel and unlike
        /// lblWireBreakEPMS210.
        /// </summary>
        private Label labelWireBreak;
        private LedControl ledControl25;
        private LedControl ledControl29;
        private LedControl ledControl51;
        private LedControl ledControl52;
        private LedControl ledControl53;
        private LedControl ledControl54;
        private LedControl ledControl55;
        private LedControl ledControl56;
        private Label labelShortCircuitGroundE312;
        private LedControl ledControl17;
        private LedControl ledControl18;
        private LedControl ledControl19;
        private LedControl ledControl20;
        private LedControl ledControl21;
        private LedControl ledControl22;
        private LedControl ledControl23;
        private LedControl ledControl24;
        private Label labelShortCircuitE312;
        private LedControl ledControl9;
        private LedControl ledControl10;
        private LedControl ledControl11;
        private LedControl ledControl12;
        private LedControl ledControl13;
        private LedControl ledControl14;
        private LedControl ledControl15;
        private LedControl ledControl16;
        /// <summary>
        /// These Sub9 Bit0 to Bit7 names are the same as in panelEPMS210; only the E312 or E210
        /// suffix tells the two sets apart.
        /// </summary>
        private LedControl ledControl5005Sub9Bit7E312;
        private LedControl ledControl5005Sub9Bit6E312;
        private LedControl ledControl5005Sub9Bit5E312;
        private LedControl ledControl5005Sub9Bit4E312;
        private LedControl ledControl5005Sub9Bit3E312;
        private LedControl ledControl5005Sub9Bit2E312;
        private LedControl ledControl5005Sub9Bit1E312;
        private LedControl ledControl5005Sub9Bit0E312;
        private Label lblChannelErrorE312;
        private Label labelDI7E312;
        private Label labelDI6E312;
        private Label labelDI5E312;
        private Label labelDI4E312;
        private Label labelDI3E312;
        private Label labelDI2E312;
        private Label labelDI1E312;
        private Label labelDI0E312;
        /// <summary>
        /// Besides the DI0 to DI7 labels, this panel has a channel error label and a configuring
        /// error label, both ending in E312.
        /// </summary>
        private Label lblConfiguringErrorE312;
        /// <summary>
        /// panelEPMS504 declares only AO1 and AO0 labels, with one run of two and one run of four
        /// numbered LedControl fields.
        /// </summary>
        private Panel panelEPMS504;
        private LedControl ledControl71;
        private LedControl ledControl72;
        private Label label27;
        private LedControl ledControl95;
        private LedControl ledControl96;
        private LedControl ledControl103;
        private LedControl ledControl104;
        private Label label30;
        private Label lblAO1E504;
        private Label lblAO0E504;
        private Label label65;
        /// <summary>
        /// panelEPMS505 declares AO3 down to AO0 labels and three runs of four LedControl fields,
        /// each run followed by a Label.
        /// </summary>
        private Panel panelEPMS505;
        private LedControl ledControl79;
        private LedControl ledControl80;
        private LedControl ledControl81;
        private LedControl ledControl82;
        private Label label29;
        private LedControl ledControl97;
        private LedControl ledControl98;
        private LedControl ledControl99;
        private LedControl ledControl100;
        private LedControl ledControl107;
        private LedControl ledControl108;
        private LedControl ledControl109;
        private LedControl ledControl110;
        private Label label52;
        private Label lblAO3E505;
        private Label lblAO2E505;
        private Label lblAO1E505;
        private Label lblAO0E505;
        private Label label68;
        /// <summary>
        /// panelEPMS412 has three runs of four LedControl fields and one run of eight, each
        /// followed by a numbered Label, then AO3 to AO0 labels.
        /// </summary>
        private Panel panelEPMS412;
        private LedControl ledControl87;
        private LedControl ledControl88;
        private LedControl ledControl89;
        private LedControl ledControl90;
        private Label label66;
        private LedControl ledControl83;
        private LedControl ledControl84;
        private LedControl ledControl85;
        private LedControl ledControl86;
        private Label label64;
        private LedControl ledControl65;
        private LedControl ledControl66;
        private LedControl ledControl67;
        private LedControl ledControl68;
        private Label label28;
        private LedControl ledControl69;
        private LedControl ledControl70;
        private LedControl ledControl73;
        private LedControl ledControl74;
        private LedControl ledControl75;
        private LedControl ledControl76;
        private LedControl ledControl77;
        private LedControl ledControl78;
        private Label label34;
        /// <summary>
        /// The AO labels here run 0 to 3, the full range of the labelTextAO0 to labelTextAO3
        /// constants.
        /// </summary>
        private Label lblAO3E412;
        private Label lblAO2E412;
        private Label lblAO1E412;
        private Label lblAO0E412;
        private Label label63;
        /// <summary>
        /// panelEPMS413 has the same shape as panelEPMS412: runs of four, four, four and eight
        /// LedControl fields, each ending in a Label, then four AO labels.
        /// </summary>
        private Panel panelEPMS413;
        private LedControl ledControl91;
        private LedControl ledControl92;
        private LedControl ledControl93;
        private LedControl ledControl94;
        private Label label67;
        private LedControl ledControl101;
        private LedControl ledControl102;
        private LedControl ledControl105;
        private LedControl ledControl106;
        private Label label69;
        private LedControl ledControl111;
        private LedControl ledControl112;
        private LedControl ledControl113;
        private LedControl ledControl114;
        private Label label70;
        private LedControl ledControl115;
        private LedControl ledControl116;
        private LedControl ledControl117;
        private LedControl ledControl118;
        private LedControl ledControl119;
        private LedControl ledControl120;
        private LedControl ledControl121;
        private LedControl ledControl122;
        private Label label71;
        private Label lblAO3E413;
        private Label lblAO2E413;
        private Label lblAO1E413;
        private Label lblAO0E413;
        private Label label76;
        /// <summary>
        /// panelEPMS414 repeats that shape again, with LedControl fields 123 to 142 and four AO
        /// labels.
        /// </summary>
        private Panel panelEPMS414;
        private LedControl ledControl123;
        private LedControl ledControl124;
        private LedControl ledControl125;
        private LedControl ledControl126;
        private Label label77;
        private LedControl ledControl127;
        private LedControl ledControl128;
        private LedControl ledControl129;
        private LedControl ledControl130;
        private Label label78;
        private LedControl ledControl131;
        private LedControl ledControl132;
        private LedControl ledControl133;
        private LedControl ledControl134;
        private Label label79;
        private LedControl ledControl135;
        private LedControl ledControl136;
        private LedControl ledControl137;
        private LedControl ledControl138;
        private LedControl ledControl139;
        private LedControl ledControl140;
        private LedControl ledControl141;
        private LedControl ledControl142;
        private Label label80;
        private Label lblAO3E414;
        private Label lblAO2E414;
        private Label lblAO1E414;
        private Label lblAO0E414;
        private Label label85;
        /// <summary>
        /// panelEPMS415 has two runs of two LedControl fields and one run of four, each followed by
        /// a Label, then only AO1 and AO0 labels.
        /// </summary>
        private Panel panelEPMS415;
        private LedControl ledControl145;
        private LedControl ledControl146;
        private Label label86;
        private LedControl ledControl149;
        private LedControl ledControl150;
        private Label label87;
        private LedControl ledControl157;
        private LedControl ledControl158;
        private LedControl ledControl161;
        private LedControl ledControl162;
        private Label label89;
        private Label lblAO1E415;
        private Label lblAO0E415;
        private Label label94;
        /// <summary>
        /// panelEPMS410 has the same shape as panelEPMS415: runs of two, two and four LedControl
        /// fields, then AO1 and AO0 labels.
        /// </summary>
        private Panel panelEPMS410;
        private LedControl ledControl143;
        private LedControl ledControl144;
        private Label label59;
        private LedControl ledControl147;
        private LedControl ledControl148;
        private Label label60;
        private LedControl ledControl151;
        private LedControl ledControl152;
        private LedControl ledControl153;
        private LedControl ledControl154;
        private Label label61;
        private Label lblAO1E410;
        private Label lblAO0E410;
        private Label label73;
        /// <summary>
        /// panelEPMS411 has only one AO label (AO0), and it declares ledControl155 and label75
        /// after it, out of step with the other panels.
        /// </summary>
        private Panel panelEPMS411;
        private LedControl ledControl156;
        private Label label62;
        private LedControl ledControl160;
        private Label label72;
        private LedControl ledControl164;
        private LedControl ledControl166;
        private Label label74;
        private Label lblAO0E411;
        private Label label82;
        private LedControl ledControl155;
        private Label label75;
        /// <summary>
        /// panelEPMS409 has six runs of two LedControl fields and one run of four, each followed by
        /// a Label, then AO1 and AO0 labels.
        /// </summary>
        private Panel panelEPMS409;
        private LedControl ledControl159;
        private LedControl ledControl163;
        private Label label90;
        private LedControl ledControl168;
        private LedControl ledControl169;
        private Label label91;
        private LedControl ledControl172;
        private LedControl ledControl173;
        private Label label96;
        private LedControl ledControl165;
        private LedControl ledControl167;
        private Label label81;
        private LedControl ledControl170;
        private LedControl ledControl171;
        private Label label83;
        private LedControl ledControl174;
        private LedControl ledControl175;
        private Label label84;
        private LedControl ledControl178;
        private LedControl ledControl179;
        private LedControl ledControl182;
        private LedControl ledControl183;
        private Label label88;
        private Label lblAO1E409;
        private Label lblAO0E409;
        private Label label95;
        /// <summary>
        /// panelEPMS416 is the only panel with Ch labels instead of AO or DI labels. Its six
        /// LedControl fields come before a single label93.
        /// </summary>
        private Panel panelEPMS416;
        private LedControl ledControl185;
        private LedControl ledControl186;
        private LedControl ledControl187;
        private LedControl ledControl189;
        private LedControl ledControl190;
        private LedControl ledControl191;
        private Label label93;
        /// <summary>
        /// Ch labels here run 0 to 2, the same as the labelTextCh0 to labelTextCh2 constants.
        /// label101 after them is the last declared control.
        /// </summary>
        private Label lblCh2E416;
        private Label lblCh1E416;
        private Label lblCh0E416;
        private Label label101;

        #endregion Designer controles
    }
}
