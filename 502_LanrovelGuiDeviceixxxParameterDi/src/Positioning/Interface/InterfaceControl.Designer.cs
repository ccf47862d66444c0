namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Positioning.Interface
{
    partial class InterfaceControl
    {
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InterfaceControl));
            this.pictureBoxInterface = new System.Windows.Forms.PictureBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.bitCheckboxControl0x50xxSub1Bit6 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub1Bit5 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub1Bit4 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub1Bit3 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub1Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.pictureBoxSwitch126 = new System.Windows.Forms.PictureBox();
            this.pictureBoxSwitch125 = new System.Windows.Forms.PictureBox();
            this.pictureBoxSwitch124 = new System.Windows.Forms.PictureBox();
            this.pictureBoxSwitch123 = new System.Windows.Forms.PictureBox();
            this.pictureBoxSwitch122 = new System.Windows.Forms.PictureBox();
            this.parameterControl0x50xxSub16 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x50xxSub15 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x50xxSub14 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x50xxSub23 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x50xxSub12 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBoxSwitch10 = new System.Windows.Forms.PictureBox();
            this.bitCheckboxControl0x50xxSub110Bit31 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit30 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit29 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit28 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit27 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit26 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit25 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit24 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit23 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit22 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit21 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit20 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit19 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit18 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit17 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit16 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit15 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit14 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit13 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit12 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit11 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit10 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit9 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit8 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit7 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit6 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit5 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit4 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit3 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub110Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5030Sub110Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5030Sub110Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.ledControl0x50xxSub110Bit31 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit30 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit29 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit28 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit27 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit26 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit25 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit24 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit23 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit22 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit21 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit20 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit19 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit18 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit17 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit16 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit15 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit14 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit13 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit12 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit11 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit10 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit9 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit8 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit7 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit6 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit5 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit4 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit3 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit2 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit1 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub110Bit0 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.bitCheckboxControl0x50xxSub10Bit31 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit30 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit29 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit28 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit27 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit26 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit25 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit24 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit23 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit22 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit21 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit20 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit19 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit18 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit17 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit16 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit15 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit14 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit13 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit12 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit11 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit10 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit9 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit8 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit7 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit6 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit5 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit4 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit3 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x50xxSub10Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.ledControl0x50xxSub10Bit31 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit30 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit29 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit28 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit27 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit26 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit25 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit24 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit23 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit22 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit21 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit20 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit19 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit18 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit17 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit16 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit15 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit14 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit13 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit12 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit11 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit10 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit9 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit8 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit7 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit6 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit5 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit4 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit3 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit2 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit1 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x50xxSub10Bit0 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.bitCheckboxControl0x5030Sub101Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x50xxSub110 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5030Sub10 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.bitCheckboxControl0x5030Sub1Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.pictureBoxSwitch11 = new System.Windows.Forms.PictureBox();
            this.parameterValueComponent0x50xxSub1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x50xxSub101 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.parameterControl0x50xxSub11 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBoxSwitch121 = new System.Windows.Forms.PictureBox();
            this.bitCheckboxControl0x50xxSub1Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl500ASub11 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl500ASub10 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl500ASub12 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInterface)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch126)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch125)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch124)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch123)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch122)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch121)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxInterface
            // 
            this.pictureBoxInterface.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Positioning.Interface.Resource.Interface_1400x1300;
            resources.ApplyResources(this.pictureBoxInterface, "pictureBoxInterface");
            this.pictureBoxInterface.Name = "pictureBoxInterface";
            this.pictureBoxInterface.TabStop = false;
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // bitCheckboxControl0x50xxSub1Bit6
            // 
            this.bitCheckboxControl0x50xxSub1Bit6.BitExpression = null;
            this.bitCheckboxControl0x50xxSub1Bit6.BitIndex = 6;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub1Bit6, "bitCheckboxControl0x50xxSub1Bit6");
            this.bitCheckboxControl0x50xxSub1Bit6.Name = "bitCheckboxControl0x50xxSub1Bit6";
            this.bitCheckboxControl0x50xxSub1Bit6.ParameterId = "I5030:1";
            this.bitCheckboxControl0x50xxSub1Bit6.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // bitCheckboxControl0x50xxSub1Bit5
            // 
            this.bitCheckboxControl0x50xxSub1Bit5.BitExpression = null;
            this.bitCheckboxControl0x50xxSub1Bit5.BitIndex = 5;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub1Bit5, "bitCheckboxControl0x50xxSub1Bit5");
            this.bitCheckboxControl0x50xxSub1Bit5.Name = "bitCheckboxControl0x50xxSub1Bit5";
            this.bitCheckboxControl0x50xxSub1Bit5.ParameterId = "I5030:1";
            this.bitCheckboxControl0x50xxSub1Bit5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // bitCheckboxControl0x50xxSub1Bit4
            // 
            this.bitCheckboxControl0x50xxSub1Bit4.BitExpression = null;
            this.bitCheckboxControl0x50xxSub1Bit4.BitIndex = 4;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub1Bit4, "bitCheckboxControl0x50xxSub1Bit4");
            this.bitCheckboxControl0x50xxSub1Bit4.Name = "bitCheckboxControl0x50xxSub1Bit4";
            this.bitCheckboxControl0x50xxSub1Bit4.ParameterId = "I5030:1";
            this.bitCheckboxControl0x50xxSub1Bit4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // bitCheckboxControl0x50xxSub1Bit3
            // 
            this.bitCheckboxControl0x50xxSub1Bit3.BitExpression = null;
            this.bitCheckboxControl0x50xxSub1Bit3.BitIndex = 3;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub1Bit3, "bitCheckboxControl0x50xxSub1Bit3");
            this.bitCheckboxControl0x50xxSub1Bit3.Name = "bitCheckboxControl0x50xxSub1Bit3";
            this.bitCheckboxControl0x50xxSub1Bit3.ParameterId = "I5030:1";
            this.bitCheckboxControl0x50xxSub1Bit3.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // bitCheckboxControl0x50xxSub1Bit2
            // 
            this.bitCheckboxControl0x50xxSub1Bit2.BitExpression = null;
            this.bitCheckboxControl0x50xxSub1Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub1Bit2, "bitCheckboxControl0x50xxSub1Bit2");
            this.bitCheckboxControl0x50xxSub1Bit2.Name = "bitCheckboxControl0x50xxSub1Bit2";
            this.bitCheckboxControl0x50xxSub1Bit2.ParameterId = "I5030:1";
            this.bitCheckboxControl0x50xxSub1Bit2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBoxSwitch126
            // 
            resources.ApplyResources(this.pictureBoxSwitch126, "pictureBoxSwitch126");
            this.pictureBoxSwitch126.Name = "pictureBoxSwitch126";
            this.pictureBoxSwitch126.TabStop = false;
            // 
            // pictureBoxSwitch125
            // 
            resources.ApplyResources(this.pictureBoxSwitch125, "pictureBoxSwitch125");
            this.pictureBoxSwitch125.Name = "pictureBoxSwitch125";
            this.pictureBoxSwitch125.TabStop = false;
            // 
            // pictureBoxSwitch124
            // 
            resources.ApplyResources(this.pictureBoxSwitch124, "pictureBoxSwitch124");
            this.pictureBoxSwitch124.Name = "pictureBoxSwitch124";
            this.pictureBoxSwitch124.TabStop = false;
            // 
            // pictureBoxSwitch123
            // 
            resources.ApplyResources(this.pictureBoxSwitch123, "pictureBoxSwitch123");
            this.pictureBoxSwitch123.Name = "pictureBoxSwitch123";
            this.pictureBoxSwitch123.TabStop = false;
            // 
            // pictureBoxSwitch122
            // 
            resources.ApplyResources(this.pictureBoxSwitch122, "pictureBoxSwitch122");
            this.pictureBoxSwitch122.Name = "pictureBoxSwitch122";
            this.pictureBoxSwitch122.TabStop = false;
            // 
            // parameterControl0x50xxSub16
            // 
            this.parameterControl0x50xxSub16.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.Layout.Button;
            resources.ApplyResources(this.parameterControl0x50xxSub16, "parameterControl0x50xxSub16");
            this.parameterControl0x50xxSub16.Name = "parameterControl0x50xxSub16";
            this.parameterControl0x50xxSub16.ParameterId = "I5030:16";
            this.parameterControl0x50xxSub16.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x50xxSub15
            // 
            this.parameterControl0x50xxSub15.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.Layout.Button;
            resources.ApplyResources(this.parameterControl0x50xxSub15, "parameterControl0x50xxSub15");
            this.parameterControl0x50xxSub15.Name = "parameterControl0x50xxSub15";
            this.parameterControl0x50xxSub15.ParameterId = "I5030:15";
            this.parameterControl0x50xxSub15.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x50xxSub14
            // 
            this.parameterControl0x50xxSub14.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.Layout.Button;
            resources.ApplyResources(this.parameterControl0x50xxSub14, "parameterControl0x50xxSub14");
            this.parameterControl0x50xxSub14.Name = "parameterControl0x50xxSub14";
            this.parameterControl0x50xxSub14.ParameterId = "I5030:14";
            this.parameterControl0x50xxSub14.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x50xxSub23
            // 
            this.parameterControl0x50xxSub23.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.Layout.Button;
            resources.ApplyResources(this.parameterControl0x50xxSub23, "parameterControl0x50xxSub23");
            this.parameterControl0x50xxSub23.Name = "parameterControl0x50xxSub23";
            this.parameterControl0x50xxSub23.ParameterId = "I5030:23";
            this.parameterControl0x50xxSub23.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x50xxSub12
            // 
            this.parameterControl0x50xxSub12.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.Layout.Button;
            resources.ApplyResources(this.parameterControl0x50xxSub12, "parameterControl0x50xxSub12");
            this.parameterControl0x50xxSub12.Name = "parameterControl0x50xxSub12";
            this.parameterControl0x50xxSub12.ParameterId = "I5030:12";
            this.parameterControl0x50xxSub12.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBoxSwitch10
            // 
            resources.ApplyResources(this.pictureBoxSwitch10, "pictureBoxSwitch10");
            this.pictureBoxSwitch10.Name = "pictureBoxSwitch10";
            this.pictureBoxSwitch10.TabStop = false;
            // 
            // bitCheckboxControl0x50xxSub110Bit31
            // 
            this.bitCheckboxControl0x50xxSub110Bit31.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit31.BitIndex = 31;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit31, "bitCheckboxControl0x50xxSub110Bit31");
            this.bitCheckboxControl0x50xxSub110Bit31.Name = "bitCheckboxControl0x50xxSub110Bit31";
            this.bitCheckboxControl0x50xxSub110Bit31.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit31.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit31.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit30
            // 
            this.bitCheckboxControl0x50xxSub110Bit30.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit30.BitIndex = 30;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit30, "bitCheckboxControl0x50xxSub110Bit30");
            this.bitCheckboxControl0x50xxSub110Bit30.Name = "bitCheckboxControl0x50xxSub110Bit30";
            this.bitCheckboxControl0x50xxSub110Bit30.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit30.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit30.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit29
            // 
            this.bitCheckboxControl0x50xxSub110Bit29.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit29.BitIndex = 29;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit29, "bitCheckboxControl0x50xxSub110Bit29");
            this.bitCheckboxControl0x50xxSub110Bit29.Name = "bitCheckboxControl0x50xxSub110Bit29";
            this.bitCheckboxControl0x50xxSub110Bit29.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit29.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit29.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit28
            // 
            this.bitCheckboxControl0x50xxSub110Bit28.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit28.BitIndex = 28;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit28, "bitCheckboxControl0x50xxSub110Bit28");
            this.bitCheckboxControl0x50xxSub110Bit28.Name = "bitCheckboxControl0x50xxSub110Bit28";
            this.bitCheckboxControl0x50xxSub110Bit28.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit28.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit28.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit27
            // 
            this.bitCheckboxControl0x50xxSub110Bit27.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit27.BitIndex = 27;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit27, "bitCheckboxControl0x50xxSub110Bit27");
            this.bitCheckboxControl0x50xxSub110Bit27.Name = "bitCheckboxControl0x50xxSub110Bit27";
            this.bitCheckboxControl0x50xxSub110Bit27.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit27.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit27.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit26
            // 
            this.bitCheckboxControl0x50xxSub110Bit26.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit26.BitIndex = 26;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit26, "bitCheckboxControl0x50xxSub110Bit26");
            this.bitCheckboxControl0x50xxSub110Bit26.Name = "bitCheckboxControl0x50xxSub110Bit26";
            this.bitCheckboxControl0x50xxSub110Bit26.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit26.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit26.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit25
            // 
            this.bitCheckboxControl0x50xxSub110Bit25.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit25.BitIndex = 25;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit25, "bitCheckboxControl0x50xxSub110Bit25");
            this.bitCheckboxControl0x50xxSub110Bit25.Name = "bitCheckboxControl0x50xxSub110Bit25";
            this.bitCheckboxControl0x50xxSub110Bit25.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit25.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit25.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit24
            // 
            this.bitCheckboxControl0x50xxSub110Bit24.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit24.BitIndex = 24;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit24, "bitCheckboxControl0x50xxSub110Bit24");
            this.bitCheckboxControl0x50xxSub110Bit24.Name = "bitCheckboxControl0x50xxSub110Bit24";
            this.bitCheckboxControl0x50xxSub110Bit24.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit24.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit24.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit23
            // 
            this.bitCheckboxControl0x50xxSub110Bit23.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit23.BitIndex = 23;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit23, "bitCheckboxControl0x50xxSub110Bit23");
            this.bitCheckboxControl0x50xxSub110Bit23.Name = "bitCheckboxControl0x50xxSub110Bit23";
            this.bitCheckboxControl0x50xxSub110Bit23.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit23.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit23.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit22
            // 
            this.bitCheckboxControl0x50xxSub110Bit22.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit22.BitIndex = 22;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit22, "bitCheckboxControl0x50xxSub110Bit22");
            this.bitCheckboxControl0x50xxSub110Bit22.Name = "bitCheckboxControl0x50xxSub110Bit22";
            this.bitCheckboxControl0x50xxSub110Bit22.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit22.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit22.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit21
            // 
            this.bitCheckboxControl0x50xxSub110Bit21.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit21.BitIndex = 21;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit21, "bitCheckboxControl0x50xxSub110Bit21");
            this.bitCheckboxControl0x50xxSub110Bit21.Name = "bitCheckboxControl0x50xxSub110Bit21";
            this.bitCheckboxControl0x50xxSub110Bit21.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit21.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit21.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit20
            // 
            this.bitCheckboxControl0x50xxSub110Bit20.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit20.BitIndex = 20;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit20, "bitCheckboxControl0x50xxSub110Bit20");
            this.bitCheckboxControl0x50xxSub110Bit20.Name = "bitCheckboxControl0x50xxSub110Bit20";
            this.bitCheckboxControl0x50xxSub110Bit20.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit20.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit20.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit19
            // 
            this.bitCheckboxControl0x50xxSub110Bit19.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit19.BitIndex = 19;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit19, "bitCheckboxControl0x50xxSub110Bit19");
            this.bitCheckboxControl0x50xxSub110Bit19.Name = "bitCheckboxControl0x50xxSub110Bit19";
            this.bitCheckboxControl0x50xxSub110Bit19.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit19.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit19.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit18
            // 
            this.bitCheckboxControl0x50xxSub110Bit18.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit18.BitIndex = 18;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit18, "bitCheckboxControl0x50xxSub110Bit18");
            this.bitCheckboxControl0x50xxSub110Bit18.Name = "bitCheckboxControl0x50xxSub110Bit18";
            this.bitCheckboxControl0x50xxSub110Bit18.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit18.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit18.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit17
            // 
            this.bitCheckboxControl0x50xxSub110Bit17.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit17.BitIndex = 17;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit17, "bitCheckboxControl0x50xxSub110Bit17");
            this.bitCheckboxControl0x50xxSub110Bit17.Name = "bitCheckboxControl0x50xxSub110Bit17";
            this.bitCheckboxControl0x50xxSub110Bit17.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit17.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit17.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit16
            // 
            this.bitCheckboxControl0x50xxSub110Bit16.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit16.BitIndex = 16;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit16, "bitCheckboxControl0x50xxSub110Bit16");
            this.bitCheckboxControl0x50xxSub110Bit16.Name = "bitCheckboxControl0x50xxSub110Bit16";
            this.bitCheckboxControl0x50xxSub110Bit16.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit16.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit16.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit15
            // 
            this.bitCheckboxControl0x50xxSub110Bit15.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit15.BitIndex = 15;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit15, "bitCheckboxControl0x50xxSub110Bit15");
            this.bitCheckboxControl0x50xxSub110Bit15.Name = "bitCheckboxControl0x50xxSub110Bit15";
            this.bitCheckboxControl0x50xxSub110Bit15.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit15.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit15.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit14
            // 
            this.bitCheckboxControl0x50xxSub110Bit14.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit14.BitIndex = 14;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit14, "bitCheckboxControl0x50xxSub110Bit14");
            this.bitCheckboxControl0x50xxSub110Bit14.Name = "bitCheckboxControl0x50xxSub110Bit14";
            this.bitCheckboxControl0x50xxSub110Bit14.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit14.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit14.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit13
            // 
            this.bitCheckboxControl0x50xxSub110Bit13.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit13.BitIndex = 13;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit13, "bitCheckboxControl0x50xxSub110Bit13");
            this.bitCheckboxControl0x50xxSub110Bit13.Name = "bitCheckboxControl0x50xxSub110Bit13";
            this.bitCheckboxControl0x50xxSub110Bit13.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit13.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit13.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit12
            // 
            this.bitCheckboxControl0x50xxSub110Bit12.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit12.BitIndex = 12;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit12, "bitCheckboxControl0x50xxSub110Bit12");
            this.bitCheckboxControl0x50xxSub110Bit12.Name = "bitCheckboxControl0x50xxSub110Bit12";
            this.bitCheckboxControl0x50xxSub110Bit12.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit12.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit12.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit11
            // 
            this.bitCheckboxControl0x50xxSub110Bit11.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit11.BitIndex = 11;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit11, "bitCheckboxControl0x50xxSub110Bit11");
            this.bitCheckboxControl0x50xxSub110Bit11.Name = "bitCheckboxControl0x50xxSub110Bit11";
            this.bitCheckboxControl0x50xxSub110Bit11.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit11.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit11.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit10
            // 
            this.bitCheckboxControl0x50xxSub110Bit10.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit10.BitIndex = 10;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit10, "bitCheckboxControl0x50xxSub110Bit10");
            this.bitCheckboxControl0x50xxSub110Bit10.Name = "bitCheckboxControl0x50xxSub110Bit10";
            this.bitCheckboxControl0x50xxSub110Bit10.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit10.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit10.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit9
            // 
            this.bitCheckboxControl0x50xxSub110Bit9.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit9.BitIndex = 9;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit9, "bitCheckboxControl0x50xxSub110Bit9");
            this.bitCheckboxControl0x50xxSub110Bit9.Name = "bitCheckboxControl0x50xxSub110Bit9";
            this.bitCheckboxControl0x50xxSub110Bit9.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit9.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit9.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit8
            // 
            this.bitCheckboxControl0x50xxSub110Bit8.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit8.BitIndex = 8;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit8, "bitCheckboxControl0x50xxSub110Bit8");
            this.bitCheckboxControl0x50xxSub110Bit8.Name = "bitCheckboxControl0x50xxSub110Bit8";
            this.bitCheckboxControl0x50xxSub110Bit8.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit8.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit8.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit7
            // 
            this.bitCheckboxControl0x50xxSub110Bit7.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit7.BitIndex = 7;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit7, "bitCheckboxControl0x50xxSub110Bit7");
            this.bitCheckboxControl0x50xxSub110Bit7.Name = "bitCheckboxControl0x50xxSub110Bit7";
            this.bitCheckboxControl0x50xxSub110Bit7.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit7.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit7.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit6
            // 
            this.bitCheckboxControl0x50xxSub110Bit6.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit6.BitIndex = 6;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit6, "bitCheckboxControl0x50xxSub110Bit6");
            this.bitCheckboxControl0x50xxSub110Bit6.Name = "bitCheckboxControl0x50xxSub110Bit6";
            this.bitCheckboxControl0x50xxSub110Bit6.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit6.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit6.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit5
            // 
            this.bitCheckboxControl0x50xxSub110Bit5.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit5.BitIndex = 5;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit5, "bitCheckboxControl0x50xxSub110Bit5");
            this.bitCheckboxControl0x50xxSub110Bit5.Name = "bitCheckboxControl0x50xxSub110Bit5";
            this.bitCheckboxControl0x50xxSub110Bit5.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit5.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit5.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit4
            // 
            this.bitCheckboxControl0x50xxSub110Bit4.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit4.BitIndex = 4;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit4, "bitCheckboxControl0x50xxSub110Bit4");
            this.bitCheckboxControl0x50xxSub110Bit4.Name = "bitCheckboxControl0x50xxSub110Bit4";
            this.bitCheckboxControl0x50xxSub110Bit4.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit4.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit4.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit3
            // 
            this.bitCheckboxControl0x50xxSub110Bit3.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit3.BitIndex = 3;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit3, "bitCheckboxControl0x50xxSub110Bit3");
            this.bitCheckboxControl0x50xxSub110Bit3.Name = "bitCheckboxControl0x50xxSub110Bit3";
            this.bitCheckboxControl0x50xxSub110Bit3.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit3.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit3.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub110Bit2
            // 
            this.bitCheckboxControl0x50xxSub110Bit2.BitExpression = null;
            this.bitCheckboxControl0x50xxSub110Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub110Bit2, "bitCheckboxControl0x50xxSub110Bit2");
            this.bitCheckboxControl0x50xxSub110Bit2.Name = "bitCheckboxControl0x50xxSub110Bit2";
            this.bitCheckboxControl0x50xxSub110Bit2.ParameterId = "I5030:110";
            this.bitCheckboxControl0x50xxSub110Bit2.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub110Bit2.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x5030Sub110Bit1
            // 
            this.bitCheckboxControl0x5030Sub110Bit1.BitExpression = null;
            this.bitCheckboxControl0x5030Sub110Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x5030Sub110Bit1, "bitCheckboxControl0x5030Sub110Bit1");
            this.bitCheckboxControl0x5030Sub110Bit1.Name = "bitCheckboxControl0x5030Sub110Bit1";
            this.bitCheckboxControl0x5030Sub110Bit1.ParameterId = "I5030:110";
            this.bitCheckboxControl0x5030Sub110Bit1.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x5030Sub110Bit1.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x5030Sub110Bit0
            // 
            this.bitCheckboxControl0x5030Sub110Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5030Sub110Bit0, "bitCheckboxControl0x5030Sub110Bit0");
            this.bitCheckboxControl0x5030Sub110Bit0.Name = "bitCheckboxControl0x5030Sub110Bit0";
            this.bitCheckboxControl0x5030Sub110Bit0.ParameterId = "I5030:110";
            this.bitCheckboxControl0x5030Sub110Bit0.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x5030Sub110Bit0.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // ledControl0x50xxSub110Bit31
            // 
            this.ledControl0x50xxSub110Bit31.BitExpression = null;
            this.ledControl0x50xxSub110Bit31.BitIndex = 31;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit31, "ledControl0x50xxSub110Bit31");
            this.ledControl0x50xxSub110Bit31.Name = "ledControl0x50xxSub110Bit31";
            this.ledControl0x50xxSub110Bit31.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit31.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit31.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit30
            // 
            this.ledControl0x50xxSub110Bit30.BitExpression = null;
            this.ledControl0x50xxSub110Bit30.BitIndex = 30;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit30, "ledControl0x50xxSub110Bit30");
            this.ledControl0x50xxSub110Bit30.Name = "ledControl0x50xxSub110Bit30";
            this.ledControl0x50xxSub110Bit30.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit30.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit30.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit29
            // 
            this.ledControl0x50xxSub110Bit29.BitExpression = null;
            this.ledControl0x50xxSub110Bit29.BitIndex = 29;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit29, "ledControl0x50xxSub110Bit29");
            this.ledControl0x50xxSub110Bit29.Name = "ledControl0x50xxSub110Bit29";
            this.ledControl0x50xxSub110Bit29.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit29.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit29.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit28
            // 
            this.ledControl0x50xxSub110Bit28.BitExpression = null;
            this.ledControl0x50xxSub110Bit28.BitIndex = 28;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit28, "ledControl0x50xxSub110Bit28");
            this.ledControl0x50xxSub110Bit28.Name = "ledControl0x50xxSub110Bit28";
            this.ledControl0x50xxSub110Bit28.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit28.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit28.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit27
            // 
            this.ledControl0x50xxSub110Bit27.BitExpression = null;
            this.ledControl0x50xxSub110Bit27.BitIndex = 27;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit27, "ledControl0x50xxSub110Bit27");
            this.ledControl0x50xxSub110Bit27.Name = "ledControl0x50xxSub110Bit27";
            this.ledControl0x50xxSub110Bit27.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit27.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit27.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit26
            // 
            this.ledControl0x50xxSub110Bit26.BitExpression = null;
            this.ledControl0x50xxSub110Bit26.BitIndex = 26;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit26, "ledControl0x50xxSub110Bit26");
            this.ledControl0x50xxSub110Bit26.Name = "ledControl0x50xxSub110Bit26";
            this.ledControl0x50xxSub110Bit26.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit26.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit26.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit25
            // 
            this.ledControl0x50xxSub110Bit25.BitExpression = null;
            this.ledControl0x50xxSub110Bit25.BitIndex = 25;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit25, "ledControl0x50xxSub110Bit25");
            this.ledControl0x50xxSub110Bit25.Name = "ledControl0x50xxSub110Bit25";
            this.ledControl0x50xxSub110Bit25.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit25.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit25.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit24
            // 
            this.ledControl0x50xxSub110Bit24.BitExpression = null;
            this.ledControl0x50xxSub110Bit24.BitIndex = 24;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit24, "ledControl0x50xxSub110Bit24");
            this.ledControl0x50xxSub110Bit24.Name = "ledControl0x50xxSub110Bit24";
            this.ledControl0x50xxSub110Bit24.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit24.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit24.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit23
            // 
            this.ledControl0x50xxSub110Bit23.BitExpression = null;
            this.ledControl0x50xxSub110Bit23.BitIndex = 23;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit23, "ledControl0x50xxSub110Bit23");
            this.ledControl0x50xxSub110Bit23.Name = "ledControl0x50xxSub110Bit23";
            this.ledControl0x50xxSub110Bit23.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit23.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit23.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit22
            // 
            this.ledControl0x50xxSub110Bit22.BitExpression = null;
            this.ledControl0x50xxSub110Bit22.BitIndex = 22;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit22, "ledControl0x50xxSub110Bit22");
            this.ledControl0x50xxSub110Bit22.Name = "ledControl0x50xxSub110Bit22";
            this.ledControl0x50xxSub110Bit22.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit22.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit22.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit21
            // 
            this.ledControl0x50xxSub110Bit21.BitExpression = null;
            this.ledControl0x50xxSub110Bit21.BitIndex = 21;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit21, "ledControl0x50xxSub110Bit21");
            this.ledControl0x50xxSub110Bit21.Name = "ledControl0x50xxSub110Bit21";
            this.ledControl0x50xxSub110Bit21.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit21.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit21.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit20
            // 
            this.ledControl0x50xxSub110Bit20.BitExpression = null;
            this.ledControl0x50xxSub110Bit20.BitIndex = 20;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit20, "ledControl0x50xxSub110Bit20");
            this.ledControl0x50xxSub110Bit20.Name = "ledControl0x50xxSub110Bit20";
            this.ledControl0x50xxSub110Bit20.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit20.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit20.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit19
            // 
            this.ledControl0x50xxSub110Bit19.BitExpression = null;
            this.ledControl0x50xxSub110Bit19.BitIndex = 19;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit19, "ledControl0x50xxSub110Bit19");
            this.ledControl0x50xxSub110Bit19.Name = "ledControl0x50xxSub110Bit19";
            this.ledControl0x50xxSub110Bit19.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit19.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit19.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit18
            // 
            this.ledControl0x50xxSub110Bit18.BitExpression = null;
            this.ledControl0x50xxSub110Bit18.BitIndex = 18;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit18, "ledControl0x50xxSub110Bit18");
            this.ledControl0x50xxSub110Bit18.Name = "ledControl0x50xxSub110Bit18";
            this.ledControl0x50xxSub110Bit18.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit18.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit18.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit17
            // 
            this.ledControl0x50xxSub110Bit17.BitExpression = null;
            this.ledControl0x50xxSub110Bit17.BitIndex = 17;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit17, "ledControl0x50xxSub110Bit17");
            this.ledControl0x50xxSub110Bit17.Name = "ledControl0x50xxSub110Bit17";
            this.ledControl0x50xxSub110Bit17.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit17.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit17.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit16
            // 
            this.ledControl0x50xxSub110Bit16.BitExpression = null;
            this.ledControl0x50xxSub110Bit16.BitIndex = 16;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit16, "ledControl0x50xxSub110Bit16");
            this.ledControl0x50xxSub110Bit16.Name = "ledControl0x50xxSub110Bit16";
            this.ledControl0x50xxSub110Bit16.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit16.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit16.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit15
            // 
            this.ledControl0x50xxSub110Bit15.BitExpression = null;
            this.ledControl0x50xxSub110Bit15.BitIndex = 15;
            this.ledControl0x50xxSub110Bit15.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Orange;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit15, "ledControl0x50xxSub110Bit15");
            this.ledControl0x50xxSub110Bit15.Name = "ledControl0x50xxSub110Bit15";
            this.ledControl0x50xxSub110Bit15.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit15.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit15.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit14
            // 
            this.ledControl0x50xxSub110Bit14.BitExpression = null;
            this.ledControl0x50xxSub110Bit14.BitIndex = 14;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit14, "ledControl0x50xxSub110Bit14");
            this.ledControl0x50xxSub110Bit14.Name = "ledControl0x50xxSub110Bit14";
            this.ledControl0x50xxSub110Bit14.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit14.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit14.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit13
            // 
            this.ledControl0x50xxSub110Bit13.BitExpression = null;
            this.ledControl0x50xxSub110Bit13.BitIndex = 13;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit13, "ledControl0x50xxSub110Bit13");
            this.ledControl0x50xxSub110Bit13.Name = "ledControl0x50xxSub110Bit13";
            this.ledControl0x50xxSub110Bit13.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit13.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit13.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit12
            // 
            this.ledControl0x50xxSub110Bit12.BitExpression = null;
            this.ledControl0x50xxSub110Bit12.BitIndex = 12;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit12, "ledControl0x50xxSub110Bit12");
            this.ledControl0x50xxSub110Bit12.Name = "ledControl0x50xxSub110Bit12";
            this.ledControl0x50xxSub110Bit12.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit12.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit12.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit11
            // 
            this.ledControl0x50xxSub110Bit11.BitExpression = null;
            this.ledControl0x50xxSub110Bit11.BitIndex = 11;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit11, "ledControl0x50xxSub110Bit11");
            this.ledControl0x50xxSub110Bit11.Name = "ledControl0x50xxSub110Bit11";
            this.ledControl0x50xxSub110Bit11.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit11.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit11.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit10
            // 
            this.ledControl0x50xxSub110Bit10.BitExpression = null;
            this.ledControl0x50xxSub110Bit10.BitIndex = 10;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit10, "ledControl0x50xxSub110Bit10");
            this.ledControl0x50xxSub110Bit10.Name = "ledControl0x50xxSub110Bit10";
            this.ledControl0x50xxSub110Bit10.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit10.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit10.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit9
            // 
            this.ledControl0x50xxSub110Bit9.BitExpression = null;
            this.ledControl0x50xxSub110Bit9.BitIndex = 9;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit9, "ledControl0x50xxSub110Bit9");
            this.ledControl0x50xxSub110Bit9.Name = "ledControl0x50xxSub110Bit9";
            this.ledControl0x50xxSub110Bit9.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit9.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit9.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit8
            // 
            this.ledControl0x50xxSub110Bit8.BitExpression = null;
            this.ledControl0x50xxSub110Bit8.BitIndex = 8;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit8, "ledControl0x50xxSub110Bit8");
            this.ledControl0x50xxSub110Bit8.Name = "ledControl0x50xxSub110Bit8";
            this.ledControl0x50xxSub110Bit8.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit8.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit8.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit7
            // 
            this.ledControl0x50xxSub110Bit7.BitExpression = null;
            this.ledControl0x50xxSub110Bit7.BitIndex = 7;
            this.ledControl0x50xxSub110Bit7.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Orange;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit7, "ledControl0x50xxSub110Bit7");
            this.ledControl0x50xxSub110Bit7.Name = "ledControl0x50xxSub110Bit7";
            this.ledControl0x50xxSub110Bit7.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit7.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit7.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit6
            // 
            this.ledControl0x50xxSub110Bit6.BitExpression = null;
            this.ledControl0x50xxSub110Bit6.BitIndex = 6;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit6, "ledControl0x50xxSub110Bit6");
            this.ledControl0x50xxSub110Bit6.Name = "ledControl0x50xxSub110Bit6";
            this.ledControl0x50xxSub110Bit6.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit6.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit6.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit5
            // 
            this.ledControl0x50xxSub110Bit5.BitExpression = null;
            this.ledControl0x50xxSub110Bit5.BitIndex = 5;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit5, "ledControl0x50xxSub110Bit5");
            this.ledControl0x50xxSub110Bit5.Name = "ledControl0x50xxSub110Bit5";
            this.ledControl0x50xxSub110Bit5.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit5.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit5.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit4
            // 
            this.ledControl0x50xxSub110Bit4.BitExpression = null;
            this.ledControl0x50xxSub110Bit4.BitIndex = 4;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit4, "ledControl0x50xxSub110Bit4");
            this.ledControl0x50xxSub110Bit4.Name = "ledControl0x50xxSub110Bit4";
            this.ledControl0x50xxSub110Bit4.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit4.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit4.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit3
            // 
            this.ledControl0x50xxSub110Bit3.BitExpression = null;
            this.ledControl0x50xxSub110Bit3.BitIndex = 3;
            this.ledControl0x50xxSub110Bit3.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Red;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit3, "ledControl0x50xxSub110Bit3");
            this.ledControl0x50xxSub110Bit3.Name = "ledControl0x50xxSub110Bit3";
            this.ledControl0x50xxSub110Bit3.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit3.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit3.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit2
            // 
            this.ledControl0x50xxSub110Bit2.BitExpression = null;
            this.ledControl0x50xxSub110Bit2.BitIndex = 2;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit2, "ledControl0x50xxSub110Bit2");
            this.ledControl0x50xxSub110Bit2.Name = "ledControl0x50xxSub110Bit2";
            this.ledControl0x50xxSub110Bit2.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit2.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit2.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit1
            // 
            this.ledControl0x50xxSub110Bit1.BitExpression = null;
            this.ledControl0x50xxSub110Bit1.BitIndex = 1;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit1, "ledControl0x50xxSub110Bit1");
            this.ledControl0x50xxSub110Bit1.Name = "ledControl0x50xxSub110Bit1";
            this.ledControl0x50xxSub110Bit1.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit1.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit1.TextRequired = false;
            // 
            // ledControl0x50xxSub110Bit0
            // 
            this.ledControl0x50xxSub110Bit0.BitExpression = null;
            resources.ApplyResources(this.ledControl0x50xxSub110Bit0, "ledControl0x50xxSub110Bit0");
            this.ledControl0x50xxSub110Bit0.Name = "ledControl0x50xxSub110Bit0";
            this.ledControl0x50xxSub110Bit0.ParameterId = "I5030:110";
            this.ledControl0x50xxSub110Bit0.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub110Bit0.TextRequired = false;
            // 
            // bitCheckboxControl0x50xxSub10Bit31
            // 
            this.bitCheckboxControl0x50xxSub10Bit31.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit31.BitIndex = 31;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit31, "bitCheckboxControl0x50xxSub10Bit31");
            this.bitCheckboxControl0x50xxSub10Bit31.Name = "bitCheckboxControl0x50xxSub10Bit31";
            this.bitCheckboxControl0x50xxSub10Bit31.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit31.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit31.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit30
            // 
            this.bitCheckboxControl0x50xxSub10Bit30.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit30.BitIndex = 30;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit30, "bitCheckboxControl0x50xxSub10Bit30");
            this.bitCheckboxControl0x50xxSub10Bit30.Name = "bitCheckboxControl0x50xxSub10Bit30";
            this.bitCheckboxControl0x50xxSub10Bit30.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit30.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit30.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit29
            // 
            this.bitCheckboxControl0x50xxSub10Bit29.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit29.BitIndex = 29;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit29, "bitCheckboxControl0x50xxSub10Bit29");
            this.bitCheckboxControl0x50xxSub10Bit29.Name = "bitCheckboxControl0x50xxSub10Bit29";
            this.bitCheckboxControl0x50xxSub10Bit29.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit29.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit29.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit28
            // 
            this.bitCheckboxControl0x50xxSub10Bit28.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit28.BitIndex = 28;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit28, "bitCheckboxControl0x50xxSub10Bit28");
            this.bitCheckboxControl0x50xxSub10Bit28.Name = "bitCheckboxControl0x50xxSub10Bit28";
            this.bitCheckboxControl0x50xxSub10Bit28.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit28.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit28.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit27
            // 
            this.bitCheckboxControl0x50xxSub10Bit27.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit27.BitIndex = 27;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit27, "bitCheckboxControl0x50xxSub10Bit27");
            this.bitCheckboxControl0x50xxSub10Bit27.Name = "bitCheckboxControl0x50xxSub10Bit27";
            this.bitCheckboxControl0x50xxSub10Bit27.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit27.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit27.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit26
            // 
            this.bitCheckboxControl0x50xxSub10Bit26.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit26.BitIndex = 26;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit26, "bitCheckboxControl0x50xxSub10Bit26");
            this.bitCheckboxControl0x50xxSub10Bit26.Name = "bitCheckboxControl0x50xxSub10Bit26";
            this.bitCheckboxControl0x50xxSub10Bit26.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit26.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit26.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit25
            // 
            this.bitCheckboxControl0x50xxSub10Bit25.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit25.BitIndex = 25;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit25, "bitCheckboxControl0x50xxSub10Bit25");
            this.bitCheckboxControl0x50xxSub10Bit25.Name = "bitCheckboxControl0x50xxSub10Bit25";
            this.bitCheckboxControl0x50xxSub10Bit25.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit25.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit25.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit24
            // 
            this.bitCheckboxControl0x50xxSub10Bit24.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit24.BitIndex = 24;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit24, "bitCheckboxControl0x50xxSub10Bit24");
            this.bitCheckboxControl0x50xxSub10Bit24.Name = "bitCheckboxControl0x50xxSub10Bit24";
            this.bitCheckboxControl0x50xxSub10Bit24.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit24.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit24.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit23
            // 
            this.bitCheckboxControl0x50xxSub10Bit23.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit23.BitIndex = 23;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit23, "bitCheckboxControl0x50xxSub10Bit23");
            this.bitCheckboxControl0x50xxSub10Bit23.Name = "bitCheckboxControl0x50xxSub10Bit23";
            this.bitCheckboxControl0x50xxSub10Bit23.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit23.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit23.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit22
            // 
            this.bitCheckboxControl0x50xxSub10Bit22.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit22.BitIndex = 22;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit22, "bitCheckboxControl0x50xxSub10Bit22");
            this.bitCheckboxControl0x50xxSub10Bit22.Name = "bitCheckboxControl0x50xxSub10Bit22";
            this.bitCheckboxControl0x50xxSub10Bit22.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit22.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit22.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit21
            // 
            this.bitCheckboxControl0x50xxSub10Bit21.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit21.BitIndex = 21;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit21, "bitCheckboxControl0x50xxSub10Bit21");
            this.bitCheckboxControl0x50xxSub10Bit21.Name = "bitCheckboxControl0x50xxSub10Bit21";
            this.bitCheckboxControl0x50xxSub10Bit21.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit21.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit21.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit20
            // 
            this.bitCheckboxControl0x50xxSub10Bit20.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit20.BitIndex = 20;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit20, "bitCheckboxControl0x50xxSub10Bit20");
            this.bitCheckboxControl0x50xxSub10Bit20.Name = "bitCheckboxControl0x50xxSub10Bit20";
            this.bitCheckboxControl0x50xxSub10Bit20.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit20.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit20.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit19
            // 
            this.bitCheckboxControl0x50xxSub10Bit19.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit19.BitIndex = 19;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit19, "bitCheckboxControl0x50xxSub10Bit19");
            this.bitCheckboxControl0x50xxSub10Bit19.Name = "bitCheckboxControl0x50xxSub10Bit19";
            this.bitCheckboxControl0x50xxSub10Bit19.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit19.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit19.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit18
            // 
            this.bitCheckboxControl0x50xxSub10Bit18.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit18.BitIndex = 18;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit18, "bitCheckboxControl0x50xxSub10Bit18");
            this.bitCheckboxControl0x50xxSub10Bit18.Name = "bitCheckboxControl0x50xxSub10Bit18";
            this.bitCheckboxControl0x50xxSub10Bit18.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit18.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit18.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit17
            // 
            this.bitCheckboxControl0x50xxSub10Bit17.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit17.BitIndex = 17;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit17, "bitCheckboxControl0x50xxSub10Bit17");
            this.bitCheckboxControl0x50xxSub10Bit17.Name = "bitCheckboxControl0x50xxSub10Bit17";
            this.bitCheckboxControl0x50xxSub10Bit17.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit17.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit17.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit16
            // 
            this.bitCheckboxControl0x50xxSub10Bit16.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit16.BitIndex = 16;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit16, "bitCheckboxControl0x50xxSub10Bit16");
            this.bitCheckboxControl0x50xxSub10Bit16.Name = "bitCheckboxControl0x50xxSub10Bit16";
            this.bitCheckboxControl0x50xxSub10Bit16.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit16.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit16.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit15
            // 
            this.bitCheckboxControl0x50xxSub10Bit15.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit15.BitIndex = 15;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit15, "bitCheckboxControl0x50xxSub10Bit15");
            this.bitCheckboxControl0x50xxSub10Bit15.Name = "bitCheckboxControl0x50xxSub10Bit15";
            this.bitCheckboxControl0x50xxSub10Bit15.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit15.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit15.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit14
            // 
            this.bitCheckboxControl0x50xxSub10Bit14.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit14.BitIndex = 14;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit14, "bitCheckboxControl0x50xxSub10Bit14");
            this.bitCheckboxControl0x50xxSub10Bit14.Name = "bitCheckboxControl0x50xxSub10Bit14";
            this.bitCheckboxControl0x50xxSub10Bit14.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit14.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit14.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit13
            // 
            this.bitCheckboxControl0x50xxSub10Bit13.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit13.BitIndex = 13;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit13, "bitCheckboxControl0x50xxSub10Bit13");
            this.bitCheckboxControl0x50xxSub10Bit13.Name = "bitCheckboxControl0x50xxSub10Bit13";
            this.bitCheckboxControl0x50xxSub10Bit13.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit13.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit13.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit12
            // 
            this.bitCheckboxControl0x50xxSub10Bit12.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit12.BitIndex = 12;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit12, "bitCheckboxControl0x50xxSub10Bit12");
            this.bitCheckboxControl0x50xxSub10Bit12.Name = "bitCheckboxControl0x50xxSub10Bit12";
            this.bitCheckboxControl0x50xxSub10Bit12.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit12.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit12.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit11
            // 
            this.bitCheckboxControl0x50xxSub10Bit11.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit11.BitIndex = 11;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit11, "bitCheckboxControl0x50xxSub10Bit11");
            this.bitCheckboxControl0x50xxSub10Bit11.Name = "bitCheckboxControl0x50xxSub10Bit11";
            this.bitCheckboxControl0x50xxSub10Bit11.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit11.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit11.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit10
            // 
            this.bitCheckboxControl0x50xxSub10Bit10.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit10.BitIndex = 10;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit10, "bitCheckboxControl0x50xxSub10Bit10");
            this.bitCheckboxControl0x50xxSub10Bit10.Name = "bitCheckboxControl0x50xxSub10Bit10";
            this.bitCheckboxControl0x50xxSub10Bit10.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit10.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit10.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit9
            // 
            this.bitCheckboxControl0x50xxSub10Bit9.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit9.BitIndex = 9;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit9, "bitCheckboxControl0x50xxSub10Bit9");
            this.bitCheckboxControl0x50xxSub10Bit9.Name = "bitCheckboxControl0x50xxSub10Bit9";
            this.bitCheckboxControl0x50xxSub10Bit9.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit9.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit9.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit8
            // 
            this.bitCheckboxControl0x50xxSub10Bit8.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit8.BitIndex = 8;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit8, "bitCheckboxControl0x50xxSub10Bit8");
            this.bitCheckboxControl0x50xxSub10Bit8.Name = "bitCheckboxControl0x50xxSub10Bit8";
            this.bitCheckboxControl0x50xxSub10Bit8.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit8.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit8.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit7
            // 
            this.bitCheckboxControl0x50xxSub10Bit7.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit7.BitIndex = 7;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit7, "bitCheckboxControl0x50xxSub10Bit7");
            this.bitCheckboxControl0x50xxSub10Bit7.Name = "bitCheckboxControl0x50xxSub10Bit7";
            this.bitCheckboxControl0x50xxSub10Bit7.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit7.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit7.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit6
            // 
            this.bitCheckboxControl0x50xxSub10Bit6.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit6.BitIndex = 6;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit6, "bitCheckboxControl0x50xxSub10Bit6");
            this.bitCheckboxControl0x50xxSub10Bit6.Name = "bitCheckboxControl0x50xxSub10Bit6";
            this.bitCheckboxControl0x50xxSub10Bit6.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit6.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit6.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit5
            // 
            this.bitCheckboxControl0x50xxSub10Bit5.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit5.BitIndex = 5;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit5, "bitCheckboxControl0x50xxSub10Bit5");
            this.bitCheckboxControl0x50xxSub10Bit5.Name = "bitCheckboxControl0x50xxSub10Bit5";
            this.bitCheckboxControl0x50xxSub10Bit5.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit5.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit5.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit4
            // 
            this.bitCheckboxControl0x50xxSub10Bit4.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit4.BitIndex = 4;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit4, "bitCheckboxControl0x50xxSub10Bit4");
            this.bitCheckboxControl0x50xxSub10Bit4.Name = "bitCheckboxControl0x50xxSub10Bit4";
            this.bitCheckboxControl0x50xxSub10Bit4.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit4.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit4.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit3
            // 
            this.bitCheckboxControl0x50xxSub10Bit3.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit3.BitIndex = 3;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit3, "bitCheckboxControl0x50xxSub10Bit3");
            this.bitCheckboxControl0x50xxSub10Bit3.Name = "bitCheckboxControl0x50xxSub10Bit3";
            this.bitCheckboxControl0x50xxSub10Bit3.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit3.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit3.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit2
            // 
            this.bitCheckboxControl0x50xxSub10Bit2.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit2, "bitCheckboxControl0x50xxSub10Bit2");
            this.bitCheckboxControl0x50xxSub10Bit2.Name = "bitCheckboxControl0x50xxSub10Bit2";
            this.bitCheckboxControl0x50xxSub10Bit2.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit2.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit2.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit1
            // 
            this.bitCheckboxControl0x50xxSub10Bit1.BitExpression = null;
            this.bitCheckboxControl0x50xxSub10Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit1, "bitCheckboxControl0x50xxSub10Bit1");
            this.bitCheckboxControl0x50xxSub10Bit1.Name = "bitCheckboxControl0x50xxSub10Bit1";
            this.bitCheckboxControl0x50xxSub10Bit1.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit1.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit1.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // bitCheckboxControl0x50xxSub10Bit0
            // 
            this.bitCheckboxControl0x50xxSub10Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub10Bit0, "bitCheckboxControl0x50xxSub10Bit0");
            this.bitCheckboxControl0x50xxSub10Bit0.Name = "bitCheckboxControl0x50xxSub10Bit0";
            this.bitCheckboxControl0x50xxSub10Bit0.ParameterId = "I5030:10";
            this.bitCheckboxControl0x50xxSub10Bit0.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x50xxSub10Bit0.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // ledControl0x50xxSub10Bit31
            // 
            this.ledControl0x50xxSub10Bit31.BitExpression = null;
            this.ledControl0x50xxSub10Bit31.BitIndex = 31;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit31, "ledControl0x50xxSub10Bit31");
            this.ledControl0x50xxSub10Bit31.Name = "ledControl0x50xxSub10Bit31";
            this.ledControl0x50xxSub10Bit31.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit31.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit31.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit30
            // 
            this.ledControl0x50xxSub10Bit30.BitExpression = null;
            this.ledControl0x50xxSub10Bit30.BitIndex = 30;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit30, "ledControl0x50xxSub10Bit30");
            this.ledControl0x50xxSub10Bit30.Name = "ledControl0x50xxSub10Bit30";
            this.ledControl0x50xxSub10Bit30.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit30.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit30.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit29
            // 
            this.ledControl0x50xxSub10Bit29.BitExpression = null;
            this.ledControl0x50xxSub10Bit29.BitIndex = 29;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit29, "ledControl0x50xxSub10Bit29");
            this.ledControl0x50xxSub10Bit29.Name = "ledControl0x50xxSub10Bit29";
            this.ledControl0x50xxSub10Bit29.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit29.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit29.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit28
            // 
            this.ledControl0x50xxSub10Bit28.BitExpression = null;
            this.ledControl0x50xxSub10Bit28.BitIndex = 28;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit28, "ledControl0x50xxSub10Bit28");
            this.ledControl0x50xxSub10Bit28.Name = "ledControl0x50xxSub10Bit28";
            this.ledControl0x50xxSub10Bit28.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit28.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit28.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit27
            // 
            this.ledControl0x50xxSub10Bit27.BitExpression = null;
            this.ledControl0x50xxSub10Bit27.BitIndex = 27;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit27, "ledControl0x50xxSub10Bit27");
            this.ledControl0x50xxSub10Bit27.Name = "ledControl0x50xxSub10Bit27";
            this.ledControl0x50xxSub10Bit27.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit27.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit27.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit26
            // 
            this.ledControl0x50xxSub10Bit26.BitExpression = null;
            this.ledControl0x50xxSub10Bit26.BitIndex = 26;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit26, "ledControl0x50xxSub10Bit26");
            this.ledControl0x50xxSub10Bit26.Name = "ledControl0x50xxSub10Bit26";
            this.ledControl0x50xxSub10Bit26.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit26.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit26.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit25
            // 
            this.ledControl0x50xxSub10Bit25.BitExpression = null;
            this.ledControl0x50xxSub10Bit25.BitIndex = 25;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit25, "ledControl0x50xxSub10Bit25");
            this.ledControl0x50xxSub10Bit25.Name = "ledControl0x50xxSub10Bit25";
            this.ledControl0x50xxSub10Bit25.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit25.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit25.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit24
            // 
            this.ledControl0x50xxSub10Bit24.BitExpression = null;
            this.ledControl0x50xxSub10Bit24.BitIndex = 24;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit24, "ledControl0x50xxSub10Bit24");
            this.ledControl0x50xxSub10Bit24.Name = "ledControl0x50xxSub10Bit24";
            this.ledControl0x50xxSub10Bit24.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit24.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit24.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit23
            // 
            this.ledControl0x50xxSub10Bit23.BitExpression = null;
            this.ledControl0x50xxSub10Bit23.BitIndex = 23;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit23, "ledControl0x50xxSub10Bit23");
            this.ledControl0x50xxSub10Bit23.Name = "ledControl0x50xxSub10Bit23";
            this.ledControl0x50xxSub10Bit23.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit23.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit23.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit22
            // 
            this.ledControl0x50xxSub10Bit22.BitExpression = null;
            this.ledControl0x50xxSub10Bit22.BitIndex = 22;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit22, "ledControl0x50xxSub10Bit22");
            this.ledControl0x50xxSub10Bit22.Name = "ledControl0x50xxSub10Bit22";
            this.ledControl0x50xxSub10Bit22.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit22.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit22.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit21
            // 
            this.ledControl0x50xxSub10Bit21.BitExpression = null;
            this.ledControl0x50xxSub10Bit21.BitIndex = 21;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit21, "ledControl0x50xxSub10Bit21");
            this.ledControl0x50xxSub10Bit21.Name = "ledControl0x50xxSub10Bit21";
            this.ledControl0x50xxSub10Bit21.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit21.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit21.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit20
            // 
            this.ledControl0x50xxSub10Bit20.BitExpression = null;
            this.ledControl0x50xxSub10Bit20.BitIndex = 20;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit20, "ledControl0x50xxSub10Bit20");
            this.ledControl0x50xxSub10Bit20.Name = "ledControl0x50xxSub10Bit20";
            this.ledControl0x50xxSub10Bit20.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit20.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit20.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit19
            // 
            this.ledControl0x50xxSub10Bit19.BitExpression = null;
            this.ledControl0x50xxSub10Bit19.BitIndex = 19;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit19, "ledControl0x50xxSub10Bit19");
            this.ledControl0x50xxSub10Bit19.Name = "ledControl0x50xxSub10Bit19";
            this.ledControl0x50xxSub10Bit19.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit19.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit19.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit18
            // 
            this.ledControl0x50xxSub10Bit18.BitExpression = null;
            this.ledControl0x50xxSub10Bit18.BitIndex = 18;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit18, "ledControl0x50xxSub10Bit18");
            this.ledControl0x50xxSub10Bit18.Name = "ledControl0x50xxSub10Bit18";
            this.ledControl0x50xxSub10Bit18.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit18.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit18.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit17
            // 
            this.ledControl0x50xxSub10Bit17.BitExpression = null;
            this.ledControl0x50xxSub10Bit17.BitIndex = 17;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit17, "ledControl0x50xxSub10Bit17");
            this.ledControl0x50xxSub10Bit17.Name = "ledControl0x50xxSub10Bit17";
            this.ledControl0x50xxSub10Bit17.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit17.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit17.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit16
            // 
            this.ledControl0x50xxSub10Bit16.BitExpression = null;
            this.ledControl0x50xxSub10Bit16.BitIndex = 16;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit16, "ledControl0x50xxSub10Bit16");
            this.ledControl0x50xxSub10Bit16.Name = "ledControl0x50xxSub10Bit16";
            this.ledControl0x50xxSub10Bit16.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit16.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit16.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit15
            // 
            this.ledControl0x50xxSub10Bit15.BitExpression = null;
            this.ledControl0x50xxSub10Bit15.BitIndex = 15;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit15, "ledControl0x50xxSub10Bit15");
            this.ledControl0x50xxSub10Bit15.Name = "ledControl0x50xxSub10Bit15";
            this.ledControl0x50xxSub10Bit15.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit15.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit15.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit14
            // 
            this.ledControl0x50xxSub10Bit14.BitExpression = null;
            this.ledControl0x50xxSub10Bit14.BitIndex = 14;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit14, "ledControl0x50xxSub10Bit14");
            this.ledControl0x50xxSub10Bit14.Name = "ledControl0x50xxSub10Bit14";
            this.ledControl0x50xxSub10Bit14.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit14.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit14.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit13
            // 
            this.ledControl0x50xxSub10Bit13.BitExpression = null;
            this.ledControl0x50xxSub10Bit13.BitIndex = 13;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit13, "ledControl0x50xxSub10Bit13");
            this.ledControl0x50xxSub10Bit13.Name = "ledControl0x50xxSub10Bit13";
            this.ledControl0x50xxSub10Bit13.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit13.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit13.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit12
            // 
            this.ledControl0x50xxSub10Bit12.BitExpression = null;
            this.ledControl0x50xxSub10Bit12.BitIndex = 12;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit12, "ledControl0x50xxSub10Bit12");
            this.ledControl0x50xxSub10Bit12.Name = "ledControl0x50xxSub10Bit12";
            this.ledControl0x50xxSub10Bit12.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit12.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit12.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit11
            // 
            this.ledControl0x50xxSub10Bit11.BitExpression = null;
            this.ledControl0x50xxSub10Bit11.BitIndex = 11;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit11, "ledControl0x50xxSub10Bit11");
            this.ledControl0x50xxSub10Bit11.Name = "ledControl0x50xxSub10Bit11";
            this.ledControl0x50xxSub10Bit11.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit11.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit11.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit10
            // 
            this.ledControl0x50xxSub10Bit10.BitExpression = null;
            this.ledControl0x50xxSub10Bit10.BitIndex = 10;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit10, "ledControl0x50xxSub10Bit10");
            this.ledControl0x50xxSub10Bit10.Name = "ledControl0x50xxSub10Bit10";
            this.ledControl0x50xxSub10Bit10.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit10.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit10.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit9
            // 
            this.ledControl0x50xxSub10Bit9.BitExpression = null;
            this.ledControl0x50xxSub10Bit9.BitIndex = 9;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit9, "ledControl0x50xxSub10Bit9");
            this.ledControl0x50xxSub10Bit9.Name = "ledControl0x50xxSub10Bit9";
            this.ledControl0x50xxSub10Bit9.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit9.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit9.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit8
            // 
            this.ledControl0x50xxSub10Bit8.BitExpression = null;
            this.ledControl0x50xxSub10Bit8.BitIndex = 8;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit8, "ledControl0x50xxSub10Bit8");
            this.ledControl0x50xxSub10Bit8.Name = "ledControl0x50xxSub10Bit8";
            this.ledControl0x50xxSub10Bit8.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit8.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit8.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit7
            // 
            this.ledControl0x50xxSub10Bit7.BitExpression = null;
            this.ledControl0x50xxSub10Bit7.BitIndex = 7;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit7, "ledControl0x50xxSub10Bit7");
            this.ledControl0x50xxSub10Bit7.Name = "ledControl0x50xxSub10Bit7";
            this.ledControl0x50xxSub10Bit7.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit7.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit7.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit6
            // 
            this.ledControl0x50xxSub10Bit6.BitExpression = null;
            this.ledControl0x50xxSub10Bit6.BitIndex = 6;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit6, "ledControl0x50xxSub10Bit6");
            this.ledControl0x50xxSub10Bit6.Name = "ledControl0x50xxSub10Bit6";
            this.ledControl0x50xxSub10Bit6.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit6.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit6.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit5
            // 
            this.ledControl0x50xxSub10Bit5.BitExpression = null;
            this.ledControl0x50xxSub10Bit5.BitIndex = 5;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit5, "ledControl0x50xxSub10Bit5");
            this.ledControl0x50xxSub10Bit5.Name = "ledControl0x50xxSub10Bit5";
            this.ledControl0x50xxSub10Bit5.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit5.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit5.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit4
            // 
            this.ledControl0x50xxSub10Bit4.BitExpression = null;
            this.ledControl0x50xxSub10Bit4.BitIndex = 4;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit4, "ledControl0x50xxSub10Bit4");
            this.ledControl0x50xxSub10Bit4.Name = "ledControl0x50xxSub10Bit4";
            this.ledControl0x50xxSub10Bit4.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit4.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit4.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit3
            // 
            this.ledControl0x50xxSub10Bit3.BitExpression = null;
            this.ledControl0x50xxSub10Bit3.BitIndex = 3;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit3, "ledControl0x50xxSub10Bit3");
            this.ledControl0x50xxSub10Bit3.Name = "ledControl0x50xxSub10Bit3";
            this.ledControl0x50xxSub10Bit3.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit3.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit3.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit2
            // 
            this.ledControl0x50xxSub10Bit2.BitExpression = null;
            this.ledControl0x50xxSub10Bit2.BitIndex = 2;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit2, "ledControl0x50xxSub10Bit2");
            this.ledControl0x50xxSub10Bit2.Name = "ledControl0x50xxSub10Bit2";
            this.ledControl0x50xxSub10Bit2.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit2.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit2.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit1
            // 
            this.ledControl0x50xxSub10Bit1.BitExpression = null;
            this.ledControl0x50xxSub10Bit1.BitIndex = 1;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit1, "ledControl0x50xxSub10Bit1");
            this.ledControl0x50xxSub10Bit1.Name = "ledControl0x50xxSub10Bit1";
            this.ledControl0x50xxSub10Bit1.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit1.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit1.TextRequired = false;
            // 
            // ledControl0x50xxSub10Bit0
            // 
            this.ledControl0x50xxSub10Bit0.BitExpression = null;
            resources.ApplyResources(this.ledControl0x50xxSub10Bit0, "ledControl0x50xxSub10Bit0");
            this.ledControl0x50xxSub10Bit0.Name = "ledControl0x50xxSub10Bit0";
            this.ledControl0x50xxSub10Bit0.ParameterId = "I5030:10";
            this.ledControl0x50xxSub10Bit0.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x50xxSub10Bit0.TextRequired = false;
            // 
            // bitCheckboxControl0x5030Sub101Bit0
            // 
            this.bitCheckboxControl0x5030Sub101Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5030Sub101Bit0, "bitCheckboxControl0x5030Sub101Bit0");
            this.bitCheckboxControl0x5030Sub101Bit0.Name = "bitCheckboxControl0x5030Sub101Bit0";
            this.bitCheckboxControl0x5030Sub101Bit0.ParameterId = "I5030:101";
            this.bitCheckboxControl0x5030Sub101Bit0.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x5030Sub101Bit0.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // parameterControl0x50xxSub110
            // 
            this.parameterControl0x50xxSub110.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.Layout.OptionBox;
            resources.ApplyResources(this.parameterControl0x50xxSub110, "parameterControl0x50xxSub110");
            this.parameterControl0x50xxSub110.Name = "parameterControl0x50xxSub110";
            this.parameterControl0x50xxSub110.ParameterId = "I5030:110";
            this.parameterControl0x50xxSub110.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x5030Sub10
            // 
            this.parameterControl0x5030Sub10.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.Layout.OptionBox;
            resources.ApplyResources(this.parameterControl0x5030Sub10, "parameterControl0x5030Sub10");
            this.parameterControl0x5030Sub10.Name = "parameterControl0x5030Sub10";
            this.parameterControl0x5030Sub10.ParameterId = "I5030:10";
            this.parameterControl0x5030Sub10.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // bitCheckboxControl0x5030Sub1Bit0
            // 
            this.bitCheckboxControl0x5030Sub1Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5030Sub1Bit0, "bitCheckboxControl0x5030Sub1Bit0");
            this.bitCheckboxControl0x5030Sub1Bit0.Name = "bitCheckboxControl0x5030Sub1Bit0";
            this.bitCheckboxControl0x5030Sub1Bit0.ParameterId = "I5030:1";
            this.bitCheckboxControl0x5030Sub1Bit0.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControl0x5030Sub1Bit0.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Left;
            // 
            // pictureBoxSwitch11
            // 
            resources.ApplyResources(this.pictureBoxSwitch11, "pictureBoxSwitch11");
            this.pictureBoxSwitch11.Name = "pictureBoxSwitch11";
            this.pictureBoxSwitch11.TabStop = false;
            // 
            // parameterValueComponent0x50xxSub1
            // 
            this.parameterValueComponent0x50xxSub1.ParameterId = "I5030:1";
            this.parameterValueComponent0x50xxSub1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x50xxSub1.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x50xxSub1_ParameterResultNotified);
            // 
            // parameterValueComponent0x50xxSub101
            // 
            this.parameterValueComponent0x50xxSub101.ParameterId = "I5030:101";
            this.parameterValueComponent0x50xxSub101.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x50xxSub101.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x50xxSub101_ParameterResultNotified);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // parameterControl0x50xxSub11
            // 
            this.parameterControl0x50xxSub11.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.Layout.Button;
            resources.ApplyResources(this.parameterControl0x50xxSub11, "parameterControl0x50xxSub11");
            this.parameterControl0x50xxSub11.Name = "parameterControl0x50xxSub11";
            this.parameterControl0x50xxSub11.ParameterId = "I5030:11";
            this.parameterControl0x50xxSub11.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBoxSwitch121
            // 
            resources.ApplyResources(this.pictureBoxSwitch121, "pictureBoxSwitch121");
            this.pictureBoxSwitch121.Name = "pictureBoxSwitch121";
            this.pictureBoxSwitch121.TabStop = false;
            // 
            // bitCheckboxControl0x50xxSub1Bit1
            // 
            this.bitCheckboxControl0x50xxSub1Bit1.BitExpression = null;
            this.bitCheckboxControl0x50xxSub1Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x50xxSub1Bit1, "bitCheckboxControl0x50xxSub1Bit1");
            this.bitCheckboxControl0x50xxSub1Bit1.Name = "bitCheckboxControl0x50xxSub1Bit1";
            this.bitCheckboxControl0x50xxSub1Bit1.ParameterId = "I5030:1";
            this.bitCheckboxControl0x50xxSub1Bit1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl500ASub11
            // 
            this.parameterControl500ASub11.AllowEdit = false;
            this.parameterControl500ASub11.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.Layout.Button;
            resources.ApplyResources(this.parameterControl500ASub11, "parameterControl500ASub11");
            this.parameterControl500ASub11.Name = "parameterControl500ASub11";
            this.parameterControl500ASub11.ParameterId = "I500A:11";
            this.parameterControl500ASub11.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl500ASub10
            // 
            this.parameterControl500ASub10.AllowEdit = false;
            this.parameterControl500ASub10.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.Layout.Button;
            resources.ApplyResources(this.parameterControl500ASub10, "parameterControl500ASub10");
            this.parameterControl500ASub10.Name = "parameterControl500ASub10";
            this.parameterControl500ASub10.ParameterId = "I500A:10";
            this.parameterControl500ASub10.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl500ASub12
            // 
            this.parameterControl500ASub12.AllowEdit = false;
            this.parameterControl500ASub12.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.Layout.Button;
            resources.ApplyResources(this.parameterControl500ASub12, "parameterControl500ASub12");
            this.parameterControl500ASub12.Name = "parameterControl500ASub12";
            this.parameterControl500ASub12.ParameterId = "I500A:12";
            this.parameterControl500ASub12.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // InterfaceControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.parameterControl500ASub12);
            this.Controls.Add(this.parameterControl500ASub10);
            this.Controls.Add(this.parameterControl500ASub11);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub1Bit1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBoxSwitch11);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub1Bit6);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub1Bit5);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub1Bit4);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub1Bit3);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub1Bit2);
            this.Controls.Add(this.pictureBoxSwitch126);
            this.Controls.Add(this.pictureBoxSwitch121);
            this.Controls.Add(this.pictureBoxSwitch125);
            this.Controls.Add(this.pictureBoxSwitch124);
            this.Controls.Add(this.pictureBoxSwitch123);
            this.Controls.Add(this.pictureBoxSwitch122);
            this.Controls.Add(this.parameterControl0x50xxSub16);
            this.Controls.Add(this.parameterControl0x50xxSub15);
            this.Controls.Add(this.parameterControl0x50xxSub14);
            this.Controls.Add(this.parameterControl0x50xxSub23);
            this.Controls.Add(this.parameterControl0x50xxSub11);
            this.Controls.Add(this.parameterControl0x50xxSub12);
            this.Controls.Add(this.pictureBoxSwitch10);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit31);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit30);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit29);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit28);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit27);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit26);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit25);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit24);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit23);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit22);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit21);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit20);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit19);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit18);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit17);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit16);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit15);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit14);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit13);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit12);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit11);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit10);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit9);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit8);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit7);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit6);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit5);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit4);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit3);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub110Bit2);
            this.Controls.Add(this.bitCheckboxControl0x5030Sub110Bit1);
            this.Controls.Add(this.bitCheckboxControl0x5030Sub110Bit0);
            this.Controls.Add(this.ledControl0x50xxSub110Bit31);
            this.Controls.Add(this.ledControl0x50xxSub110Bit30);
            this.Controls.Add(this.ledControl0x50xxSub110Bit29);
            this.Controls.Add(this.ledControl0x50xxSub110Bit28);
            this.Controls.Add(this.ledControl0x50xxSub110Bit27);
            this.Controls.Add(this.ledControl0x50xxSub110Bit26);
            this.Controls.Add(this.ledControl0x50xxSub110Bit25);
            this.Controls.Add(this.ledControl0x50xxSub110Bit24);
            this.Controls.Add(this.ledControl0x50xxSub110Bit23);
            this.Controls.Add(this.ledControl0x50xxSub110Bit22);
            this.Controls.Add(this.ledControl0x50xxSub110Bit21);
            this.Controls.Add(this.ledControl0x50xxSub110Bit20);
            this.Controls.Add(this.ledControl0x50xxSub110Bit19);
            this.Controls.Add(this.ledControl0x50xxSub110Bit18);
            this.Controls.Add(this.ledControl0x50xxSub110Bit17);
            this.Controls.Add(this.ledControl0x50xxSub110Bit16);
            this.Controls.Add(this.ledControl0x50xxSub110Bit15);
            this.Controls.Add(this.ledControl0x50xxSub110Bit14);
            this.Controls.Add(this.ledControl0x50xxSub110Bit13);
            this.Controls.Add(this.ledControl0x50xxSub110Bit12);
            this.Controls.Add(this.ledControl0x50xxSub110Bit11);
            this.Controls.Add(this.ledControl0x50xxSub110Bit10);
            this.Controls.Add(this.ledControl0x50xxSub110Bit9);
            this.Controls.Add(this.ledControl0x50xxSub110Bit8);
            this.Controls.Add(this.ledControl0x50xxSub110Bit7);
            this.Controls.Add(this.ledControl0x50xxSub110Bit6);
            this.Controls.Add(this.ledControl0x50xxSub110Bit5);
            this.Controls.Add(this.ledControl0x50xxSub110Bit4);
            this.Controls.Add(this.ledControl0x50xxSub110Bit3);
            this.Controls.Add(this.ledControl0x50xxSub110Bit2);
            this.Controls.Add(this.ledControl0x50xxSub110Bit1);
            this.Controls.Add(this.ledControl0x50xxSub110Bit0);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit31);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit30);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit29);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit28);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit27);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit26);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit25);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit24);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit23);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit22);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit21);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit20);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit19);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit18);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit17);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit16);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit15);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit14);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit13);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit12);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit11);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit10);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit9);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit8);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit7);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit6);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit5);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit4);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit3);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit2);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit1);
            this.Controls.Add(this.bitCheckboxControl0x50xxSub10Bit0);
            this.Controls.Add(this.ledControl0x50xxSub10Bit31);
            this.Controls.Add(this.ledControl0x50xxSub10Bit30);
            this.Controls.Add(this.ledControl0x50xxSub10Bit29);
            this.Controls.Add(this.ledControl0x50xxSub10Bit28);
            this.Controls.Add(this.ledControl0x50xxSub10Bit27);
            this.Controls.Add(this.ledControl0x50xxSub10Bit26);
            this.Controls.Add(this.ledControl0x50xxSub10Bit25);
            this.Controls.Add(this.ledControl0x50xxSub10Bit24);
            this.Controls.Add(this.ledControl0x50xxSub10Bit23);
            this.Controls.Add(this.ledControl0x50xxSub10Bit22);
            this.Controls.Add(this.ledControl0x50xxSub10Bit21);
            this.Controls.Add(this.ledControl0x50xxSub10Bit20);
            this.Controls.Add(this.ledControl0x50xxSub10Bit19);
            this.Controls.Add(this.ledControl0x50xxSub10Bit18);
            this.Controls.Add(this.ledControl0x50xxSub10Bit17);
            this.Controls.Add(this.ledControl0x50xxSub10Bit16);
            this.Controls.Add(this.ledControl0x50xxSub10Bit15);
            this.Controls.Add(this.ledControl0x50xxSub10Bit14);
            this.Controls.Add(this.ledControl0x50xxSub10Bit13);
            this.Controls.Add(this.ledControl0x50xxSub10Bit12);
            this.Controls.Add(this.ledControl0x50xxSub10Bit11);
            this.Controls.Add(this.ledControl0x50xxSub10Bit10);
            this.Controls.Add(this.ledControl0x50xxSub10Bit9);
            this.Controls.Add(this.ledControl0x50xxSub10Bit8);
            this.Controls.Add(this.ledControl0x50xxSub10Bit7);
            this.Controls.Add(this.ledControl0x50xxSub10Bit6);
            this.Controls.Add(this.ledControl0x50xxSub10Bit5);
            this.Controls.Add(this.ledControl0x50xxSub10Bit4);
            this.Controls.Add(this.ledControl0x50xxSub10Bit3);
            this.Controls.Add(this.ledControl0x50xxSub10Bit2);
            this.Controls.Add(this.ledControl0x50xxSub10Bit1);
            this.Controls.Add(this.ledControl0x50xxSub10Bit0);
            this.Controls.Add(this.bitCheckboxControl0x5030Sub101Bit0);
            this.Controls.Add(this.parameterControl0x50xxSub110);
            this.Controls.Add(this.parameterControl0x5030Sub10);
            this.Controls.Add(this.bitCheckboxControl0x5030Sub1Bit0);
            this.Controls.Add(this.pictureBoxInterface);
            this.Name = "InterfaceControl";
            this.Controls.SetChildIndex(this.pictureBoxInterface, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x5030Sub1Bit0, 0);
            this.Controls.SetChildIndex(this.parameterControl0x5030Sub10, 0);
            this.Controls.SetChildIndex(this.parameterControl0x50xxSub110, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x5030Sub101Bit0, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit0, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit1, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit2, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit3, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit4, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit5, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit6, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit7, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit8, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit9, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit10, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit11, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit12, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit13, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit14, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit15, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit16, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit17, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit18, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit19, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit20, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit21, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit22, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit23, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit24, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit25, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit26, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit27, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit28, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit29, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit30, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub10Bit31, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit0, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit1, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit2, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit3, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit4, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit5, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit6, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit7, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit8, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit9, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit10, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit11, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit12, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit13, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit14, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit15, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit16, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit17, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit18, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit19, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit20, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit21, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit22, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit23, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit24, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit25, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit26, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit27, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit28, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit29, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit30, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub10Bit31, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit0, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit1, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit2, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit3, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit4, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit5, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit6, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit7, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit8, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit9, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit10, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit11, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit12, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit13, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit14, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit15, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit16, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit17, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit18, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit19, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit20, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit21, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit22, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit23, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit24, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit25, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit26, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit27, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit28, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit29, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit30, 0);
            this.Controls.SetChildIndex(this.ledControl0x50xxSub110Bit31, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x5030Sub110Bit0, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x5030Sub110Bit1, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit2, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit3, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit4, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit5, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit6, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit7, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit8, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit9, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit10, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit11, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit12, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit13, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit14, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit15, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit16, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit17, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit18, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit19, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit20, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit21, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit22, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit23, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit24, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit25, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit26, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit27, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit28, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit29, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit30, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub110Bit31, 0);
            this.Controls.SetChildIndex(this.pictureBoxSwitch10, 0);
            this.Controls.SetChildIndex(this.parameterControl0x50xxSub12, 0);
            this.Controls.SetChildIndex(this.parameterControl0x50xxSub11, 0);
            this.Controls.SetChildIndex(this.parameterControl0x50xxSub23, 0);
            this.Controls.SetChildIndex(this.parameterControl0x50xxSub14, 0);
            this.Controls.SetChildIndex(this.parameterControl0x50xxSub15, 0);
            this.Controls.SetChildIndex(this.parameterControl0x50xxSub16, 0);
            this.Controls.SetChildIndex(this.pictureBoxSwitch122, 0);
            this.Controls.SetChildIndex(this.pictureBoxSwitch123, 0);
            this.Controls.SetChildIndex(this.pictureBoxSwitch124, 0);
            this.Controls.SetChildIndex(this.pictureBoxSwitch125, 0);
            this.Controls.SetChildIndex(this.pictureBoxSwitch121, 0);
            this.Controls.SetChildIndex(this.pictureBoxSwitch126, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub1Bit2, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub1Bit3, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub1Bit4, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub1Bit5, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub1Bit6, 0);
            this.Controls.SetChildIndex(this.label12, 0);
            this.Controls.SetChildIndex(this.label13, 0);
            this.Controls.SetChildIndex(this.pictureBoxSwitch11, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.bitCheckboxControl0x50xxSub1Bit1, 0);
            this.Controls.SetChildIndex(this.parameterControl500ASub11, 0);
            this.Controls.SetChildIndex(this.parameterControl500ASub10, 0);
            this.Controls.SetChildIndex(this.parameterControl500ASub12, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInterface)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch126)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch125)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch124)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch123)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch122)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch121)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
