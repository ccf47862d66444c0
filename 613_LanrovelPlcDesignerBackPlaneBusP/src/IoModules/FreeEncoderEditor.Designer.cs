using Lanrovel.PlcDesigner.Common.Gui;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{
    partial class FreeEncoderEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FreeEncoderEditor));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.gbModuloSettings = new System.Windows.Forms.GroupBox();
            this.tbModuloValue = new TextBoxElreViaStyle();
            this.label4 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rbModulo = new System.Windows.Forms.RadioButton();
            this.rbFinite = new System.Windows.Forms.RadioButton();
            this.cbFilterVelocityCycles = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tbUnitsInApplication = new TextBoxElreViaStyle();
            this.tbEncoderTurnsInc = new TextBoxElreViaStyle();
            this.label3 = new System.Windows.Forms.Label();
            this.tbEncoderTurnsAppl = new TextBoxElreViaStyle();
            this.label2 = new System.Windows.Forms.Label();
            this.tbIncremets = new TextBoxElreViaStyle();
            this.cbInvertDirection = new System.Windows.Forms.CheckBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.gbModuloSettings.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.gbModuloSettings);
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Font = null;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // gbModuloSettings
            // 
            this.gbModuloSettings.AccessibleDescription = null;
            this.gbModuloSettings.AccessibleName = null;
            resources.ApplyResources(this.gbModuloSettings, "gbModuloSettings");
            this.gbModuloSettings.BackgroundImage = null;
            this.gbModuloSettings.Controls.Add(this.tbModuloValue);
            this.gbModuloSettings.Controls.Add(this.label4);
            this.gbModuloSettings.Font = null;
            this.gbModuloSettings.Name = "gbModuloSettings";
            this.gbModuloSettings.TabStop = false;
            // 
            // tbModuloValue
            // 
            this.tbModuloValue.AccessibleDescription = null;
            this.tbModuloValue.AccessibleName = null;
            this.tbModuloValue.AfterCommaMax = 0;
            resources.ApplyResources(this.tbModuloValue, "tbModuloValue");
            this.tbModuloValue.BackgroundImage = null;
            this.tbModuloValue.Font = null;
            this.tbModuloValue.Name = "tbModuloValue";
            this.tbModuloValue.OnEndEdit += new System.EventHandler(this.OnEndEditModuloValue);
            // 
            // label4
            // 
            this.label4.AccessibleDescription = null;
            this.label4.AccessibleName = null;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Font = null;
            this.label4.Name = "label4";
            // 
            // panel1
            // 
            this.panel1.AccessibleDescription = null;
            this.panel1.AccessibleName = null;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackgroundImage = null;
            this.panel1.Controls.Add(this.rbModulo);
            this.panel1.Controls.Add(this.rbFinite);
            this.panel1.Font = null;
            this.panel1.Name = "panel1";
            // 
            // rbModulo
            // 
            this.rbModulo.AccessibleDescription = null;
            this.rbModulo.AccessibleName = null;
            resources.ApplyResources(this.rbModulo, "rbModulo");
            this.rbModulo.BackgroundImage = null;
            this.rbModulo.Font = null;
            this.rbModulo.Name = "rbModulo";
            this.rbModulo.TabStop = true;
            this.rbModulo.UseVisualStyleBackColor = true;
            this.rbModulo.CheckedChanged += new System.EventHandler(this.OnClickModuloOrFinite);
            // 
            // rbFinite
            // 
            this.rbFinite.AccessibleDescription = null;
            this.rbFinite.AccessibleName = null;
            resources.ApplyResources(this.rbFinite, "rbFinite");
            this.rbFinite.BackgroundImage = null;
            this.rbFinite.Font = null;
            this.rbFinite.Name = "rbFinite";
            this.rbFinite.TabStop = true;
            this.rbFinite.UseVisualStyleBackColor = true;
            this.rbFinite.CheckedChanged += new System.EventHandler(this.OnClickModuloOrFinite);
            // 
            // cbFilterVelocityCycles
            // 
            this.cbFilterVelocityCycles.AccessibleDescription = null;
            this.cbFilterVelocityCycles.AccessibleName = null;
            resources.ApplyResources(this.cbFilterVelocityCycles, "cbFilterVelocityCycles");
            this.cbFilterVelocityCycles.BackgroundImage = null;
            this.cbFilterVelocityCycles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFilterVelocityCycles.Font = null;
            this.cbFilterVelocityCycles.FormattingEnabled = true;
            this.cbFilterVelocityCycles.Name = "cbFilterVelocityCycles";
            this.cbFilterVelocityCycles.SelectedIndexChanged += new System.EventHandler(this.cbBitWidth_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
            // 
            // groupBox2
            // 
            this.groupBox2.AccessibleDescription = null;
            this.groupBox2.AccessibleName = null;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.BackgroundImage = null;
            this.groupBox2.Controls.Add(this.tbUnitsInApplication);
            this.groupBox2.Controls.Add(this.tbEncoderTurnsInc);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.tbEncoderTurnsAppl);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.tbIncremets);
            this.groupBox2.Controls.Add(this.cbInvertDirection);
            this.groupBox2.Font = null;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // tbUnitsInApplication
            // 
            this.tbUnitsInApplication.AccessibleDescription = null;
            this.tbUnitsInApplication.AccessibleName = null;
            this.tbUnitsInApplication.AfterCommaMax = 0;
            resources.ApplyResources(this.tbUnitsInApplication, "tbUnitsInApplication");
            this.tbUnitsInApplication.BackgroundImage = null;
            this.tbUnitsInApplication.Font = null;
            this.tbUnitsInApplication.Name = "tbUnitsInApplication";
            this.tbUnitsInApplication.OnValidateInput += new TextBoxElreViaStyle.EventHandlerValidateInput(this.OnValidateInput_ScalingTextBox);
            this.tbUnitsInApplication.OnEndEdit += new System.EventHandler(this.OnEndEdit_ScalingTextBox);
            // 
            // tbEncoderTurnsInc
            // 
            this.tbEncoderTurnsInc.AccessibleDescription = null;
            this.tbEncoderTurnsInc.AccessibleName = null;
            this.tbEncoderTurnsInc.AfterCommaMax = 0;
            resources.ApplyResources(this.tbEncoderTurnsInc, "tbEncoderTurnsInc");
            this.tbEncoderTurnsInc.BackgroundImage = null;
            this.tbEncoderTurnsInc.Font = null;
            this.tbEncoderTurnsInc.Name = "tbEncoderTurnsInc";
            this.tbEncoderTurnsInc.OnValidateInput += new TextBoxElreViaStyle.EventHandlerValidateInput(this.OnValidateInput_ScalingTextBox);
            this.tbEncoderTurnsInc.OnEndEdit += new System.EventHandler(this.OnEndEdit_ScalingTextBox);
            // 
            // label3
            // 
            this.label3.AccessibleDescription = null;
            this.label3.AccessibleName = null;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Font = null;
            this.label3.Name = "label3";
            // 
            // tbEncoderTurnsAppl
            // 
            this.tbEncoderTurnsAppl.AccessibleDescription = null;
            this.tbEncoderTurnsAppl.AccessibleName = null;
            this.tbEncoderTurnsAppl.AfterCommaMax = 0;
            resources.ApplyResources(this.tbEncoderTurnsAppl, "tbEncoderTurnsAppl");
            this.tbEncoderTurnsAppl.BackgroundImage = null;
            this.tbEncoderTurnsAppl.Font = null;
            this.tbEncoderTurnsAppl.Name = "tbEncoderTurnsAppl";
            this.tbEncoderTurnsAppl.OnValidateInput += new TextBoxElreViaStyle.EventHandlerValidateInput(this.OnValidateInput_ScalingTextBox);
            this.tbEncoderTurnsAppl.OnEndEdit += new System.EventHandler(this.OnEndEdit_ScalingTextBox);
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Font = null;
            this.label2.Name = "label2";
            // 
            // tbIncremets
            // 
            this.tbIncremets.AccessibleDescription = null;
            this.tbIncremets.AccessibleName = null;
            this.tbIncremets.AfterCommaMax = 0;
            resources.ApplyResources(this.tbIncremets, "tbIncremets");
            this.tbIncremets.BackgroundImage = null;
            this.tbIncremets.Font = null;
            this.tbIncremets.Name = "tbIncremets";
            this.tbIncremets.OnValidateInput += new TextBoxElreViaStyle.EventHandlerValidateInput(this.OnValidateInput_ScalingTextBox);
            this.tbIncremets.OnEndEdit += new System.EventHandler(this.OnEndEdit_ScalingTextBox);
            // 
            // cbInvertDirection
            // 
            this.cbInvertDirection.AccessibleDescription = null;
            this.cbInvertDirection.AccessibleName = null;
            resources.ApplyResources(this.cbInvertDirection, "cbInvertDirection");
            this.cbInvertDirection.BackgroundImage = null;
            this.cbInvertDirection.Font = null;
            this.cbInvertDirection.Name = "cbInvertDirection";
            this.cbInvertDirection.UseVisualStyleBackColor = true;
            this.cbInvertDirection.CheckedChanged += new System.EventHandler(this.cbInvertDirection_CheckedChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.AccessibleDescription = null;
            this.groupBox4.AccessibleName = null;
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.BackgroundImage = null;
            this.groupBox4.Controls.Add(this.label5);
            this.groupBox4.Controls.Add(this.label1);
            this.groupBox4.Controls.Add(this.cbFilterVelocityCycles);
            this.groupBox4.Font = null;
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // label5
            // 
            this.label5.AccessibleDescription = null;
            this.label5.AccessibleName = null;
            resources.ApplyResources(this.label5, "label5");
            this.label5.Font = null;
            this.label5.Name = "label5";
            // 
            // FreeEncoderEditor
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Font = null;
            this.Name = "FreeEncoderEditor";
            this.groupBox1.ResumeLayout(false);
            this.gbModuloSettings.ResumeLayout(false);
            this.gbModuloSettings.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton rbFinite;
        private System.Windows.Forms.RadioButton rbModulo;
        private System.Windows.Forms.ComboBox cbFilterVelocityCycles;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label3;
        private TextBoxElreViaStyle tbEncoderTurnsAppl;
        private System.Windows.Forms.Label label2;
        private TextBoxElreViaStyle tbIncremets;
        private System.Windows.Forms.CheckBox cbInvertDirection;
        private TextBoxElreViaStyle tbUnitsInApplication;
        private TextBoxElreViaStyle tbEncoderTurnsInc;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label4;
        private TextBoxElreViaStyle tbModuloValue;
        private System.Windows.Forms.GroupBox gbModuloSettings;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label5;
    }
}
