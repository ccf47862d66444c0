namespace Lanrovel.Motion.Gui.OtherControls
{
    public partial class SettingsControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsControl));
            this.groupBox_Settings = new System.Windows.Forms.GroupBox();
            this.label_TraverseType = new System.Windows.Forms.Label();
            this.comboBox_TraverseType = new System.Windows.Forms.ComboBox();
            this.textBox_UnitValue = new System.Windows.Forms.TextBox();
            this.textBox_MoveValue = new System.Windows.Forms.TextBox();
            this.label_Name = new System.Windows.Forms.Label();
            this.label_YMax = new System.Windows.Forms.Label();
            this.label_YMin = new System.Windows.Forms.Label();
            this.textBox_YMaxUnit = new System.Windows.Forms.TextBox();
            this.textBox_YMax = new System.Windows.Forms.TextBox();
            this.textBox_YMin = new System.Windows.Forms.TextBox();
            this.textBox_ReferenceVelocityX = new System.Windows.Forms.TextBox();
            this.label_ReferenceVelocityX = new System.Windows.Forms.Label();
            this.textBox_XMinUnit = new System.Windows.Forms.TextBox();
            this.label_XMax = new System.Windows.Forms.Label();
            this.textBox_XMax = new System.Windows.Forms.TextBox();
            this.textBox_XMin = new System.Windows.Forms.TextBox();
            this.label_XMin = new System.Windows.Forms.Label();
            this.label_Move = new System.Windows.Forms.Label();
            this.errorProvider_ValidationData = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox_Settings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider_ValidationData)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox_Settings
            // 
            resources.ApplyResources(this.groupBox_Settings, "groupBox_Settings");
            this.groupBox_Settings.Controls.Add(this.label_TraverseType);
            this.groupBox_Settings.Controls.Add(this.comboBox_TraverseType);
            this.groupBox_Settings.Controls.Add(this.textBox_UnitValue);
            this.groupBox_Settings.Controls.Add(this.textBox_MoveValue);
            this.groupBox_Settings.Controls.Add(this.label_Name);
            this.groupBox_Settings.Controls.Add(this.label_YMax);
            this.groupBox_Settings.Controls.Add(this.label_YMin);
            this.groupBox_Settings.Controls.Add(this.textBox_YMaxUnit);
            this.groupBox_Settings.Controls.Add(this.textBox_YMax);
            this.groupBox_Settings.Controls.Add(this.textBox_YMin);
            this.groupBox_Settings.Controls.Add(this.textBox_ReferenceVelocityX);
            this.groupBox_Settings.Controls.Add(this.label_ReferenceVelocityX);
            this.groupBox_Settings.Controls.Add(this.textBox_XMinUnit);
            this.groupBox_Settings.Controls.Add(this.label_XMax);
            this.groupBox_Settings.Controls.Add(this.textBox_XMax);
            this.groupBox_Settings.Controls.Add(this.textBox_XMin);
            this.groupBox_Settings.Controls.Add(this.label_XMin);
            this.groupBox_Settings.Controls.Add(this.label_Move);
            this.errorProvider_ValidationData.SetError(this.groupBox_Settings, resources.GetString("groupBox_Settings.Error"));
            this.errorProvider_ValidationData.SetIconAlignment(this.groupBox_Settings, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("groupBox_Settings.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this.groupBox_Settings, ((int)(resources.GetObject("groupBox_Settings.IconPadding"))));
            this.groupBox_Settings.Name = "groupBox_Settings";
            this.groupBox_Settings.TabStop = false;
            // 
            // label_TraverseType
            // 
            resources.ApplyResources(this.label_TraverseType, "label_TraverseType");
            this.errorProvider_ValidationData.SetError(this.label_TraverseType, resources.GetString("label_TraverseType.Error"));
            this.errorProvider_ValidationData.SetIconAlignment(this.label_TraverseType, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label_TraverseType.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this.label_TraverseType, ((int)(resources.GetObject("label_TraverseType.IconPadding"))));
            this.label_TraverseType.Name = "label_TraverseType";
            // 
            // comboBox_TraverseType
            // 
            resources.ApplyResources(this.comboBox_TraverseType, "comboBox_TraverseType");
            this.comboBox_TraverseType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.errorProvider_ValidationData.SetError(this.comboBox_TraverseType, resources.GetString("comboBox_TraverseType.Error"));
            this.comboBox_TraverseType.FormattingEnabled = true;
            this.errorProvider_ValidationData.SetIconAlignment(this.comboBox_TraverseType, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("comboBox_TraverseType.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this.comboBox_TraverseType, ((int)(resources.GetObject("comboBox_TraverseType.IconPadding"))));
            this.comboBox_TraverseType.Name = "comboBox_TraverseType";
            this.comboBox_TraverseType.SelectedIndexChanged += new System.EventHandler(this.comboBox_TraverseType_SelectedIndexChanged);
            // 
            // textBox_UnitValue
            // 
            resources.ApplyResources(this.textBox_UnitValue, "textBox_UnitValue");
            this.errorProvider_ValidationData.SetError(this.textBox_UnitValue, resources.GetString("textBox_UnitValue.Error"));
            this.errorProvider_ValidationData.SetIconAlignment(this.textBox_UnitValue, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBox_UnitValue.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this.textBox_UnitValue, ((int)(resources.GetObject("textBox_UnitValue.IconPadding"))));
            this.textBox_UnitValue.Name = "textBox_UnitValue";
            this.textBox_UnitValue.ReadOnly = true;
            this.textBox_UnitValue.TabStop = false;
            // 
            // textBox_MoveValue
            // 
            resources.ApplyResources(this.textBox_MoveValue, "textBox_MoveValue");
            this.errorProvider_ValidationData.SetError(this.textBox_MoveValue, resources.GetString("textBox_MoveValue.Error"));
            this.errorProvider_ValidationData.SetIconAlignment(this.textBox_MoveValue, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBox_MoveValue.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this.textBox_MoveValue, ((int)(resources.GetObject("textBox_MoveValue.IconPadding"))));
            this.textBox_MoveValue.Name = "textBox_MoveValue";
            this.textBox_MoveValue.ReadOnly = true;
            this.textBox_MoveValue.TabStop = false;
            // 
            // label_Name
            // 
            resources.ApplyResources(this.label_Name, "label_Name");
            this.errorProvider_ValidationData.SetError(this.label_Name, resources.GetString("label_Name.Error"));
            this.errorProvider_ValidationData.SetIconAlignment(this.label_Name, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label_Name.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this.label_Name, ((int)(resources.GetObject("label_Name.IconPadding"))));
            this.label_Name.Name = "label_Name";
            // 
            // label_YMax
            // 
            resources.ApplyResources(this.label_YMax, "label_YMax");
            this.errorProvider_ValidationData.SetError(this.label_YMax, resources.GetString("label_YMax.Error"));
            this.errorProvider_ValidationData.SetIconAlignment(this.label_YMax, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label_YMax.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this.label_YMax, ((int)(resources.GetObject("label_YMax.IconPadding"))));
            this.label_YMax.Name = "label_YMax";
            // 
            // label_YMin
            // 
            resources.ApplyResources(this.label_YMin, "label_YMin");
            this.errorProvider_ValidationData.SetError(this.label_YMin, resources.GetString("label_YMin.Error"));
            this.errorProvider_ValidationData.SetIconAlignment(this.label_YMin, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label_YMin.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this.label_YMin, ((int)(resources.GetObject("label_YMin.IconPadding"))));
            this.label_YMin.Name = "label_YMin";
            // 
            // textBox_YMaxUnit
            // 
            resources.ApplyResources(this.textBox_YMaxUnit, "textBox_YMaxUnit");
            this.errorProvider_ValidationData.SetError(this.textBox_YMaxUnit, resources.GetString("textBox_YMaxUnit.Error"));
            this.errorProvider_ValidationData.SetIconAlignment(this.textBox_YMaxUnit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBox_YMaxUnit.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this.textBox_YMaxUnit, ((int)(resources.GetObject("textBox_YMaxUnit.IconPadding"))));
            this.textBox_YMaxUnit.Name = "textBox_YMaxUnit";
            this.textBox_YMaxUnit.ReadOnly = true;
            this.textBox_YMaxUnit.TabStop = false;
            // 
            // textBox_YMax
            // 
            resources.ApplyResources(this.textBox_YMax, "textBox_YMax");
            this.errorProvider_ValidationData.SetError(this.textBox_YMax, resources.GetString("textBox_YMax.Error"));
            this.errorProvider_ValidationData.SetIconAlignment(this.textBox_YMax, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBox_YMax.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this.textBox_YMax, ((int)(resources.GetObject("textBox_YMax.IconPadding"))));
            this.textBox_YMax.Name = "textBox_YMax";
            // 
            // textBox_YMin
            // 
            resources.ApplyResources(this.textBox_YMin, "textBox_YMin");
            this.errorProvider_ValidationData.SetError(this.textBox_YMin, resources.GetString("textBox_YMin.Error"));
            this.errorProvider_ValidationData.SetIconAlignment(this.textBox_YMin, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBox_YMin.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this.textBox_YMin, ((int)(resources.GetObject("textBox_YMin.IconPadding"))));
            this.textBox_YMin.Name = "textBox_YMin";
            // 
            // textBox_ReferenceVelocityX
            // 
            resources.ApplyResources(this.textBox_ReferenceVelocityX, "textBox_ReferenceVelocityX");
            this.errorProvider_ValidationData.SetError(this.textBox_ReferenceVelocityX, resources.GetString("textBox_ReferenceVelocityX.Error"));
            this.errorProvider_ValidationData.SetIconAlignment(this.textBox_ReferenceVelocityX, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBox_ReferenceVelocityX.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this.textBox_ReferenceVelocityX, ((int)(resources.GetObject("textBox_ReferenceVelocityX.IconPadding"))));
            this.textBox_ReferenceVelocityX.Name = "textBox_ReferenceVelocityX";
            // 
            // label_ReferenceVelocityX
            // 
            resources.ApplyResources(this.label_ReferenceVelocityX, "label_ReferenceVelocityX");
            this.errorProvider_ValidationData.SetError(this.label_ReferenceVelocityX, resources.GetString("label_ReferenceVelocityX.Error"));
            this.errorProvider_ValidationData.SetIconAlignment(this.label_ReferenceVelocityX, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label_ReferenceVelocityX.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this.label_ReferenceVelocityX, ((int)(resources.GetObject("label_ReferenceVelocityX.IconPadding"))));
            this.label_ReferenceVelocityX.Name = "label_ReferenceVelocityX";
            // 
            // textBox_XMinUnit
            // 
            resources.ApplyResources(this.textBox_XMinUnit, "textBox_XMinUnit");
            this.errorProvider_ValidationData.SetError(this.textBox_XMinUnit, resources.GetString("textBox_XMinUnit.Error"));
            this.errorProvider_ValidationData.SetIconAlignment(this.textBox_XMinUnit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBox_XMinUnit.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this.textBox_XMinUnit, ((int)(resources.GetObject("textBox_XMinUnit.IconPadding"))));
            this.textBox_XMinUnit.Name = "textBox_XMinUnit";
            this.textBox_XMinUnit.ReadOnly = true;
            this.textBox_XMinUnit.TabStop = false;
            // 
            // label_XMax
            // 
            resources.ApplyResources(this.label_XMax, "label_XMax");
            this.errorProvider_ValidationData.SetError(this.label_XMax, resources.GetString("label_XMax.Error"));
            this.errorProvider_ValidationData.SetIconAlignment(this.label_XMax, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label_XMax.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this.label_XMax, ((int)(resources.GetObject("label_XMax.IconPadding"))));
            this.label_XMax.Name = "label_XMax";
            // 
            // textBox_XMax
            // 
            resources.ApplyResources(this.textBox_XMax, "textBox_XMax");
            this.errorProvider_ValidationData.SetError(this.textBox_XMax, resources.GetString("textBox_XMax.Error"));
            this.errorProvider_ValidationData.SetIconAlignment(this.textBox_XMax, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBox_XMax.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this.textBox_XMax, ((int)(resources.GetObject("textBox_XMax.IconPadding"))));
            this.textBox_XMax.Name = "textBox_XMax";
            // 
            // textBox_XMin
            // 
            resources.ApplyResources(this.textBox_XMin, "textBox_XMin");
            this.errorProvider_ValidationData.SetError(this.textBox_XMin, resources.GetString("textBox_XMin.Error"));
            this.errorProvider_ValidationData.SetIconAlignment(this.textBox_XMin, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBox_XMin.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this.textBox_XMin, ((int)(resources.GetObject("textBox_XMin.IconPadding"))));
            this.textBox_XMin.Name = "textBox_XMin";
            // 
            // label_XMin
            // 
            resources.ApplyResources(this.label_XMin, "label_XMin");
            this.errorProvider_ValidationData.SetError(this.label_XMin, resources.GetString("label_XMin.Error"));
            this.errorProvider_ValidationData.SetIconAlignment(this.label_XMin, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label_XMin.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this.label_XMin, ((int)(resources.GetObject("label_XMin.IconPadding"))));
            this.label_XMin.Name = "label_XMin";
            // 
            // label_Move
            // 
            resources.ApplyResources(this.label_Move, "label_Move");
            this.errorProvider_ValidationData.SetError(this.label_Move, resources.GetString("label_Move.Error"));
            this.errorProvider_ValidationData.SetIconAlignment(this.label_Move, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label_Move.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this.label_Move, ((int)(resources.GetObject("label_Move.IconPadding"))));
            this.label_Move.Name = "label_Move";
            // 
            // errorProvider_ValidationData
            // 
            this.errorProvider_ValidationData.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider_ValidationData.ContainerControl = this;
            resources.ApplyResources(this.errorProvider_ValidationData, "errorProvider_ValidationData");
            // 
            // SettingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox_Settings);
            this.errorProvider_ValidationData.SetError(this, resources.GetString("$this.Error"));
            this.errorProvider_ValidationData.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
            this.errorProvider_ValidationData.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
            this.Name = "SettingsControl";
            this.Load += new System.EventHandler(this.SettingsControl_Load);
            this.groupBox_Settings.ResumeLayout(false);
            this.groupBox_Settings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider_ValidationData)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox_Settings;
        private System.Windows.Forms.Label label_XMin;
        private System.Windows.Forms.Label label_Move;
        private System.Windows.Forms.TextBox textBox_XMax;
        private System.Windows.Forms.TextBox textBox_XMin;
        private System.Windows.Forms.ErrorProvider errorProvider_ValidationData;
        private System.Windows.Forms.Label label_XMax;
        private System.Windows.Forms.TextBox textBox_ReferenceVelocityX;
        private System.Windows.Forms.Label label_ReferenceVelocityX;
        private System.Windows.Forms.TextBox textBox_XMinUnit;
        private System.Windows.Forms.Label label_YMax;
        private System.Windows.Forms.Label label_YMin;
        private System.Windows.Forms.TextBox textBox_YMaxUnit;
        private System.Windows.Forms.TextBox textBox_YMax;
        private System.Windows.Forms.TextBox textBox_YMin;
        private System.Windows.Forms.TextBox textBox_UnitValue;
        private System.Windows.Forms.TextBox textBox_MoveValue;
        private System.Windows.Forms.Label label_Name;
        private System.Windows.Forms.Label label_TraverseType;
        private System.Windows.Forms.ComboBox comboBox_TraverseType;
    }
}
