namespace Lanrovel.ParameterDialogs.Devicei900.Basic.ApplicationFeedback
{
    partial class ApplicationFeedbackControl
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationFeedbackControl));
            this.expandablePanelSinCosHiperface = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.panel0x2C5ASub20Eq5 = new System.Windows.Forms.Panel();
            this.parameterControl0x2C56Sub0Eq5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C52Sub15Eq5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C52Sub16Eq5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C52Sub2Eq5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C5ASub20Eq5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label54 = new System.Windows.Forms.Label();
            this.parameterControl0x2C50Sub0Eq7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C52Sub2Eq7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C52Sub16 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel7 = new System.Windows.Forms.Panel();
            this.panelOffline2C52Sub12Label = new System.Windows.Forms.Panel();
            this.label60 = new System.Windows.Forms.Label();
            this.panelOffline2C52Sub12Value = new System.Windows.Forms.Panel();
            this.textBox2C52Sub12 = new System.Windows.Forms.TextBox();
            this.parameterControl0x2C52sub13 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C52sub14 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C52sub12 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel5 = new System.Windows.Forms.Panel();
            this.buttonSelectEncoder = new System.Windows.Forms.Button();
            this.panel0x2C50Sub0Eq7 = new System.Windows.Forms.Panel();
            this.panel_Eq7 = new System.Windows.Forms.Panel();
            this.label59 = new System.Windows.Forms.Label();
            this.label58 = new System.Windows.Forms.Label();
            this.label56 = new System.Windows.Forms.Label();
            this.parameterControl0x2C58sub14_Eq7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C58sub12_Eq7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label57 = new System.Windows.Forms.Label();
            this.parameterControl0x2C52sub15_Eq7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl10 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label55 = new System.Windows.Forms.Label();
            this.parameterControl0x2C58Sub10Eq7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C58Sub9Eq7_a = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label50 = new System.Windows.Forms.Label();
            this.label51 = new System.Windows.Forms.Label();
            this.label52 = new System.Windows.Forms.Label();
            this.pictureBox20 = new System.Windows.Forms.PictureBox();
            this.label53 = new System.Windows.Forms.Label();
            this.parameterControl0x2C58Sub4Eq7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C58Sub3Eq7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x2C50Sub0Eq6 = new System.Windows.Forms.Panel();
            this.parameterControl0x2C5ASub23 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C5ASub22 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBox10 = new System.Windows.Forms.PictureBox();
            this.pictureBox11 = new System.Windows.Forms.PictureBox();
            this.label22 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.parameterControl1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label24 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this.parameterControl4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBox12 = new System.Windows.Forms.PictureBox();
            this.pictureBox13 = new System.Windows.Forms.PictureBox();
            this.parameterControl7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl8 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl9 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x2C50Sub0Eq5 = new System.Windows.Forms.Panel();
            this.parameterControli0x2C5ASub23 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControll0x2C5ASub22 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBox9 = new System.Windows.Forms.PictureBox();
            this.pictureBox8 = new System.Windows.Forms.PictureBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.parameterControl0x2C5ASub13 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C5ASub12 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C5ASub8 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.parameterControl0x2C5ASub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C5ASub9 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C5ASub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.parameterControl0x2C5ASub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C5ASub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C5ASub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x2C50Sub0Eq4 = new System.Windows.Forms.Panel();
            this.panel0x2C58Sub10_Eq4 = new System.Windows.Forms.Panel();
            this.label45 = new System.Windows.Forms.Label();
            this.parameterControl0x2C58Sub10Eq4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C56Sub0Eq4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label46 = new System.Windows.Forms.Label();
            this.label0x2C48Sub10Eq4_a = new System.Windows.Forms.Label();
            this.label0x2C48Sub10Eq4_b = new System.Windows.Forms.Label();
            this.parameterControl0x2C52Sub1Eq4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label47 = new System.Windows.Forms.Label();
            this.parameterControl0x2C58Sub9Eq4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBox19 = new System.Windows.Forms.PictureBox();
            this.label48 = new System.Windows.Forms.Label();
            this.parameterControl0x2C58Sub4Eq4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C58Sub3Eq4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label49 = new System.Windows.Forms.Label();
            this.parameterControl0x2C52Sub2Eq4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C50Sub0Eq4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x2C50Sub0Eq3 = new System.Windows.Forms.Panel();
            this.label19 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.pictureBox7 = new System.Windows.Forms.PictureBox();
            this.panel0x2C50Sub0Eq2 = new System.Windows.Forms.Panel();
            this.parameterControl0x2C51sub10 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.ledControl0x2C51Sub8 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterControl0x2C51Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C51Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C51Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C51Sub7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C51Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.panel0x2C50Sub0Eq1 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.label31 = new System.Windows.Forms.Label();
            this.parameterControl0x2C56Sub0a = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C52Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C50Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.expandablePanelResolver = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.parameterDialogLabel1 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.parameterControl0x2C56Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C53Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panelTop = new System.Windows.Forms.Panel();
            this.parameterControl0x60E5Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x60E4Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label5 = new System.Windows.Forms.Label();
            this.parameterControl0x2C55Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2DDFSub6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterValueComponent0x2C50Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2C51Sub8 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parValComp_2DDF_6 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.toolTipBtnSelectEncoder = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipBtnSelectResolver = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipForDisabledButtons = new System.Windows.Forms.ToolTip(this.components);
            this.parameterValueComponent0x6041Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.expandablePanelProcessingOfEncoderSignal = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.parameterControl0x500Bsub11 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500Bsub10 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500Bsub65 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500Bsub62 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500Bsub61 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500Bsub68 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500Bsub67 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500Bsub66 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500Bsub64 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500Bsub60 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.Dead_Time_Compensation = new System.Windows.Forms.Label();
            this.Position_filter = new System.Windows.Forms.Label();
            this.Encoder_Position = new System.Windows.Forms.Label();
            this.pictureBox14 = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.parameterControl20x500Bsub68 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500Bsub63 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label35 = new System.Windows.Forms.Label();
            this.label34 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.parameterControl20x500Bsub63 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl20x500Bsub61 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl20x500Bsub11 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl20x500Bsub10 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label33 = new System.Windows.Forms.Label();
            this.label32 = new System.Windows.Forms.Label();
            this.label30 = new System.Windows.Forms.Label();
            this.parameterControl20x500Bsub67 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl20x500Bsub64 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl20x500Bsub60 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBox15 = new System.Windows.Forms.PictureBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label39 = new System.Windows.Forms.Label();
            this.label38 = new System.Windows.Forms.Label();
            this.label37 = new System.Windows.Forms.Label();
            this.label36 = new System.Windows.Forms.Label();
            this.parameterControl30x500Bsub61 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl30x500Bsub11 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl30x500Bsub10 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl30x500Bsub68 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl30x500Bsub67 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl30x500Bsub64 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl30x500Bsub60 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBox16 = new System.Windows.Forms.PictureBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.parameterControl40x500Bsub66 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl40x500Bsub65 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterValueComponent0x500xSub60 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500xSub61 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500xSub63 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.expandablePanelSlotAHTL = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.buttonSelectHtlEncoder = new System.Windows.Forms.Button();
            this.panelHTL3 = new System.Windows.Forms.Panel();
            this.label40 = new System.Windows.Forms.Label();
            this.pictureBox17 = new System.Windows.Forms.PictureBox();
            this.panelHTL2 = new System.Windows.Forms.Panel();
            this.label41 = new System.Windows.Forms.Label();
            this.pictureBox18 = new System.Windows.Forms.PictureBox();
            this.panelHTL1 = new System.Windows.Forms.Panel();
            this.label42 = new System.Windows.Forms.Label();
            this.pictureBox24 = new System.Windows.Forms.PictureBox();
            this.warningHTLpanel1 = new System.Windows.Forms.Panel();
            this.pictureBox25 = new System.Windows.Forms.PictureBox();
            this.label43 = new System.Windows.Forms.Label();
            this.parameterControlHTL0x2630Sub003 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControlHTL0x2C52Sub10 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label44 = new System.Windows.Forms.Label();
            this.parameterControlHTL0x2C52Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterValueComponent0x2630Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2C52sub16 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2C52sub12 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponentox2C52sub14 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2C52sub15 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.expandablePanelDigitalFrequency = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.label61 = new System.Windows.Forms.Label();
            this.parameterControl0x2C52Sub001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C52Sub002 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C52Sub10 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2647Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2647Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2647Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2647Sub6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2647Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBox21 = new System.Windows.Forms.PictureBox();
            this.label62 = new System.Windows.Forms.Label();
            this.label63 = new System.Windows.Forms.Label();
            this.label64 = new System.Windows.Forms.Label();
            this.label65 = new System.Windows.Forms.Label();
            this.parameterControl0x2648Sub001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2648Sub002 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl2648Sub004 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2648Sub008 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2648Sub005 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2648Sub006 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2648Sub7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBox22 = new System.Windows.Forms.PictureBox();
            this.label68 = new System.Windows.Forms.Label();
            this.label67 = new System.Windows.Forms.Label();
            this.label66 = new System.Windows.Forms.Label();
            this.panel9 = new System.Windows.Forms.Panel();
            this.label69 = new System.Windows.Forms.Label();
            this.pictureBox23 = new System.Windows.Forms.PictureBox();
            this.expandablePanelSinCosHiperface.SuspendLayout();
            this.panel0x2C5ASub20Eq5.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panelOffline2C52Sub12Label.SuspendLayout();
            this.panelOffline2C52Sub12Value.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel0x2C50Sub0Eq7.SuspendLayout();
            this.panel_Eq7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox20)).BeginInit();
            this.panel0x2C50Sub0Eq6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox13)).BeginInit();
            this.panel0x2C50Sub0Eq5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            this.panel0x2C50Sub0Eq4.SuspendLayout();
            this.panel0x2C58Sub10_Eq4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox19)).BeginInit();
            this.panel0x2C50Sub0Eq3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
            this.panel0x2C50Sub0Eq2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.panel0x2C50Sub0Eq1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.expandablePanelResolver.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.expandablePanelProcessingOfEncoderSignal.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox14)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox15)).BeginInit();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox16)).BeginInit();
            this.panel4.SuspendLayout();
            this.expandablePanelSlotAHTL.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panelHTL3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox17)).BeginInit();
            this.panelHTL2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox18)).BeginInit();
            this.panelHTL1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox24)).BeginInit();
            this.warningHTLpanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox25)).BeginInit();
            this.expandablePanelDigitalFrequency.SuspendLayout();
            this.panel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox21)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox22)).BeginInit();
            this.panel9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox23)).BeginInit();
            this.SuspendLayout();
            // 
            // expandablePanelSinCosHiperface
            // 
            this.expandablePanelSinCosHiperface.Controls.Add(this.panel0x2C5ASub20Eq5);
            this.expandablePanelSinCosHiperface.Controls.Add(this.label54);
            this.expandablePanelSinCosHiperface.Controls.Add(this.parameterControl0x2C50Sub0Eq7);
            this.expandablePanelSinCosHiperface.Controls.Add(this.parameterControl0x2C52Sub2Eq7);
            this.expandablePanelSinCosHiperface.Controls.Add(this.parameterControl0x2C52Sub16);
            this.expandablePanelSinCosHiperface.Controls.Add(this.panel7);
            this.expandablePanelSinCosHiperface.Controls.Add(this.panel5);
            this.expandablePanelSinCosHiperface.Controls.Add(this.panel0x2C50Sub0Eq7);
            this.expandablePanelSinCosHiperface.Controls.Add(this.panel0x2C50Sub0Eq6);
            this.expandablePanelSinCosHiperface.Controls.Add(this.panel0x2C50Sub0Eq5);
            this.expandablePanelSinCosHiperface.Controls.Add(this.panel0x2C50Sub0Eq4);
            this.expandablePanelSinCosHiperface.Controls.Add(this.panel0x2C50Sub0Eq3);
            this.expandablePanelSinCosHiperface.Controls.Add(this.panel0x2C50Sub0Eq2);
            this.expandablePanelSinCosHiperface.Controls.Add(this.panel0x2C50Sub0Eq1);
            this.expandablePanelSinCosHiperface.Controls.Add(this.label31);
            this.expandablePanelSinCosHiperface.Controls.Add(this.parameterControl0x2C56Sub0a);
            this.expandablePanelSinCosHiperface.Controls.Add(this.parameterControl0x2C52Sub1);
            this.expandablePanelSinCosHiperface.Controls.Add(this.parameterControl0x2C50Sub0);
            resources.ApplyResources(this.expandablePanelSinCosHiperface, "expandablePanelSinCosHiperface");
            this.expandablePanelSinCosHiperface.ExpandedHeight = 450;
            this.expandablePanelSinCosHiperface.Name = "expandablePanelSinCosHiperface";
            // 
            // panel0x2C5ASub20Eq5
            // 
            this.panel0x2C5ASub20Eq5.Controls.Add(this.parameterControl0x2C56Sub0Eq5);
            this.panel0x2C5ASub20Eq5.Controls.Add(this.parameterControl0x2C52Sub15Eq5);
            this.panel0x2C5ASub20Eq5.Controls.Add(this.parameterControl0x2C52Sub16Eq5);
            this.panel0x2C5ASub20Eq5.Controls.Add(this.parameterControl0x2C52Sub2Eq5);
            this.panel0x2C5ASub20Eq5.Controls.Add(this.parameterControl0x2C5ASub20Eq5);
            resources.ApplyResources(this.panel0x2C5ASub20Eq5, "panel0x2C5ASub20Eq5");
            this.panel0x2C5ASub20Eq5.Name = "panel0x2C5ASub20Eq5";
            // 
            // parameterControl0x2C56Sub0Eq5
            // 
            this.parameterControl0x2C56Sub0Eq5.AllowEdit = false;
            this.parameterControl0x2C56Sub0Eq5.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControl0x2C56Sub0Eq5, "parameterControl0x2C56Sub0Eq5");
            this.parameterControl0x2C56Sub0Eq5.Name = "parameterControl0x2C56Sub0Eq5";
            this.parameterControl0x2C56Sub0Eq5.ParameterId = "I2C56:0";
            this.parameterControl0x2C56Sub0Eq5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C52Sub15Eq5
            // 
            resources.ApplyResources(this.parameterControl0x2C52Sub15Eq5, "parameterControl0x2C52Sub15Eq5");
            this.parameterControl0x2C52Sub15Eq5.Name = "parameterControl0x2C52Sub15Eq5";
            this.parameterControl0x2C52Sub15Eq5.ParameterId = "I2C52:15";
            this.parameterControl0x2C52Sub15Eq5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C52Sub16Eq5
            // 
            this.parameterControl0x2C52Sub16Eq5.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2C52Sub16Eq5, "parameterControl0x2C52Sub16Eq5");
            this.parameterControl0x2C52Sub16Eq5.Name = "parameterControl0x2C52Sub16Eq5";
            this.parameterControl0x2C52Sub16Eq5.ParameterId = "I2C52:16";
            this.parameterControl0x2C52Sub16Eq5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C52Sub2Eq5
            // 
            this.parameterControl0x2C52Sub2Eq5.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControl0x2C52Sub2Eq5, "parameterControl0x2C52Sub2Eq5");
            this.parameterControl0x2C52Sub2Eq5.Name = "parameterControl0x2C52Sub2Eq5";
            this.parameterControl0x2C52Sub2Eq5.ParameterId = "I2C52:2";
            this.parameterControl0x2C52Sub2Eq5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C5ASub20Eq5
            // 
            this.parameterControl0x2C5ASub20Eq5.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2C5ASub20Eq5, "parameterControl0x2C5ASub20Eq5");
            this.parameterControl0x2C5ASub20Eq5.Name = "parameterControl0x2C5ASub20Eq5";
            this.parameterControl0x2C5ASub20Eq5.ParameterId = "I2C5A:20";
            this.parameterControl0x2C5ASub20Eq5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label54
            // 
            this.label54.AutoEllipsis = true;
            resources.ApplyResources(this.label54, "label54");
            this.label54.Name = "label54";
            // 
            // parameterControl0x2C50Sub0Eq7
            // 
            this.parameterControl0x2C50Sub0Eq7.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2C50Sub0Eq7, "parameterControl0x2C50Sub0Eq7");
            this.parameterControl0x2C50Sub0Eq7.Name = "parameterControl0x2C50Sub0Eq7";
            this.parameterControl0x2C50Sub0Eq7.ParameterId = "I2C50:0";
            this.parameterControl0x2C50Sub0Eq7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C52Sub2Eq7
            // 
            this.parameterControl0x2C52Sub2Eq7.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControl0x2C52Sub2Eq7, "parameterControl0x2C52Sub2Eq7");
            this.parameterControl0x2C52Sub2Eq7.Name = "parameterControl0x2C52Sub2Eq7";
            this.parameterControl0x2C52Sub2Eq7.ParameterId = "I2C52:2";
            this.parameterControl0x2C52Sub2Eq7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C52Sub16
            // 
            this.parameterControl0x2C52Sub16.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2C52Sub16, "parameterControl0x2C52Sub16");
            this.parameterControl0x2C52Sub16.Name = "parameterControl0x2C52Sub16";
            this.parameterControl0x2C52Sub16.ParameterId = "I2C52:16";
            this.parameterControl0x2C52Sub16.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.panelOffline2C52Sub12Label);
            this.panel7.Controls.Add(this.panelOffline2C52Sub12Value);
            this.panel7.Controls.Add(this.parameterControl0x2C52sub13);
            this.panel7.Controls.Add(this.parameterControl0x2C52sub14);
            this.panel7.Controls.Add(this.parameterControl0x2C52sub12);
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.Name = "panel7";
            // 
            // panelOffline2C52Sub12Label
            // 
            this.panelOffline2C52Sub12Label.Controls.Add(this.label60);
            resources.ApplyResources(this.panelOffline2C52Sub12Label, "panelOffline2C52Sub12Label");
            this.panelOffline2C52Sub12Label.Name = "panelOffline2C52Sub12Label";
            // 
            // label60
            // 
            resources.ApplyResources(this.label60, "label60");
            this.label60.Name = "label60";
            // 
            // panelOffline2C52Sub12Value
            // 
            this.panelOffline2C52Sub12Value.Controls.Add(this.textBox2C52Sub12);
            resources.ApplyResources(this.panelOffline2C52Sub12Value, "panelOffline2C52Sub12Value");
            this.panelOffline2C52Sub12Value.Name = "panelOffline2C52Sub12Value";
            // 
            // textBox2C52Sub12
            // 
            resources.ApplyResources(this.textBox2C52Sub12, "textBox2C52Sub12");
            this.textBox2C52Sub12.Name = "textBox2C52Sub12";
            this.textBox2C52Sub12.ReadOnly = true;
            // 
            // parameterControl0x2C52sub13
            // 
            resources.ApplyResources(this.parameterControl0x2C52sub13, "parameterControl0x2C52sub13");
            this.parameterControl0x2C52sub13.Name = "parameterControl0x2C52sub13";
            this.parameterControl0x2C52sub13.ParameterId = "I2C52:13";
            this.parameterControl0x2C52sub13.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C52sub14
            // 
            resources.ApplyResources(this.parameterControl0x2C52sub14, "parameterControl0x2C52sub14");
            this.parameterControl0x2C52sub14.Name = "parameterControl0x2C52sub14";
            this.parameterControl0x2C52sub14.ParameterId = "I2C52:14";
            this.parameterControl0x2C52sub14.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C52sub12
            // 
            resources.ApplyResources(this.parameterControl0x2C52sub12, "parameterControl0x2C52sub12");
            this.parameterControl0x2C52sub12.Name = "parameterControl0x2C52sub12";
            this.parameterControl0x2C52sub12.ParameterId = "I2C52:12";
            this.parameterControl0x2C52sub12.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.buttonSelectEncoder);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            this.panel5.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ExpandablePanel_MouseMove);
            // 
            // buttonSelectEncoder
            // 
            resources.ApplyResources(this.buttonSelectEncoder, "buttonSelectEncoder");
            this.buttonSelectEncoder.Name = "buttonSelectEncoder";
            this.buttonSelectEncoder.UseVisualStyleBackColor = true;
            this.buttonSelectEncoder.Click += new System.EventHandler(this.ButtonSelectEncoder_Click);
            // 
            // panel0x2C50Sub0Eq7
            // 
            this.panel0x2C50Sub0Eq7.Controls.Add(this.panel_Eq7);
            this.panel0x2C50Sub0Eq7.Controls.Add(this.parameterControl10);
            this.panel0x2C50Sub0Eq7.Controls.Add(this.label55);
            this.panel0x2C50Sub0Eq7.Controls.Add(this.parameterControl0x2C58Sub10Eq7);
            this.panel0x2C50Sub0Eq7.Controls.Add(this.parameterControl0x2C58Sub9Eq7_a);
            this.panel0x2C50Sub0Eq7.Controls.Add(this.label50);
            this.panel0x2C50Sub0Eq7.Controls.Add(this.label51);
            this.panel0x2C50Sub0Eq7.Controls.Add(this.label52);
            this.panel0x2C50Sub0Eq7.Controls.Add(this.pictureBox20);
            this.panel0x2C50Sub0Eq7.Controls.Add(this.label53);
            this.panel0x2C50Sub0Eq7.Controls.Add(this.parameterControl0x2C58Sub4Eq7);
            this.panel0x2C50Sub0Eq7.Controls.Add(this.parameterControl0x2C58Sub3Eq7);
            resources.ApplyResources(this.panel0x2C50Sub0Eq7, "panel0x2C50Sub0Eq7");
            this.panel0x2C50Sub0Eq7.Name = "panel0x2C50Sub0Eq7";
            // 
            // panel_Eq7
            // 
            this.panel_Eq7.Controls.Add(this.label59);
            this.panel_Eq7.Controls.Add(this.label58);
            this.panel_Eq7.Controls.Add(this.label56);
            this.panel_Eq7.Controls.Add(this.parameterControl0x2C58sub14_Eq7);
            this.panel_Eq7.Controls.Add(this.parameterControl0x2C58sub12_Eq7);
            this.panel_Eq7.Controls.Add(this.label57);
            this.panel_Eq7.Controls.Add(this.parameterControl0x2C52sub15_Eq7);
            resources.ApplyResources(this.panel_Eq7, "panel_Eq7");
            this.panel_Eq7.Name = "panel_Eq7";
            // 
            // label59
            // 
            resources.ApplyResources(this.label59, "label59");
            this.label59.Name = "label59";
            // 
            // label58
            // 
            resources.ApplyResources(this.label58, "label58");
            this.label58.Name = "label58";
            // 
            // label56
            // 
            resources.ApplyResources(this.label56, "label56");
            this.label56.Name = "label56";
            // 
            // parameterControl0x2C58sub14_Eq7
            // 
            this.parameterControl0x2C58sub14_Eq7.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x2C58sub14_Eq7, "parameterControl0x2C58sub14_Eq7");
            this.parameterControl0x2C58sub14_Eq7.Name = "parameterControl0x2C58sub14_Eq7";
            this.parameterControl0x2C58sub14_Eq7.ParameterId = "I2C58:14";
            this.parameterControl0x2C58sub14_Eq7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C58sub14_Eq7.UnitText = "";
            // 
            // parameterControl0x2C58sub12_Eq7
            // 
            this.parameterControl0x2C58sub12_Eq7.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x2C58sub12_Eq7, "parameterControl0x2C58sub12_Eq7");
            this.parameterControl0x2C58sub12_Eq7.Name = "parameterControl0x2C58sub12_Eq7";
            this.parameterControl0x2C58sub12_Eq7.ParameterId = "I2C58:12";
            this.parameterControl0x2C58sub12_Eq7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C58sub12_Eq7.UnitText = "";
            // 
            // label57
            // 
            resources.ApplyResources(this.label57, "label57");
            this.label57.Name = "label57";
            // 
            // parameterControl0x2C52sub15_Eq7
            // 
            resources.ApplyResources(this.parameterControl0x2C52sub15_Eq7, "parameterControl0x2C52sub15_Eq7");
            this.parameterControl0x2C52sub15_Eq7.Name = "parameterControl0x2C52sub15_Eq7";
            this.parameterControl0x2C52sub15_Eq7.ParameterId = "I2C52:15";
            this.parameterControl0x2C52sub15_Eq7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl10
            // 
            this.parameterControl10.AllowEdit = false;
            this.parameterControl10.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControl10, "parameterControl10");
            this.parameterControl10.Name = "parameterControl10";
            this.parameterControl10.ParameterId = "I2C56:0";
            this.parameterControl10.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label55
            // 
            resources.ApplyResources(this.label55, "label55");
            this.label55.Name = "label55";
            // 
            // parameterControl0x2C58Sub10Eq7
            // 
            this.parameterControl0x2C58Sub10Eq7.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x2C58Sub10Eq7, "parameterControl0x2C58Sub10Eq7");
            this.parameterControl0x2C58Sub10Eq7.Name = "parameterControl0x2C58Sub10Eq7";
            this.parameterControl0x2C58Sub10Eq7.ParameterId = "I2C58:10";
            this.parameterControl0x2C58Sub10Eq7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C58Sub10Eq7.UnitText = "";
            // 
            // parameterControl0x2C58Sub9Eq7_a
            // 
            this.parameterControl0x2C58Sub9Eq7_a.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x2C58Sub9Eq7_a, "parameterControl0x2C58Sub9Eq7_a");
            this.parameterControl0x2C58Sub9Eq7_a.Name = "parameterControl0x2C58Sub9Eq7_a";
            this.parameterControl0x2C58Sub9Eq7_a.ParameterId = "I2C58:9";
            this.parameterControl0x2C58Sub9Eq7_a.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C58Sub9Eq7_a.UnitText = "";
            // 
            // label50
            // 
            resources.ApplyResources(this.label50, "label50");
            this.label50.Name = "label50";
            // 
            // label51
            // 
            resources.ApplyResources(this.label51, "label51");
            this.label51.Name = "label51";
            // 
            // label52
            // 
            resources.ApplyResources(this.label52, "label52");
            this.label52.Name = "label52";
            // 
            // pictureBox20
            // 
            this.pictureBox20.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.EnDat_2_2_absolute_encoderSubD15_175x150;
            resources.ApplyResources(this.pictureBox20, "pictureBox20");
            this.pictureBox20.Name = "pictureBox20";
            this.pictureBox20.TabStop = false;
            // 
            // label53
            // 
            resources.ApplyResources(this.label53, "label53");
            this.label53.Name = "label53";
            // 
            // parameterControl0x2C58Sub4Eq7
            // 
            this.parameterControl0x2C58Sub4Eq7.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2C58Sub4Eq7, "parameterControl0x2C58Sub4Eq7");
            this.parameterControl0x2C58Sub4Eq7.Name = "parameterControl0x2C58Sub4Eq7";
            this.parameterControl0x2C58Sub4Eq7.ParameterId = "I2C58:4";
            this.parameterControl0x2C58Sub4Eq7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C58Sub3Eq7
            // 
            this.parameterControl0x2C58Sub3Eq7.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2C58Sub3Eq7, "parameterControl0x2C58Sub3Eq7");
            this.parameterControl0x2C58Sub3Eq7.Name = "parameterControl0x2C58Sub3Eq7";
            this.parameterControl0x2C58Sub3Eq7.ParameterId = "I2C58:3";
            this.parameterControl0x2C58Sub3Eq7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panel0x2C50Sub0Eq6
            // 
            this.panel0x2C50Sub0Eq6.Controls.Add(this.parameterControl0x2C5ASub23);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.parameterControl0x2C5ASub22);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.pictureBox10);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.pictureBox11);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.label22);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.label23);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.parameterControl1);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.parameterControl2);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.parameterControl3);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.label24);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.label25);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.label26);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.label27);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.label28);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.label29);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.parameterControl4);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.parameterControl5);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.parameterControl6);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.pictureBox12);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.pictureBox13);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.parameterControl7);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.parameterControl8);
            this.panel0x2C50Sub0Eq6.Controls.Add(this.parameterControl9);
            resources.ApplyResources(this.panel0x2C50Sub0Eq6, "panel0x2C50Sub0Eq6");
            this.panel0x2C50Sub0Eq6.Name = "panel0x2C50Sub0Eq6";
            // 
            // parameterControl0x2C5ASub23
            // 
            this.parameterControl0x2C5ASub23.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControl0x2C5ASub23, "parameterControl0x2C5ASub23");
            this.parameterControl0x2C5ASub23.Name = "parameterControl0x2C5ASub23";
            this.parameterControl0x2C5ASub23.ParameterId = "I2C5A:23";
            this.parameterControl0x2C5ASub23.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C5ASub22
            // 
            this.parameterControl0x2C5ASub22.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControl0x2C5ASub22, "parameterControl0x2C5ASub22");
            this.parameterControl0x2C5ASub22.Name = "parameterControl0x2C5ASub22";
            this.parameterControl0x2C5ASub22.ParameterId = "I2C5A:22";
            this.parameterControl0x2C5ASub22.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBox10
            // 
            this.pictureBox10.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.reference_B_16x16;
            resources.ApplyResources(this.pictureBox10, "pictureBox10");
            this.pictureBox10.Name = "pictureBox10";
            this.pictureBox10.TabStop = false;
            // 
            // pictureBox11
            // 
            this.pictureBox11.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.reference_A_16x16;
            resources.ApplyResources(this.pictureBox11, "pictureBox11");
            this.pictureBox11.Name = "pictureBox11";
            this.pictureBox11.TabStop = false;
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // 
            // label23
            // 
            resources.ApplyResources(this.label23, "label23");
            this.label23.Name = "label23";
            // 
            // parameterControl1
            // 
            this.parameterControl1.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl1, "parameterControl1");
            this.parameterControl1.Name = "parameterControl1";
            this.parameterControl1.ParameterId = "I2C5A:13";
            this.parameterControl1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl2
            // 
            this.parameterControl2.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl2, "parameterControl2");
            this.parameterControl2.Name = "parameterControl2";
            this.parameterControl2.ParameterId = "I2C5A:12";
            this.parameterControl2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl3
            // 
            this.parameterControl3.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControl3, "parameterControl3");
            this.parameterControl3.Name = "parameterControl3";
            this.parameterControl3.ParameterId = "I2C5A:8";
            this.parameterControl3.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            // 
            // label25
            // 
            resources.ApplyResources(this.label25, "label25");
            this.label25.Name = "label25";
            // 
            // label26
            // 
            resources.ApplyResources(this.label26, "label26");
            this.label26.Name = "label26";
            // 
            // label27
            // 
            resources.ApplyResources(this.label27, "label27");
            this.label27.Name = "label27";
            // 
            // label28
            // 
            resources.ApplyResources(this.label28, "label28");
            this.label28.Name = "label28";
            // 
            // label29
            // 
            resources.ApplyResources(this.label29, "label29");
            this.label29.Name = "label29";
            // 
            // parameterControl4
            // 
            this.parameterControl4.LanrovelLayout = 5;
            resources.ApplyResources(this.parameterControl4, "parameterControl4");
            this.parameterControl4.Name = "parameterControl4";
            this.parameterControl4.ParameterId = "I2C5A:5";
            this.parameterControl4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl5
            // 
            this.parameterControl5.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControl5, "parameterControl5");
            this.parameterControl5.Name = "parameterControl5";
            this.parameterControl5.ParameterId = "I2C5A:9";
            this.parameterControl5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl6
            // 
            this.parameterControl6.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControl6, "parameterControl6");
            this.parameterControl6.Name = "parameterControl6";
            this.parameterControl6.ParameterId = "I2C5A:2";
            this.parameterControl6.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBox12
            // 
            this.pictureBox12.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.SinCos_SSI_EncoderSubD15_175x150;
            resources.ApplyResources(this.pictureBox12, "pictureBox12");
            this.pictureBox12.Name = "pictureBox12";
            this.pictureBox12.TabStop = false;
            // 
            // pictureBox13
            // 
            this.pictureBox13.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.SSI_telegram_350x75;
            resources.ApplyResources(this.pictureBox13, "pictureBox13");
            this.pictureBox13.Name = "pictureBox13";
            this.pictureBox13.TabStop = false;
            // 
            // parameterControl7
            // 
            this.parameterControl7.LanrovelLayout = 5;
            resources.ApplyResources(this.parameterControl7, "parameterControl7");
            this.parameterControl7.Name = "parameterControl7";
            this.parameterControl7.ParameterId = "I2C5A:4";
            this.parameterControl7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl8
            // 
            this.parameterControl8.LanrovelLayout = 5;
            resources.ApplyResources(this.parameterControl8, "parameterControl8");
            this.parameterControl8.Name = "parameterControl8";
            this.parameterControl8.ParameterId = "I2C5A:3";
            this.parameterControl8.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl9
            // 
            this.parameterControl9.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControl9, "parameterControl9");
            this.parameterControl9.Name = "parameterControl9";
            this.parameterControl9.ParameterId = "I2C5A:1";
            this.parameterControl9.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panel0x2C50Sub0Eq5
            // 
            this.panel0x2C50Sub0Eq5.Controls.Add(this.parameterControli0x2C5ASub23);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.parameterControll0x2C5ASub22);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.pictureBox9);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.pictureBox8);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.label13);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.label15);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.parameterControl0x2C5ASub13);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.parameterControl0x2C5ASub12);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.parameterControl0x2C5ASub8);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.label12);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.label11);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.label18);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.label17);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.label16);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.label14);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.parameterControl0x2C5ASub5);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.parameterControl0x2C5ASub9);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.parameterControl0x2C5ASub2);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.pictureBox6);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.pictureBox5);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.parameterControl0x2C5ASub4);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.parameterControl0x2C5ASub3);
            this.panel0x2C50Sub0Eq5.Controls.Add(this.parameterControl0x2C5ASub1);
            resources.ApplyResources(this.panel0x2C50Sub0Eq5, "panel0x2C50Sub0Eq5");
            this.panel0x2C50Sub0Eq5.Name = "panel0x2C50Sub0Eq5";
            // 
            // parameterControli0x2C5ASub23
            // 
            this.parameterControli0x2C5ASub23.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControli0x2C5ASub23, "parameterControli0x2C5ASub23");
            this.parameterControli0x2C5ASub23.Name = "parameterControli0x2C5ASub23";
            this.parameterControli0x2C5ASub23.ParameterId = "I2C5A:23";
            this.parameterControli0x2C5ASub23.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControll0x2C5ASub22
            // 
            this.parameterControll0x2C5ASub22.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControll0x2C5ASub22, "parameterControll0x2C5ASub22");
            this.parameterControll0x2C5ASub22.Name = "parameterControll0x2C5ASub22";
            this.parameterControll0x2C5ASub22.ParameterId = "I2C5A:22";
            this.parameterControll0x2C5ASub22.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBox9
            // 
            this.pictureBox9.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.reference_B_16x16;
            resources.ApplyResources(this.pictureBox9, "pictureBox9");
            this.pictureBox9.Name = "pictureBox9";
            this.pictureBox9.TabStop = false;
            // 
            // pictureBox8
            // 
            this.pictureBox8.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.reference_A_16x16;
            resources.ApplyResources(this.pictureBox8, "pictureBox8");
            this.pictureBox8.Name = "pictureBox8";
            this.pictureBox8.TabStop = false;
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // parameterControl0x2C5ASub13
            // 
            this.parameterControl0x2C5ASub13.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2C5ASub13, "parameterControl0x2C5ASub13");
            this.parameterControl0x2C5ASub13.Name = "parameterControl0x2C5ASub13";
            this.parameterControl0x2C5ASub13.ParameterId = "I2C5A:13";
            this.parameterControl0x2C5ASub13.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C5ASub12
            // 
            this.parameterControl0x2C5ASub12.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2C5ASub12, "parameterControl0x2C5ASub12");
            this.parameterControl0x2C5ASub12.Name = "parameterControl0x2C5ASub12";
            this.parameterControl0x2C5ASub12.ParameterId = "I2C5A:12";
            this.parameterControl0x2C5ASub12.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C5ASub8
            // 
            this.parameterControl0x2C5ASub8.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControl0x2C5ASub8, "parameterControl0x2C5ASub8");
            this.parameterControl0x2C5ASub8.Name = "parameterControl0x2C5ASub8";
            this.parameterControl0x2C5ASub8.ParameterId = "I2C5A:8";
            this.parameterControl0x2C5ASub8.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // parameterControl0x2C5ASub5
            // 
            this.parameterControl0x2C5ASub5.LanrovelLayout = 5;
            resources.ApplyResources(this.parameterControl0x2C5ASub5, "parameterControl0x2C5ASub5");
            this.parameterControl0x2C5ASub5.Name = "parameterControl0x2C5ASub5";
            this.parameterControl0x2C5ASub5.ParameterId = "I2C5A:5";
            this.parameterControl0x2C5ASub5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C5ASub9
            // 
            this.parameterControl0x2C5ASub9.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControl0x2C5ASub9, "parameterControl0x2C5ASub9");
            this.parameterControl0x2C5ASub9.Name = "parameterControl0x2C5ASub9";
            this.parameterControl0x2C5ASub9.ParameterId = "I2C5A:9";
            this.parameterControl0x2C5ASub9.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C5ASub2
            // 
            this.parameterControl0x2C5ASub2.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControl0x2C5ASub2, "parameterControl0x2C5ASub2");
            this.parameterControl0x2C5ASub2.Name = "parameterControl0x2C5ASub2";
            this.parameterControl0x2C5ASub2.ParameterId = "I2C5A:2";
            this.parameterControl0x2C5ASub2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBox6
            // 
            this.pictureBox6.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.SSI_EncoderSubD15_175x150;
            resources.ApplyResources(this.pictureBox6, "pictureBox6");
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.TabStop = false;
            // 
            // pictureBox5
            // 
            this.pictureBox5.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.SSI_telegram_350x75;
            resources.ApplyResources(this.pictureBox5, "pictureBox5");
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.TabStop = false;
            // 
            // parameterControl0x2C5ASub4
            // 
            this.parameterControl0x2C5ASub4.LanrovelLayout = 5;
            resources.ApplyResources(this.parameterControl0x2C5ASub4, "parameterControl0x2C5ASub4");
            this.parameterControl0x2C5ASub4.Name = "parameterControl0x2C5ASub4";
            this.parameterControl0x2C5ASub4.ParameterId = "I2C5A:4";
            this.parameterControl0x2C5ASub4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C5ASub3
            // 
            this.parameterControl0x2C5ASub3.LanrovelLayout = 5;
            resources.ApplyResources(this.parameterControl0x2C5ASub3, "parameterControl0x2C5ASub3");
            this.parameterControl0x2C5ASub3.Name = "parameterControl0x2C5ASub3";
            this.parameterControl0x2C5ASub3.ParameterId = "I2C5A:3";
            this.parameterControl0x2C5ASub3.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C5ASub1
            // 
            this.parameterControl0x2C5ASub1.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControl0x2C5ASub1, "parameterControl0x2C5ASub1");
            this.parameterControl0x2C5ASub1.Name = "parameterControl0x2C5ASub1";
            this.parameterControl0x2C5ASub1.ParameterId = "I2C5A:1";
            this.parameterControl0x2C5ASub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panel0x2C50Sub0Eq4
            // 
            this.panel0x2C50Sub0Eq4.Controls.Add(this.panel0x2C58Sub10_Eq4);
            this.panel0x2C50Sub0Eq4.Controls.Add(this.parameterControl0x2C56Sub0Eq4);
            this.panel0x2C50Sub0Eq4.Controls.Add(this.label46);
            this.panel0x2C50Sub0Eq4.Controls.Add(this.label0x2C48Sub10Eq4_a);
            this.panel0x2C50Sub0Eq4.Controls.Add(this.label0x2C48Sub10Eq4_b);
            this.panel0x2C50Sub0Eq4.Controls.Add(this.parameterControl0x2C52Sub1Eq4);
            this.panel0x2C50Sub0Eq4.Controls.Add(this.label47);
            this.panel0x2C50Sub0Eq4.Controls.Add(this.parameterControl0x2C58Sub9Eq4);
            this.panel0x2C50Sub0Eq4.Controls.Add(this.pictureBox19);
            this.panel0x2C50Sub0Eq4.Controls.Add(this.label48);
            this.panel0x2C50Sub0Eq4.Controls.Add(this.parameterControl0x2C58Sub4Eq4);
            this.panel0x2C50Sub0Eq4.Controls.Add(this.parameterControl0x2C58Sub3Eq4);
            this.panel0x2C50Sub0Eq4.Controls.Add(this.label49);
            this.panel0x2C50Sub0Eq4.Controls.Add(this.parameterControl0x2C52Sub2Eq4);
            this.panel0x2C50Sub0Eq4.Controls.Add(this.parameterControl0x2C50Sub0Eq4);
            resources.ApplyResources(this.panel0x2C50Sub0Eq4, "panel0x2C50Sub0Eq4");
            this.panel0x2C50Sub0Eq4.Name = "panel0x2C50Sub0Eq4";
            // 
            // panel0x2C58Sub10_Eq4
            // 
            this.panel0x2C58Sub10_Eq4.Controls.Add(this.label45);
            this.panel0x2C58Sub10_Eq4.Controls.Add(this.parameterControl0x2C58Sub10Eq4);
            resources.ApplyResources(this.panel0x2C58Sub10_Eq4, "panel0x2C58Sub10_Eq4");
            this.panel0x2C58Sub10_Eq4.Name = "panel0x2C58Sub10_Eq4";
            // 
            // label45
            // 
            resources.ApplyResources(this.label45, "label45");
            this.label45.Name = "label45";
            // 
            // parameterControl0x2C58Sub10Eq4
            // 
            this.parameterControl0x2C58Sub10Eq4.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x2C58Sub10Eq4, "parameterControl0x2C58Sub10Eq4");
            this.parameterControl0x2C58Sub10Eq4.Name = "parameterControl0x2C58Sub10Eq4";
            this.parameterControl0x2C58Sub10Eq4.ParameterId = "I2C58:10";
            this.parameterControl0x2C58Sub10Eq4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C58Sub10Eq4.UnitText = "";
            // 
            // parameterControl0x2C56Sub0Eq4
            // 
            this.parameterControl0x2C56Sub0Eq4.LanrovelLayout = 5;
            resources.ApplyResources(this.parameterControl0x2C56Sub0Eq4, "parameterControl0x2C56Sub0Eq4");
            this.parameterControl0x2C56Sub0Eq4.Name = "parameterControl0x2C56Sub0Eq4";
            this.parameterControl0x2C56Sub0Eq4.ParameterId = "I2C56:0";
            this.parameterControl0x2C56Sub0Eq4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label46
            // 
            resources.ApplyResources(this.label46, "label46");
            this.label46.Name = "label46";
            // 
            // label0x2C48Sub10Eq4_a
            // 
            resources.ApplyResources(this.label0x2C48Sub10Eq4_a, "label0x2C48Sub10Eq4_a");
            this.label0x2C48Sub10Eq4_a.Name = "label0x2C48Sub10Eq4_a";
            // 
            // label0x2C48Sub10Eq4_b
            // 
            resources.ApplyResources(this.label0x2C48Sub10Eq4_b, "label0x2C48Sub10Eq4_b");
            this.label0x2C48Sub10Eq4_b.Name = "label0x2C48Sub10Eq4_b";
            // 
            // parameterControl0x2C52Sub1Eq4
            // 
            resources.ApplyResources(this.parameterControl0x2C52Sub1Eq4, "parameterControl0x2C52Sub1Eq4");
            this.parameterControl0x2C52Sub1Eq4.Name = "parameterControl0x2C52Sub1Eq4";
            this.parameterControl0x2C52Sub1Eq4.ParameterId = "I2C52:1";
            this.parameterControl0x2C52Sub1Eq4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C52Sub1Eq4.UnitText = "";
            // 
            // label47
            // 
            resources.ApplyResources(this.label47, "label47");
            this.label47.Name = "label47";
            // 
            // parameterControl0x2C58Sub9Eq4
            // 
            this.parameterControl0x2C58Sub9Eq4.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x2C58Sub9Eq4, "parameterControl0x2C58Sub9Eq4");
            this.parameterControl0x2C58Sub9Eq4.Name = "parameterControl0x2C58Sub9Eq4";
            this.parameterControl0x2C58Sub9Eq4.ParameterId = "I2C58:9";
            this.parameterControl0x2C58Sub9Eq4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C58Sub9Eq4.UnitText = "";
            // 
            // pictureBox19
            // 
            this.pictureBox19.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.EnDat_2_x_SinCos_absolute_encoderSubD15_175x150;
            resources.ApplyResources(this.pictureBox19, "pictureBox19");
            this.pictureBox19.Name = "pictureBox19";
            this.pictureBox19.TabStop = false;
            // 
            // label48
            // 
            resources.ApplyResources(this.label48, "label48");
            this.label48.Name = "label48";
            // 
            // parameterControl0x2C58Sub4Eq4
            // 
            this.parameterControl0x2C58Sub4Eq4.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2C58Sub4Eq4, "parameterControl0x2C58Sub4Eq4");
            this.parameterControl0x2C58Sub4Eq4.Name = "parameterControl0x2C58Sub4Eq4";
            this.parameterControl0x2C58Sub4Eq4.ParameterId = "I2C58:4";
            this.parameterControl0x2C58Sub4Eq4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C58Sub3Eq4
            // 
            this.parameterControl0x2C58Sub3Eq4.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2C58Sub3Eq4, "parameterControl0x2C58Sub3Eq4");
            this.parameterControl0x2C58Sub3Eq4.Name = "parameterControl0x2C58Sub3Eq4";
            this.parameterControl0x2C58Sub3Eq4.ParameterId = "I2C58:3";
            this.parameterControl0x2C58Sub3Eq4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label49
            // 
            this.label49.AutoEllipsis = true;
            resources.ApplyResources(this.label49, "label49");
            this.label49.Name = "label49";
            // 
            // parameterControl0x2C52Sub2Eq4
            // 
            this.parameterControl0x2C52Sub2Eq4.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControl0x2C52Sub2Eq4, "parameterControl0x2C52Sub2Eq4");
            this.parameterControl0x2C52Sub2Eq4.Name = "parameterControl0x2C52Sub2Eq4";
            this.parameterControl0x2C52Sub2Eq4.ParameterId = "I2C52:2";
            this.parameterControl0x2C52Sub2Eq4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C50Sub0Eq4
            // 
            this.parameterControl0x2C50Sub0Eq4.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2C50Sub0Eq4, "parameterControl0x2C50Sub0Eq4");
            this.parameterControl0x2C50Sub0Eq4.Name = "parameterControl0x2C50Sub0Eq4";
            this.parameterControl0x2C50Sub0Eq4.ParameterId = "I2C50:0";
            this.parameterControl0x2C50Sub0Eq4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panel0x2C50Sub0Eq3
            // 
            this.panel0x2C50Sub0Eq3.Controls.Add(this.label19);
            this.panel0x2C50Sub0Eq3.Controls.Add(this.label20);
            this.panel0x2C50Sub0Eq3.Controls.Add(this.label21);
            this.panel0x2C50Sub0Eq3.Controls.Add(this.pictureBox7);
            resources.ApplyResources(this.panel0x2C50Sub0Eq3, "panel0x2C50Sub0Eq3");
            this.panel0x2C50Sub0Eq3.Name = "panel0x2C50Sub0Eq3";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // pictureBox7
            // 
            this.pictureBox7.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.TTL_EncoderSubD15_175x150;
            resources.ApplyResources(this.pictureBox7, "pictureBox7");
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.TabStop = false;
            // 
            // panel0x2C50Sub0Eq2
            // 
            this.panel0x2C50Sub0Eq2.Controls.Add(this.parameterControl0x2C51sub10);
            this.panel0x2C50Sub0Eq2.Controls.Add(this.ledControl0x2C51Sub8);
            this.panel0x2C50Sub0Eq2.Controls.Add(this.parameterControl0x2C51Sub3);
            this.panel0x2C50Sub0Eq2.Controls.Add(this.parameterControl0x2C51Sub2);
            this.panel0x2C50Sub0Eq2.Controls.Add(this.parameterControl0x2C51Sub1);
            this.panel0x2C50Sub0Eq2.Controls.Add(this.parameterControl0x2C51Sub7);
            this.panel0x2C50Sub0Eq2.Controls.Add(this.parameterControl0x2C51Sub5);
            this.panel0x2C50Sub0Eq2.Controls.Add(this.label8);
            this.panel0x2C50Sub0Eq2.Controls.Add(this.label9);
            this.panel0x2C50Sub0Eq2.Controls.Add(this.label10);
            this.panel0x2C50Sub0Eq2.Controls.Add(this.pictureBox4);
            resources.ApplyResources(this.panel0x2C50Sub0Eq2, "panel0x2C50Sub0Eq2");
            this.panel0x2C50Sub0Eq2.Name = "panel0x2C50Sub0Eq2";
            // 
            // parameterControl0x2C51sub10
            // 
            resources.ApplyResources(this.parameterControl0x2C51sub10, "parameterControl0x2C51sub10");
            this.parameterControl0x2C51sub10.Name = "parameterControl0x2C51sub10";
            this.parameterControl0x2C51sub10.ParameterId = "I2C51:10";
            this.parameterControl0x2C51sub10.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl0x2C51Sub8
            // 
            this.ledControl0x2C51Sub8.BitExpression = null;
            resources.ApplyResources(this.ledControl0x2C51Sub8, "ledControl0x2C51Sub8");
            this.ledControl0x2C51Sub8.Name = "ledControl0x2C51Sub8";
            this.ledControl0x2C51Sub8.ParameterId = null;
            // 
            // parameterControl0x2C51Sub3
            // 
            this.parameterControl0x2C51Sub3.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControl0x2C51Sub3, "parameterControl0x2C51Sub3");
            this.parameterControl0x2C51Sub3.Name = "parameterControl0x2C51Sub3";
            this.parameterControl0x2C51Sub3.ParameterId = "I2C51:3";
            this.parameterControl0x2C51Sub3.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C51Sub2
            // 
            this.parameterControl0x2C51Sub2.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControl0x2C51Sub2, "parameterControl0x2C51Sub2");
            this.parameterControl0x2C51Sub2.Name = "parameterControl0x2C51Sub2";
            this.parameterControl0x2C51Sub2.ParameterId = "I2C51:2";
            this.parameterControl0x2C51Sub2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C51Sub1
            // 
            this.parameterControl0x2C51Sub1.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControl0x2C51Sub1, "parameterControl0x2C51Sub1");
            this.parameterControl0x2C51Sub1.Name = "parameterControl0x2C51Sub1";
            this.parameterControl0x2C51Sub1.ParameterId = "I2C51:1";
            this.parameterControl0x2C51Sub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C51Sub7
            // 
            this.parameterControl0x2C51Sub7.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2C51Sub7, "parameterControl0x2C51Sub7");
            this.parameterControl0x2C51Sub7.Name = "parameterControl0x2C51Sub7";
            this.parameterControl0x2C51Sub7.ParameterId = "I2C51:7";
            this.parameterControl0x2C51Sub7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C51Sub5
            // 
            this.parameterControl0x2C51Sub5.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2C51Sub5, "parameterControl0x2C51Sub5");
            this.parameterControl0x2C51Sub5.Name = "parameterControl0x2C51Sub5";
            this.parameterControl0x2C51Sub5.ParameterId = "I2C51:5";
            this.parameterControl0x2C51Sub5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.Hiperface_absolute_value_EncoderSubD15_175x150;
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            // 
            // panel0x2C50Sub0Eq1
            // 
            this.panel0x2C50Sub0Eq1.Controls.Add(this.label4);
            this.panel0x2C50Sub0Eq1.Controls.Add(this.label7);
            this.panel0x2C50Sub0Eq1.Controls.Add(this.label6);
            this.panel0x2C50Sub0Eq1.Controls.Add(this.pictureBox3);
            resources.ApplyResources(this.panel0x2C50Sub0Eq1, "panel0x2C50Sub0Eq1");
            this.panel0x2C50Sub0Eq1.Name = "panel0x2C50Sub0Eq1";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.SinCos_EncoderSubD15_175x150;
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // label31
            // 
            this.label31.AutoEllipsis = true;
            resources.ApplyResources(this.label31, "label31");
            this.label31.Name = "label31";
            // 
            // parameterControl0x2C56Sub0a
            // 
            this.parameterControl0x2C56Sub0a.LanrovelLayout = 5;
            resources.ApplyResources(this.parameterControl0x2C56Sub0a, "parameterControl0x2C56Sub0a");
            this.parameterControl0x2C56Sub0a.Name = "parameterControl0x2C56Sub0a";
            this.parameterControl0x2C56Sub0a.ParameterId = "I2C56:0";
            this.parameterControl0x2C56Sub0a.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C52Sub1
            // 
            this.parameterControl0x2C52Sub1.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2C52Sub1, "parameterControl0x2C52Sub1");
            this.parameterControl0x2C52Sub1.Name = "parameterControl0x2C52Sub1";
            this.parameterControl0x2C52Sub1.ParameterId = "I2C52:1";
            this.parameterControl0x2C52Sub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C50Sub0
            // 
            this.parameterControl0x2C50Sub0.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2C50Sub0, "parameterControl0x2C50Sub0");
            this.parameterControl0x2C50Sub0.Name = "parameterControl0x2C50Sub0";
            this.parameterControl0x2C50Sub0.ParameterId = "I2C50:0";
            this.parameterControl0x2C50Sub0.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // expandablePanelResolver
            // 
            this.expandablePanelResolver.Controls.Add(this.parameterDialogLabel1);
            this.expandablePanelResolver.Controls.Add(this.label3);
            this.expandablePanelResolver.Controls.Add(this.label2);
            this.expandablePanelResolver.Controls.Add(this.pictureBox2);
            this.expandablePanelResolver.Controls.Add(this.parameterControl0x2C56Sub0);
            this.expandablePanelResolver.Controls.Add(this.parameterControl0x2C53Sub0);
            resources.ApplyResources(this.expandablePanelResolver, "expandablePanelResolver");
            this.expandablePanelResolver.Name = "expandablePanelResolver";
            this.expandablePanelResolver.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ExpandablePanel_MouseMove);
            // 
            // parameterDialogLabel1
            // 
            resources.ApplyResources(this.parameterDialogLabel1, "parameterDialogLabel1");
            this.parameterDialogLabel1.Name = "parameterDialogLabel1";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.ResolverSubD9_175x100;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // parameterControl0x2C56Sub0
            // 
            this.parameterControl0x2C56Sub0.LanrovelLayout = 5;
            resources.ApplyResources(this.parameterControl0x2C56Sub0, "parameterControl0x2C56Sub0");
            this.parameterControl0x2C56Sub0.Name = "parameterControl0x2C56Sub0";
            this.parameterControl0x2C56Sub0.ParameterId = "I2C56:0";
            this.parameterControl0x2C56Sub0.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C53Sub0
            // 
            this.parameterControl0x2C53Sub0.LanrovelLayout = 5;
            resources.ApplyResources(this.parameterControl0x2C53Sub0, "parameterControl0x2C53Sub0");
            this.parameterControl0x2C53Sub0.Name = "parameterControl0x2C53Sub0";
            this.parameterControl0x2C53Sub0.ParameterId = "I2C53:0";
            this.parameterControl0x2C53Sub0.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.parameterControl0x60E5Sub1);
            this.panelTop.Controls.Add(this.parameterControl0x60E4Sub1);
            this.panelTop.Controls.Add(this.pictureBox1);
            this.panelTop.Controls.Add(this.label5);
            this.panelTop.Controls.Add(this.parameterControl0x2C55Sub0);
            this.panelTop.Controls.Add(this.parameterControl0x2DDFSub6);
            resources.ApplyResources(this.panelTop, "panelTop");
            this.panelTop.Name = "panelTop";
            // 
            // parameterControl0x60E5Sub1
            // 
            resources.ApplyResources(this.parameterControl0x60E5Sub1, "parameterControl0x60E5Sub1");
            this.parameterControl0x60E5Sub1.Name = "parameterControl0x60E5Sub1";
            this.parameterControl0x60E5Sub1.ParameterId = "I60E5:1";
            this.parameterControl0x60E5Sub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x60E4Sub1
            // 
            resources.ApplyResources(this.parameterControl0x60E4Sub1, "parameterControl0x60E4Sub1");
            this.parameterControl0x60E4Sub1.Name = "parameterControl0x60E4Sub1";
            this.parameterControl0x60E4Sub1.ParameterId = "I60E4:1";
            this.parameterControl0x60E4Sub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.inverter_i900_B_125x175;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // parameterControl0x2C55Sub0
            // 
            this.parameterControl0x2C55Sub0.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2C55Sub0, "parameterControl0x2C55Sub0");
            this.parameterControl0x2C55Sub0.Name = "parameterControl0x2C55Sub0";
            this.parameterControl0x2C55Sub0.ParameterId = "I2C55:0";
            this.parameterControl0x2C55Sub0.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2DDFSub6
            // 
            this.parameterControl0x2DDFSub6.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2DDFSub6, "parameterControl0x2DDFSub6");
            this.parameterControl0x2DDFSub6.Name = "parameterControl0x2DDFSub6";
            this.parameterControl0x2DDFSub6.ParameterId = "I2DDF:6";
            this.parameterControl0x2DDFSub6.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterValueComponent0x2C50Sub0
            // 
            this.parameterValueComponent0x2C50Sub0.ParameterId = "I2C50:0";
            this.parameterValueComponent0x2C50Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2C50Sub0.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParameterValueComponent0x2C50Sub0_ParameterResultNotified);
            // 
            // parameterValueComponent0x2C51Sub8
            // 
            this.parameterValueComponent0x2C51Sub8.ParameterId = "I2C51:8";
            this.parameterValueComponent0x2C51Sub8.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2C51Sub8.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParameterValueComponent0x2C51Sub8_ParameterResultNotified);
            // 
            // parValComp_2DDF_6
            // 
            this.parValComp_2DDF_6.ParameterId = "I2DDF:6";
            this.parValComp_2DDF_6.ParameterMonitor = this.parameterMonitorComponent;
            this.parValComp_2DDF_6.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParValComp_2DDF_6_ParameterResultNotified);
            // 
            // toolTipForDisabledButtons
            // 
            this.toolTipForDisabledButtons.ShowAlways = true;
            // 
            // parameterValueComponent0x6041Sub0
            // 
            this.parameterValueComponent0x6041Sub0.ParameterId = "I6041:0";
            this.parameterValueComponent0x6041Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x6041Sub0.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParameterValueComponent0x6041Sub0_ParameterResultNotified);
            // 
            // expandablePanelProcessingOfEncoderSignal
            // 
            this.expandablePanelProcessingOfEncoderSignal.Controls.Add(this.panel1);
            this.expandablePanelProcessingOfEncoderSignal.Controls.Add(this.panel2);
            this.expandablePanelProcessingOfEncoderSignal.Controls.Add(this.panel3);
            this.expandablePanelProcessingOfEncoderSignal.Controls.Add(this.panel4);
            resources.ApplyResources(this.expandablePanelProcessingOfEncoderSignal, "expandablePanelProcessingOfEncoderSignal");
            this.expandablePanelProcessingOfEncoderSignal.ExpandedHeight = 500;
            this.expandablePanelProcessingOfEncoderSignal.Name = "expandablePanelProcessingOfEncoderSignal";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.parameterControl0x500Bsub11);
            this.panel1.Controls.Add(this.parameterControl0x500Bsub10);
            this.panel1.Controls.Add(this.parameterControl0x500Bsub65);
            this.panel1.Controls.Add(this.parameterControl0x500Bsub62);
            this.panel1.Controls.Add(this.parameterControl0x500Bsub61);
            this.panel1.Controls.Add(this.parameterControl0x500Bsub68);
            this.panel1.Controls.Add(this.parameterControl0x500Bsub67);
            this.panel1.Controls.Add(this.parameterControl0x500Bsub66);
            this.panel1.Controls.Add(this.parameterControl0x500Bsub64);
            this.panel1.Controls.Add(this.parameterControl0x500Bsub60);
            this.panel1.Controls.Add(this.Dead_Time_Compensation);
            this.panel1.Controls.Add(this.Position_filter);
            this.panel1.Controls.Add(this.Encoder_Position);
            this.panel1.Controls.Add(this.pictureBox14);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // parameterControl0x500Bsub11
            // 
            this.parameterControl0x500Bsub11.AllowEdit = false;
            this.parameterControl0x500Bsub11.LanrovelLayout = 11;
            resources.ApplyResources(this.parameterControl0x500Bsub11, "parameterControl0x500Bsub11");
            this.parameterControl0x500Bsub11.Name = "parameterControl0x500Bsub11";
            this.parameterControl0x500Bsub11.ParameterId = "I500B:11";
            this.parameterControl0x500Bsub11.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500Bsub10
            // 
            this.parameterControl0x500Bsub10.AllowEdit = false;
            this.parameterControl0x500Bsub10.LanrovelLayout = 11;
            resources.ApplyResources(this.parameterControl0x500Bsub10, "parameterControl0x500Bsub10");
            this.parameterControl0x500Bsub10.Name = "parameterControl0x500Bsub10";
            this.parameterControl0x500Bsub10.ParameterId = "I500B:10";
            this.parameterControl0x500Bsub10.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500Bsub65
            // 
            this.parameterControl0x500Bsub65.LanrovelLayout = 11;
            resources.ApplyResources(this.parameterControl0x500Bsub65, "parameterControl0x500Bsub65");
            this.parameterControl0x500Bsub65.Name = "parameterControl0x500Bsub65";
            this.parameterControl0x500Bsub65.ParameterId = "I500B:65";
            this.parameterControl0x500Bsub65.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500Bsub62
            // 
            this.parameterControl0x500Bsub62.AllowEdit = false;
            this.parameterControl0x500Bsub62.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl0x500Bsub62, "parameterControl0x500Bsub62");
            this.parameterControl0x500Bsub62.Name = "parameterControl0x500Bsub62";
            this.parameterControl0x500Bsub62.ParameterId = "I500B:62";
            this.parameterControl0x500Bsub62.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500Bsub61
            // 
            this.parameterControl0x500Bsub61.AllowEdit = false;
            this.parameterControl0x500Bsub61.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl0x500Bsub61, "parameterControl0x500Bsub61");
            this.parameterControl0x500Bsub61.Name = "parameterControl0x500Bsub61";
            this.parameterControl0x500Bsub61.ParameterId = "I500B:61";
            this.parameterControl0x500Bsub61.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500Bsub68
            // 
            this.parameterControl0x500Bsub68.LanrovelLayout = 11;
            resources.ApplyResources(this.parameterControl0x500Bsub68, "parameterControl0x500Bsub68");
            this.parameterControl0x500Bsub68.Name = "parameterControl0x500Bsub68";
            this.parameterControl0x500Bsub68.ParameterId = "I500B:68";
            this.parameterControl0x500Bsub68.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500Bsub67
            // 
            this.parameterControl0x500Bsub67.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl0x500Bsub67, "parameterControl0x500Bsub67");
            this.parameterControl0x500Bsub67.Name = "parameterControl0x500Bsub67";
            this.parameterControl0x500Bsub67.ParameterId = "I500B:67";
            this.parameterControl0x500Bsub67.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500Bsub66
            // 
            this.parameterControl0x500Bsub66.LanrovelLayout = 11;
            resources.ApplyResources(this.parameterControl0x500Bsub66, "parameterControl0x500Bsub66");
            this.parameterControl0x500Bsub66.Name = "parameterControl0x500Bsub66";
            this.parameterControl0x500Bsub66.ParameterId = "I500B:66";
            this.parameterControl0x500Bsub66.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500Bsub64
            // 
            this.parameterControl0x500Bsub64.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl0x500Bsub64, "parameterControl0x500Bsub64");
            this.parameterControl0x500Bsub64.Name = "parameterControl0x500Bsub64";
            this.parameterControl0x500Bsub64.ParameterId = "I500B:64";
            this.parameterControl0x500Bsub64.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500Bsub60
            // 
            this.parameterControl0x500Bsub60.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x500Bsub60, "parameterControl0x500Bsub60");
            this.parameterControl0x500Bsub60.Name = "parameterControl0x500Bsub60";
            this.parameterControl0x500Bsub60.ParameterId = "I500B:60";
            this.parameterControl0x500Bsub60.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // Dead_Time_Compensation
            // 
            resources.ApplyResources(this.Dead_Time_Compensation, "Dead_Time_Compensation");
            this.Dead_Time_Compensation.Name = "Dead_Time_Compensation";
            // 
            // Position_filter
            // 
            resources.ApplyResources(this.Position_filter, "Position_filter");
            this.Position_filter.Name = "Position_filter";
            // 
            // Encoder_Position
            // 
            resources.ApplyResources(this.Encoder_Position, "Encoder_Position");
            this.Encoder_Position.Name = "Encoder_Position";
            // 
            // pictureBox14
            // 
            this.pictureBox14.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.ProcessingOfEncoderSignal_1_1100x425;
            resources.ApplyResources(this.pictureBox14, "pictureBox14");
            this.pictureBox14.Name = "pictureBox14";
            this.pictureBox14.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.parameterControl20x500Bsub68);
            this.panel2.Controls.Add(this.parameterControl0x500Bsub63);
            this.panel2.Controls.Add(this.label35);
            this.panel2.Controls.Add(this.label34);
            this.panel2.Controls.Add(this.textBox1);
            this.panel2.Controls.Add(this.parameterControl20x500Bsub63);
            this.panel2.Controls.Add(this.parameterControl20x500Bsub61);
            this.panel2.Controls.Add(this.parameterControl20x500Bsub11);
            this.panel2.Controls.Add(this.parameterControl20x500Bsub10);
            this.panel2.Controls.Add(this.label33);
            this.panel2.Controls.Add(this.label32);
            this.panel2.Controls.Add(this.label30);
            this.panel2.Controls.Add(this.parameterControl20x500Bsub67);
            this.panel2.Controls.Add(this.parameterControl20x500Bsub64);
            this.panel2.Controls.Add(this.parameterControl20x500Bsub60);
            this.panel2.Controls.Add(this.pictureBox15);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // parameterControl20x500Bsub68
            // 
            this.parameterControl20x500Bsub68.LanrovelLayout = 11;
            resources.ApplyResources(this.parameterControl20x500Bsub68, "parameterControl20x500Bsub68");
            this.parameterControl20x500Bsub68.Name = "parameterControl20x500Bsub68";
            this.parameterControl20x500Bsub68.ParameterId = "I500B:68";
            this.parameterControl20x500Bsub68.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500Bsub63
            // 
            this.parameterControl0x500Bsub63.LanrovelLayout = 11;
            resources.ApplyResources(this.parameterControl0x500Bsub63, "parameterControl0x500Bsub63");
            this.parameterControl0x500Bsub63.Name = "parameterControl0x500Bsub63";
            this.parameterControl0x500Bsub63.ParameterId = "I500B:63";
            this.parameterControl0x500Bsub63.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label35
            // 
            resources.ApplyResources(this.label35, "label35");
            this.label35.Name = "label35";
            // 
            // label34
            // 
            resources.ApplyResources(this.label34, "label34");
            this.label34.Name = "label34";
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            // 
            // parameterControl20x500Bsub63
            // 
            this.parameterControl20x500Bsub63.AllowEdit = false;
            this.parameterControl20x500Bsub63.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl20x500Bsub63, "parameterControl20x500Bsub63");
            this.parameterControl20x500Bsub63.Name = "parameterControl20x500Bsub63";
            this.parameterControl20x500Bsub63.ParameterId = "I500B:63";
            this.parameterControl20x500Bsub63.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl20x500Bsub61
            // 
            this.parameterControl20x500Bsub61.AllowEdit = false;
            this.parameterControl20x500Bsub61.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl20x500Bsub61, "parameterControl20x500Bsub61");
            this.parameterControl20x500Bsub61.Name = "parameterControl20x500Bsub61";
            this.parameterControl20x500Bsub61.ParameterId = "I500B:61";
            this.parameterControl20x500Bsub61.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl20x500Bsub11
            // 
            this.parameterControl20x500Bsub11.AllowEdit = false;
            this.parameterControl20x500Bsub11.LanrovelLayout = 11;
            resources.ApplyResources(this.parameterControl20x500Bsub11, "parameterControl20x500Bsub11");
            this.parameterControl20x500Bsub11.Name = "parameterControl20x500Bsub11";
            this.parameterControl20x500Bsub11.ParameterId = "I500B:11";
            this.parameterControl20x500Bsub11.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl20x500Bsub10
            // 
            this.parameterControl20x500Bsub10.AllowEdit = false;
            this.parameterControl20x500Bsub10.LanrovelLayout = 11;
            resources.ApplyResources(this.parameterControl20x500Bsub10, "parameterControl20x500Bsub10");
            this.parameterControl20x500Bsub10.Name = "parameterControl20x500Bsub10";
            this.parameterControl20x500Bsub10.ParameterId = "I500B:10";
            this.parameterControl20x500Bsub10.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label33
            // 
            resources.ApplyResources(this.label33, "label33");
            this.label33.Name = "label33";
            // 
            // label32
            // 
            resources.ApplyResources(this.label32, "label32");
            this.label32.Name = "label32";
            // 
            // label30
            // 
            resources.ApplyResources(this.label30, "label30");
            this.label30.Name = "label30";
            // 
            // parameterControl20x500Bsub67
            // 
            this.parameterControl20x500Bsub67.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl20x500Bsub67, "parameterControl20x500Bsub67");
            this.parameterControl20x500Bsub67.Name = "parameterControl20x500Bsub67";
            this.parameterControl20x500Bsub67.ParameterId = "I500B:67";
            this.parameterControl20x500Bsub67.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl20x500Bsub64
            // 
            this.parameterControl20x500Bsub64.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl20x500Bsub64, "parameterControl20x500Bsub64");
            this.parameterControl20x500Bsub64.Name = "parameterControl20x500Bsub64";
            this.parameterControl20x500Bsub64.ParameterId = "I500B:64";
            this.parameterControl20x500Bsub64.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl20x500Bsub60
            // 
            this.parameterControl20x500Bsub60.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl20x500Bsub60, "parameterControl20x500Bsub60");
            this.parameterControl20x500Bsub60.Name = "parameterControl20x500Bsub60";
            this.parameterControl20x500Bsub60.ParameterId = "I500B:60";
            this.parameterControl20x500Bsub60.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBox15
            // 
            this.pictureBox15.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.ProcessingOfEncoderSignal_2_1100x425;
            resources.ApplyResources(this.pictureBox15, "pictureBox15");
            this.pictureBox15.Name = "pictureBox15";
            this.pictureBox15.TabStop = false;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.label39);
            this.panel3.Controls.Add(this.label38);
            this.panel3.Controls.Add(this.label37);
            this.panel3.Controls.Add(this.label36);
            this.panel3.Controls.Add(this.parameterControl30x500Bsub61);
            this.panel3.Controls.Add(this.parameterControl30x500Bsub11);
            this.panel3.Controls.Add(this.parameterControl30x500Bsub10);
            this.panel3.Controls.Add(this.parameterControl30x500Bsub68);
            this.panel3.Controls.Add(this.parameterControl30x500Bsub67);
            this.panel3.Controls.Add(this.parameterControl30x500Bsub64);
            this.panel3.Controls.Add(this.parameterControl30x500Bsub60);
            this.panel3.Controls.Add(this.pictureBox16);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // label39
            // 
            resources.ApplyResources(this.label39, "label39");
            this.label39.Name = "label39";
            // 
            // label38
            // 
            resources.ApplyResources(this.label38, "label38");
            this.label38.Name = "label38";
            // 
            // label37
            // 
            resources.ApplyResources(this.label37, "label37");
            this.label37.Name = "label37";
            // 
            // label36
            // 
            resources.ApplyResources(this.label36, "label36");
            this.label36.Name = "label36";
            // 
            // parameterControl30x500Bsub61
            // 
            this.parameterControl30x500Bsub61.AllowEdit = false;
            this.parameterControl30x500Bsub61.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl30x500Bsub61, "parameterControl30x500Bsub61");
            this.parameterControl30x500Bsub61.Name = "parameterControl30x500Bsub61";
            this.parameterControl30x500Bsub61.ParameterId = "I500B:61";
            this.parameterControl30x500Bsub61.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl30x500Bsub11
            // 
            this.parameterControl30x500Bsub11.AllowEdit = false;
            this.parameterControl30x500Bsub11.LanrovelLayout = 11;
            resources.ApplyResources(this.parameterControl30x500Bsub11, "parameterControl30x500Bsub11");
            this.parameterControl30x500Bsub11.Name = "parameterControl30x500Bsub11";
            this.parameterControl30x500Bsub11.ParameterId = "I500B:11";
            this.parameterControl30x500Bsub11.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl30x500Bsub10
            // 
            this.parameterControl30x500Bsub10.AllowEdit = false;
            this.parameterControl30x500Bsub10.LanrovelLayout = 11;
            resources.ApplyResources(this.parameterControl30x500Bsub10, "parameterControl30x500Bsub10");
            this.parameterControl30x500Bsub10.Name = "parameterControl30x500Bsub10";
            this.parameterControl30x500Bsub10.ParameterId = "I500B:10";
            this.parameterControl30x500Bsub10.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl30x500Bsub68
            // 
            this.parameterControl30x500Bsub68.LanrovelLayout = 11;
            resources.ApplyResources(this.parameterControl30x500Bsub68, "parameterControl30x500Bsub68");
            this.parameterControl30x500Bsub68.Name = "parameterControl30x500Bsub68";
            this.parameterControl30x500Bsub68.ParameterId = "I500B:68";
            this.parameterControl30x500Bsub68.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl30x500Bsub67
            // 
            this.parameterControl30x500Bsub67.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl30x500Bsub67, "parameterControl30x500Bsub67");
            this.parameterControl30x500Bsub67.Name = "parameterControl30x500Bsub67";
            this.parameterControl30x500Bsub67.ParameterId = "I500B:67";
            this.parameterControl30x500Bsub67.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl30x500Bsub64
            // 
            this.parameterControl30x500Bsub64.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl30x500Bsub64, "parameterControl30x500Bsub64");
            this.parameterControl30x500Bsub64.Name = "parameterControl30x500Bsub64";
            this.parameterControl30x500Bsub64.ParameterId = "I500B:64";
            this.parameterControl30x500Bsub64.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl30x500Bsub60
            // 
            this.parameterControl30x500Bsub60.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl30x500Bsub60, "parameterControl30x500Bsub60");
            this.parameterControl30x500Bsub60.Name = "parameterControl30x500Bsub60";
            this.parameterControl30x500Bsub60.ParameterId = "I500B:60";
            this.parameterControl30x500Bsub60.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBox16
            // 
            this.pictureBox16.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.ProcessingOfEncoderSignal_3_1100x425;
            resources.ApplyResources(this.pictureBox16, "pictureBox16");
            this.pictureBox16.Name = "pictureBox16";
            this.pictureBox16.TabStop = false;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.parameterControl40x500Bsub66);
            this.panel4.Controls.Add(this.parameterControl40x500Bsub65);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // parameterControl40x500Bsub66
            // 
            resources.ApplyResources(this.parameterControl40x500Bsub66, "parameterControl40x500Bsub66");
            this.parameterControl40x500Bsub66.Name = "parameterControl40x500Bsub66";
            this.parameterControl40x500Bsub66.ParameterId = "I500B:66";
            this.parameterControl40x500Bsub66.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl40x500Bsub65
            // 
            resources.ApplyResources(this.parameterControl40x500Bsub65, "parameterControl40x500Bsub65");
            this.parameterControl40x500Bsub65.Name = "parameterControl40x500Bsub65";
            this.parameterControl40x500Bsub65.ParameterId = "I500B:65";
            this.parameterControl40x500Bsub65.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterValueComponent0x500xSub60
            // 
            this.parameterValueComponent0x500xSub60.ParameterId = "I500B:60";
            this.parameterValueComponent0x500xSub60.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500xSub60.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParameterValueComponent0x500xSub60_ParameterResultNotified);
            // 
            // parameterValueComponent0x500xSub61
            // 
            this.parameterValueComponent0x500xSub61.ParameterId = "I500B:61";
            this.parameterValueComponent0x500xSub61.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500xSub61.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParameterValueComponent0x500xSub61_ParameterResultNotified);
            // 
            // parameterValueComponent0x500xSub63
            // 
            this.parameterValueComponent0x500xSub63.ParameterId = "I500B:63";
            this.parameterValueComponent0x500xSub63.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500xSub63.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParameterValueComponent0x500xSub63_ParameterResultNotified);
            // 
            // expandablePanelSlotAHTL
            // 
            this.expandablePanelSlotAHTL.Controls.Add(this.panel6);
            this.expandablePanelSlotAHTL.Controls.Add(this.panelHTL3);
            this.expandablePanelSlotAHTL.Controls.Add(this.panelHTL2);
            this.expandablePanelSlotAHTL.Controls.Add(this.panelHTL1);
            this.expandablePanelSlotAHTL.Controls.Add(this.warningHTLpanel1);
            this.expandablePanelSlotAHTL.Controls.Add(this.parameterControlHTL0x2630Sub003);
            this.expandablePanelSlotAHTL.Controls.Add(this.parameterControlHTL0x2C52Sub10);
            this.expandablePanelSlotAHTL.Controls.Add(this.label44);
            this.expandablePanelSlotAHTL.Controls.Add(this.parameterControlHTL0x2C52Sub1);
            resources.ApplyResources(this.expandablePanelSlotAHTL, "expandablePanelSlotAHTL");
            this.expandablePanelSlotAHTL.ExpandedHeight = 325;
            this.expandablePanelSlotAHTL.Name = "expandablePanelSlotAHTL";
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.buttonSelectHtlEncoder);
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            this.panel6.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ExpandablePanel_MouseMove);
            // 
            // buttonSelectHtlEncoder
            // 
            resources.ApplyResources(this.buttonSelectHtlEncoder, "buttonSelectHtlEncoder");
            this.buttonSelectHtlEncoder.Name = "buttonSelectHtlEncoder";
            this.buttonSelectHtlEncoder.UseVisualStyleBackColor = true;
            this.buttonSelectHtlEncoder.Click += new System.EventHandler(this.ButtonSelectHtlEncoder_Click);
            // 
            // panelHTL3
            // 
            this.panelHTL3.Controls.Add(this.label40);
            this.panelHTL3.Controls.Add(this.pictureBox17);
            resources.ApplyResources(this.panelHTL3, "panelHTL3");
            this.panelHTL3.Name = "panelHTL3";
            // 
            // label40
            // 
            this.label40.AutoEllipsis = true;
            resources.ApplyResources(this.label40, "label40");
            this.label40.Name = "label40";
            // 
            // pictureBox17
            // 
            this.pictureBox17.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.X4_2;
            resources.ApplyResources(this.pictureBox17, "pictureBox17");
            this.pictureBox17.Name = "pictureBox17";
            this.pictureBox17.TabStop = false;
            // 
            // panelHTL2
            // 
            this.panelHTL2.Controls.Add(this.label41);
            this.panelHTL2.Controls.Add(this.pictureBox18);
            resources.ApplyResources(this.panelHTL2, "panelHTL2");
            this.panelHTL2.Name = "panelHTL2";
            // 
            // label41
            // 
            this.label41.AutoEllipsis = true;
            resources.ApplyResources(this.label41, "label41");
            this.label41.Name = "label41";
            // 
            // pictureBox18
            // 
            this.pictureBox18.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.X4_1;
            resources.ApplyResources(this.pictureBox18, "pictureBox18");
            this.pictureBox18.Name = "pictureBox18";
            this.pictureBox18.TabStop = false;
            // 
            // panelHTL1
            // 
            this.panelHTL1.Controls.Add(this.label42);
            this.panelHTL1.Controls.Add(this.pictureBox24);
            resources.ApplyResources(this.panelHTL1, "panelHTL1");
            this.panelHTL1.Name = "panelHTL1";
            // 
            // label42
            // 
            this.label42.AutoEllipsis = true;
            resources.ApplyResources(this.label42, "label42");
            this.label42.Name = "label42";
            // 
            // pictureBox24
            // 
            this.pictureBox24.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.X4_0;
            resources.ApplyResources(this.pictureBox24, "pictureBox24");
            this.pictureBox24.Name = "pictureBox24";
            this.pictureBox24.TabStop = false;
            // 
            // warningHTLpanel1
            // 
            this.warningHTLpanel1.Controls.Add(this.pictureBox25);
            this.warningHTLpanel1.Controls.Add(this.label43);
            resources.ApplyResources(this.warningHTLpanel1, "warningHTLpanel1");
            this.warningHTLpanel1.Name = "warningHTLpanel1";
            // 
            // pictureBox25
            // 
            this.pictureBox25.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.message_warning_40x40;
            resources.ApplyResources(this.pictureBox25, "pictureBox25");
            this.pictureBox25.Name = "pictureBox25";
            this.pictureBox25.TabStop = false;
            // 
            // label43
            // 
            this.label43.AutoEllipsis = true;
            resources.ApplyResources(this.label43, "label43");
            this.label43.Name = "label43";
            // 
            // parameterControlHTL0x2630Sub003
            // 
            this.parameterControlHTL0x2630Sub003.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControlHTL0x2630Sub003, "parameterControlHTL0x2630Sub003");
            this.parameterControlHTL0x2630Sub003.Name = "parameterControlHTL0x2630Sub003";
            this.parameterControlHTL0x2630Sub003.ParameterId = "I2630:3";
            this.parameterControlHTL0x2630Sub003.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControlHTL0x2C52Sub10
            // 
            this.parameterControlHTL0x2C52Sub10.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControlHTL0x2C52Sub10, "parameterControlHTL0x2C52Sub10");
            this.parameterControlHTL0x2C52Sub10.Name = "parameterControlHTL0x2C52Sub10";
            this.parameterControlHTL0x2C52Sub10.ParameterId = "I2C52:10";
            this.parameterControlHTL0x2C52Sub10.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label44
            // 
            this.label44.AutoEllipsis = true;
            resources.ApplyResources(this.label44, "label44");
            this.label44.Name = "label44";
            // 
            // parameterControlHTL0x2C52Sub1
            // 
            this.parameterControlHTL0x2C52Sub1.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControlHTL0x2C52Sub1, "parameterControlHTL0x2C52Sub1");
            this.parameterControlHTL0x2C52Sub1.Name = "parameterControlHTL0x2C52Sub1";
            this.parameterControlHTL0x2C52Sub1.ParameterId = "I2C52:1";
            this.parameterControlHTL0x2C52Sub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterValueComponent0x2630Sub3
            // 
            this.parameterValueComponent0x2630Sub3.ParameterId = "I2630:3";
            this.parameterValueComponent0x2630Sub3.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2630Sub3.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParameterValueComponent0x2630Sub3_ParameterResultNotified);
            // 
            // parameterValueComponent0x2C52sub16
            // 
            this.parameterValueComponent0x2C52sub16.ParameterId = "I2C52:16";
            this.parameterValueComponent0x2C52sub16.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2C52sub16.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2C52Sub16_ParameterResultNotified);
            // 
            // parameterValueComponent0x2C52sub12
            // 
            this.parameterValueComponent0x2C52sub12.ParameterId = "I2C52:12";
            this.parameterValueComponent0x2C52sub12.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2C52sub12.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2C52Sub12_ParameterResultNotified);
            // 
            // parameterValueComponentox2C52sub14
            // 
            this.parameterValueComponentox2C52sub14.ParameterId = "I2C52:14";
            this.parameterValueComponentox2C52sub14.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponentox2C52sub14.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2C52Sub14_ParameterResultNotified);
            // 
            // parameterValueComponent0x2C52sub15
            // 
            this.parameterValueComponent0x2C52sub15.ParameterId = "I2C52:15";
            this.parameterValueComponent0x2C52sub15.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2C52sub15.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2C52Sub15_ParameterResultNotified);
            // 
            // expandablePanelDigitalFrequency
            // 
            this.expandablePanelDigitalFrequency.Controls.Add(this.panel8);
            this.expandablePanelDigitalFrequency.Controls.Add(this.panel9);
            resources.ApplyResources(this.expandablePanelDigitalFrequency, "expandablePanelDigitalFrequency");
            this.expandablePanelDigitalFrequency.ExpandedHeight = 500;
            this.expandablePanelDigitalFrequency.Name = "expandablePanelDigitalFrequency";
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.label61);
            this.panel8.Controls.Add(this.parameterControl0x2C52Sub001);
            this.panel8.Controls.Add(this.parameterControl0x2C52Sub002);
            this.panel8.Controls.Add(this.parameterControl0x2C52Sub10);
            this.panel8.Controls.Add(this.parameterControl0x2647Sub1);
            this.panel8.Controls.Add(this.parameterControl0x2647Sub2);
            this.panel8.Controls.Add(this.parameterControl0x2647Sub4);
            this.panel8.Controls.Add(this.parameterControl0x2647Sub6);
            this.panel8.Controls.Add(this.parameterControl0x2647Sub5);
            this.panel8.Controls.Add(this.label63);
            this.panel8.Controls.Add(this.pictureBox21);
            this.panel8.Controls.Add(this.label62);
            this.panel8.Controls.Add(this.label64);
            this.panel8.Controls.Add(this.label65);
            this.panel8.Controls.Add(this.parameterControl0x2648Sub001);
            this.panel8.Controls.Add(this.parameterControl0x2648Sub002);
            this.panel8.Controls.Add(this.parameterControl2648Sub004);
            this.panel8.Controls.Add(this.parameterControl0x2648Sub008);
            this.panel8.Controls.Add(this.parameterControl0x2648Sub005);
            this.panel8.Controls.Add(this.parameterControl0x2648Sub006);
            this.panel8.Controls.Add(this.parameterControl0x2648Sub7);
            this.panel8.Controls.Add(this.label67);
            this.panel8.Controls.Add(this.pictureBox22);
            this.panel8.Controls.Add(this.label68);
            this.panel8.Controls.Add(this.label66);
            resources.ApplyResources(this.panel8, "panel8");
            this.panel8.Name = "panel8";
            // 
            // label61
            // 
            resources.ApplyResources(this.label61, "label61");
            this.label61.Name = "label61";
            // 
            // parameterControl0x2C52Sub001
            // 
            resources.ApplyResources(this.parameterControl0x2C52Sub001, "parameterControl0x2C52Sub001");
            this.parameterControl0x2C52Sub001.Name = "parameterControl0x2C52Sub001";
            this.parameterControl0x2C52Sub001.ParameterId = "I2C52:1";
            this.parameterControl0x2C52Sub001.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C52Sub002
            // 
            this.parameterControl0x2C52Sub002.LanrovelLayout = 7;
            resources.ApplyResources(this.parameterControl0x2C52Sub002, "parameterControl0x2C52Sub002");
            this.parameterControl0x2C52Sub002.Name = "parameterControl0x2C52Sub002";
            this.parameterControl0x2C52Sub002.ParameterId = "I2C52:2";
            this.parameterControl0x2C52Sub002.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C52Sub10
            // 
            this.parameterControl0x2C52Sub10.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2C52Sub10, "parameterControl0x2C52Sub10");
            this.parameterControl0x2C52Sub10.Name = "parameterControl0x2C52Sub10";
            this.parameterControl0x2C52Sub10.ParameterId = "I2C52:10";
            this.parameterControl0x2C52Sub10.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2647Sub1
            // 
            this.parameterControl0x2647Sub1.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2647Sub1, "parameterControl0x2647Sub1");
            this.parameterControl0x2647Sub1.Name = "parameterControl0x2647Sub1";
            this.parameterControl0x2647Sub1.ParameterId = "I2647:1";
            this.parameterControl0x2647Sub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2647Sub2
            // 
            resources.ApplyResources(this.parameterControl0x2647Sub2, "parameterControl0x2647Sub2");
            this.parameterControl0x2647Sub2.Name = "parameterControl0x2647Sub2";
            this.parameterControl0x2647Sub2.ParameterId = "I2647:2";
            this.parameterControl0x2647Sub2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2647Sub4
            // 
            this.parameterControl0x2647Sub4.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2647Sub4, "parameterControl0x2647Sub4");
            this.parameterControl0x2647Sub4.Name = "parameterControl0x2647Sub4";
            this.parameterControl0x2647Sub4.ParameterId = "I2647:4";
            this.parameterControl0x2647Sub4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2647Sub6
            // 
            this.parameterControl0x2647Sub6.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2647Sub6, "parameterControl0x2647Sub6");
            this.parameterControl0x2647Sub6.Name = "parameterControl0x2647Sub6";
            this.parameterControl0x2647Sub6.ParameterId = "I2647:6";
            this.parameterControl0x2647Sub6.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2647Sub5
            // 
            this.parameterControl0x2647Sub5.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x2647Sub5, "parameterControl0x2647Sub5");
            this.parameterControl0x2647Sub5.Name = "parameterControl0x2647Sub5";
            this.parameterControl0x2647Sub5.ParameterId = "I2647:5";
            this.parameterControl0x2647Sub5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBox21
            // 
            this.pictureBox21.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.Digital_frequency_in_SubD9_175x100;
            resources.ApplyResources(this.pictureBox21, "pictureBox21");
            this.pictureBox21.Name = "pictureBox21";
            this.pictureBox21.TabStop = false;
            // 
            // label62
            // 
            resources.ApplyResources(this.label62, "label62");
            this.label62.Name = "label62";
            // 
            // label63
            // 
            resources.ApplyResources(this.label63, "label63");
            this.label63.Name = "label63";
            // 
            // label64
            // 
            resources.ApplyResources(this.label64, "label64");
            this.label64.Name = "label64";
            // 
            // label65
            // 
            resources.ApplyResources(this.label65, "label65");
            this.label65.Name = "label65";
            // 
            // parameterControl0x2648Sub001
            // 
            this.parameterControl0x2648Sub001.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2648Sub001, "parameterControl0x2648Sub001");
            this.parameterControl0x2648Sub001.Name = "parameterControl0x2648Sub001";
            this.parameterControl0x2648Sub001.ParameterId = "I2648:1";
            this.parameterControl0x2648Sub001.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2648Sub002
            // 
            resources.ApplyResources(this.parameterControl0x2648Sub002, "parameterControl0x2648Sub002");
            this.parameterControl0x2648Sub002.Name = "parameterControl0x2648Sub002";
            this.parameterControl0x2648Sub002.ParameterId = "I2648:2";
            this.parameterControl0x2648Sub002.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl2648Sub004
            // 
            resources.ApplyResources(this.parameterControl2648Sub004, "parameterControl2648Sub004");
            this.parameterControl2648Sub004.Name = "parameterControl2648Sub004";
            this.parameterControl2648Sub004.ParameterId = "I2648:4";
            this.parameterControl2648Sub004.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2648Sub008
            // 
            this.parameterControl0x2648Sub008.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2648Sub008, "parameterControl0x2648Sub008");
            this.parameterControl0x2648Sub008.Name = "parameterControl0x2648Sub008";
            this.parameterControl0x2648Sub008.ParameterId = "I2648:8";
            this.parameterControl0x2648Sub008.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2648Sub005
            // 
            this.parameterControl0x2648Sub005.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x2648Sub005, "parameterControl0x2648Sub005");
            this.parameterControl0x2648Sub005.Name = "parameterControl0x2648Sub005";
            this.parameterControl0x2648Sub005.ParameterId = "I2648:5";
            this.parameterControl0x2648Sub005.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2648Sub006
            // 
            this.parameterControl0x2648Sub006.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x2648Sub006, "parameterControl0x2648Sub006");
            this.parameterControl0x2648Sub006.Name = "parameterControl0x2648Sub006";
            this.parameterControl0x2648Sub006.ParameterId = "I2648:6";
            this.parameterControl0x2648Sub006.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2648Sub7
            // 
            this.parameterControl0x2648Sub7.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x2648Sub7, "parameterControl0x2648Sub7");
            this.parameterControl0x2648Sub7.Name = "parameterControl0x2648Sub7";
            this.parameterControl0x2648Sub7.ParameterId = "I2648:7";
            this.parameterControl0x2648Sub7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBox22
            // 
            this.pictureBox22.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.Digital_frequency_out_SubD9_175x100;
            resources.ApplyResources(this.pictureBox22, "pictureBox22");
            this.pictureBox22.Name = "pictureBox22";
            this.pictureBox22.TabStop = false;
            // 
            // label68
            // 
            resources.ApplyResources(this.label68, "label68");
            this.label68.Name = "label68";
            // 
            // label67
            // 
            resources.ApplyResources(this.label67, "label67");
            this.label67.Name = "label67";
            // 
            // label66
            // 
            resources.ApplyResources(this.label66, "label66");
            this.label66.Name = "label66";
            // 
            // panel9
            // 
            this.panel9.Controls.Add(this.label69);
            this.panel9.Controls.Add(this.pictureBox23);
            resources.ApplyResources(this.panel9, "panel9");
            this.panel9.Name = "panel9";
            // 
            // label69
            // 
            resources.ApplyResources(this.label69, "label69");
            this.label69.Name = "label69";
            // 
            // pictureBox23
            // 
            this.pictureBox23.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.message_warning_40x40;
            resources.ApplyResources(this.pictureBox23, "pictureBox23");
            this.pictureBox23.Name = "pictureBox23";
            this.pictureBox23.TabStop = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.expandablePanelProcessingOfEncoderSignal);
            this.Controls.Add(this.expandablePanelDigitalFrequency);
            this.Controls.Add(this.expandablePanelSlotAHTL);
            this.Controls.Add(this.expandablePanelSinCosHiperface);
            this.Controls.Add(this.expandablePanelResolver);
            this.Controls.Add(this.panelTop);
            this.Name = "ApplicationFeedbackControl";
            this.Controls.SetChildIndex(this.panelTop, 0);
            this.Controls.SetChildIndex(this.expandablePanelResolver, 0);
            this.Controls.SetChildIndex(this.expandablePanelSinCosHiperface, 0);
            this.Controls.SetChildIndex(this.expandablePanelSlotAHTL, 0);
            this.Controls.SetChildIndex(this.expandablePanelDigitalFrequency, 0);
            this.Controls.SetChildIndex(this.expandablePanelProcessingOfEncoderSignal, 0);
            this.expandablePanelSinCosHiperface.ResumeLayout(false);
            this.panel0x2C5ASub20Eq5.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panelOffline2C52Sub12Label.ResumeLayout(false);
            this.panelOffline2C52Sub12Value.ResumeLayout(false);
            this.panelOffline2C52Sub12Value.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel0x2C50Sub0Eq7.ResumeLayout(false);
            this.panel0x2C50Sub0Eq7.PerformLayout();
            this.panel_Eq7.ResumeLayout(false);
            this.panel_Eq7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox20)).EndInit();
            this.panel0x2C50Sub0Eq6.ResumeLayout(false);
            this.panel0x2C50Sub0Eq6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox13)).EndInit();
            this.panel0x2C50Sub0Eq5.ResumeLayout(false);
            this.panel0x2C50Sub0Eq5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            this.panel0x2C50Sub0Eq4.ResumeLayout(false);
            this.panel0x2C50Sub0Eq4.PerformLayout();
            this.panel0x2C58Sub10_Eq4.ResumeLayout(false);
            this.panel0x2C58Sub10_Eq4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox19)).EndInit();
            this.panel0x2C50Sub0Eq3.ResumeLayout(false);
            this.panel0x2C50Sub0Eq3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            this.panel0x2C50Sub0Eq2.ResumeLayout(false);
            this.panel0x2C50Sub0Eq2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.panel0x2C50Sub0Eq1.ResumeLayout(false);
            this.panel0x2C50Sub0Eq1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.expandablePanelResolver.ResumeLayout(false);
            this.expandablePanelResolver.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.expandablePanelProcessingOfEncoderSignal.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox14)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox15)).EndInit();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox16)).EndInit();
            this.panel4.ResumeLayout(false);
            this.expandablePanelSlotAHTL.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panelHTL3.ResumeLayout(false);
            this.panelHTL3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox17)).EndInit();
            this.panelHTL2.ResumeLayout(false);
            this.panelHTL2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox18)).EndInit();
            this.panelHTL1.ResumeLayout(false);
            this.panelHTL1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox24)).EndInit();
            this.warningHTLpanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox25)).EndInit();
            this.expandablePanelDigitalFrequency.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox21)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox22)).EndInit();
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox23)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
