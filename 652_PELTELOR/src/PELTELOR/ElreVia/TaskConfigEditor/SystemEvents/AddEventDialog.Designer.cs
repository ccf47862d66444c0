namespace PELTELOR.ElreVia.TaskConfigEditor.SystemEvents {
    partial class AddEventDialog {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddEventDialog));
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._cbEvents = new System.Windows.Forms.ComboBox();
            this._labelEvent = new System.Windows.Forms.Label();
            this._lbDescriptionText = new System.Windows.Forms.Label();
            this._lbDescription = new System.Windows.Forms.Label();
            this._lbFunctionToCallText = new System.Windows.Forms.Label();
            this._tbFunctionName = new System.Windows.Forms.TextBox();
            this._lbLanguage = new System.Windows.Forms.Label();
            this._cbLanguage = new System.Windows.Forms.ComboBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this._radioButtonApplication = new System.Windows.Forms.RadioButton();
            this._radioButtonPOUs = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            // 
            // _okButton
            // 
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            // 
            // _cbEvents
            // 
            this._cbEvents.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbEvents.FormattingEnabled = true;
            resources.ApplyResources(this._cbEvents, "_cbEvents");
            this._cbEvents.Name = "_cbEvents";
            this._cbEvents.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxEventsSelectedIndexChanged);
            // 
            // _labelEvent
            // 
            resources.ApplyResources(this._labelEvent, "_labelEvent");
            this._labelEvent.Name = "_labelEvent";
            // 
            // _lbDescriptionText
            // 
            resources.ApplyResources(this._lbDescriptionText, "_lbDescriptionText");
            this._lbDescriptionText.Name = "_lbDescriptionText";
            // 
            // _lbDescription
            // 
            resources.ApplyResources(this._lbDescription, "_lbDescription");
            this._lbDescription.Name = "_lbDescription";
            // 
            // _lbFunctionToCallText
            // 
            resources.ApplyResources(this._lbFunctionToCallText, "_lbFunctionToCallText");
            this._lbFunctionToCallText.Name = "_lbFunctionToCallText";
            // 
            // _tbFunctionName
            // 
            resources.ApplyResources(this._tbFunctionName, "_tbFunctionName");
            this._tbFunctionName.Name = "_tbFunctionName";
            this._tbFunctionName.TextChanged += new System.EventHandler(this.OnTextBoxFunctionNameTextChanged);
            // 
            // _lbLanguage
            // 
            resources.ApplyResources(this._lbLanguage, "_lbLanguage");
            this._lbLanguage.Name = "_lbLanguage";
            // 
            // _cbLanguage
            // 
            this._cbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbLanguage.FormattingEnabled = true;
            resources.ApplyResources(this._cbLanguage, "_cbLanguage");
            this._cbLanguage.Name = "_cbLanguage";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _radioButtonApplication
            // 
            resources.ApplyResources(this._radioButtonApplication, "_radioButtonApplication");
            this._radioButtonApplication.Name = "_radioButtonApplication";
            this._radioButtonApplication.TabStop = true;
            this._radioButtonApplication.UseVisualStyleBackColor = true;
            // 
            // _radioButtonPOUs
            // 
            resources.ApplyResources(this._radioButtonPOUs, "_radioButtonPOUs");
            this._radioButtonPOUs.Name = "_radioButtonPOUs";
            this._radioButtonPOUs.TabStop = true;
            this._radioButtonPOUs.UseVisualStyleBackColor = true;
            // 
            // AddEventDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._radioButtonPOUs);
            this.Controls.Add(this._radioButtonApplication);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._lbLanguage);
            this.Controls.Add(this._cbLanguage);
            this.Controls.Add(this._tbFunctionName);
            this.Controls.Add(this._lbFunctionToCallText);
            this.Controls.Add(this._lbDescription);
            this.Controls.Add(this._lbDescriptionText);
            this.Controls.Add(this._labelEvent);
            this.Controls.Add(this._cbEvents);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddEventDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.ComboBox _cbEvents;
        private System.Windows.Forms.Label _labelEvent;
        private System.Windows.Forms.Label _lbDescriptionText;
        private System.Windows.Forms.Label _lbDescription;
        private System.Windows.Forms.Label _lbFunctionToCallText;
        private System.Windows.Forms.TextBox _tbFunctionName;
        private System.Windows.Forms.Label _lbLanguage;
        private System.Windows.Forms.ComboBox _cbLanguage;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton _radioButtonPOUs;
        private System.Windows.Forms.RadioButton _radioButtonApplication;
    }
}
