/*
 * Modal dialog asking whether to take the survey: OK closes with DialogResult.OK, the cancel
 * button with Cancel, and DoNotAskAgain exposes the checkbox for the caller to store. Texts and
 * layout come from the form's resources.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.Survey
{
    public class WebSurveyRequestDialog : Form
    {
        public WebSurveyRequestDialog()
        {
            InitializeComponent();
        }

        public bool DoNotAskAgain => DoNotAskAgainCheckBox.Checked;

        private void WebSurveyRequestDialog_Load(object sender, EventArgs e)
        {
            // Focusing cancel makes a stray Enter or Space activate it rather than the accept
            // button.
            newSurvCancelButton.Select();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox DoNotAskAgainCheckBox;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.Button newSurvCancelButton;
        private System.Windows.Forms.Label IntroductionTextLabel;
        private System.Windows.Forms.Label HintTextLabel;

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(WebSurveyRequestDialog));
            this.DoNotAskAgainCheckBox = new System.Windows.Forms.CheckBox();
            this.OkButton = new System.Windows.Forms.Button();
            this.newSurvCancelButton = new System.Windows.Forms.Button();
            this.IntroductionTextLabel = new System.Windows.Forms.Label();
            this.HintTextLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // DoNotAskAgainCheckBox
            // 
            resources.ApplyResources(this.DoNotAskAgainCheckBox, "DoNotAskAgainCheckBox");
            this.DoNotAskAgainCheckBox.Name = "DoNotAskAgainCheckBox";
            this.DoNotAskAgainCheckBox.UseVisualStyleBackColor = true;
            // 
            // OkButton
            // 
            resources.ApplyResources(this.OkButton, "OkButton");
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.Name = "OkButton";
            this.OkButton.UseVisualStyleBackColor = true;
            // 
            // newSurvCancelButton
            // 
            resources.ApplyResources(this.newSurvCancelButton, "newSurvCancelButton");
            this.newSurvCancelButton.AutoEllipsis = true;
            this.newSurvCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.newSurvCancelButton.Name = "newSurvCancelButton";
            this.newSurvCancelButton.UseVisualStyleBackColor = true;
            // 
            // IntroductionTextLabel
            // 
            resources.ApplyResources(this.IntroductionTextLabel, "IntroductionTextLabel");
            this.IntroductionTextLabel.Name = "IntroductionTextLabel";
            // 
            // HintTextLabel
            // 
            resources.ApplyResources(this.HintTextLabel, "HintTextLabel");
            this.HintTextLabel.Name = "HintTextLabel";
            // 
            // WebSurveyRequestDialog
            // 
            this.AcceptButton = this.OkButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.HintTextLabel);
            this.Controls.Add(this.IntroductionTextLabel);
            this.Controls.Add(this.newSurvCancelButton);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.DoNotAskAgainCheckBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "WebSurveyRequestDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.WebSurveyRequestDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
