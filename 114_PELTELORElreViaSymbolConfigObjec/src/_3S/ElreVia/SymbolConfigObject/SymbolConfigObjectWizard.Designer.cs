using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SymbolConfigObject {
  partial class SymbolConfigObjectWizard {
    private IContainer components;
    private TextBox _displayNameTextBox;
    private Label _nameLabel;
    private TextBox _objectNameTextbox;
    private CheckBox _includeCommentsCheckBox;
    private CheckBox _supportOPCUACheckBox;
    private ToolTip _toolTip1;
    private GroupBox _clientLayoutGroupBox;
    private RadioButton _exampleRadioButton;
    private CheckBox _libsInDevAppCheckBox;

    protected override void Dispose(bool disposing) {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.components = new Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof(SymbolConfigObjectWizard));
      this._displayNameTextBox = new TextBox();
      this._nameLabel = new Label();
      this._objectNameTextbox = new TextBox();
      this._includeCommentsCheckBox = new CheckBox();
      this._supportOPCUACheckBox = new CheckBox();
      this._toolTip1 = new ToolTip(this.components);
      this._clientLayoutGroupBox = new GroupBox();
      this._exampleRadioButton = new RadioButton();
      this._libsInDevAppCheckBox = new CheckBox();
      this._clientLayoutGroupBox.SuspendLayout();
      this.SuspendLayout();
      //
      // _displayNameTextBox
      //
      resources.ApplyResources(this._displayNameTextBox, "_displayNameTextBox");
      this._displayNameTextBox.Name = "_displayNameTextBox";
      this._displayNameTextBox.ReadOnly = true;
      //
      // _nameLabel
      //
      resources.ApplyResources(this._nameLabel, "_nameLabel");
      this._nameLabel.Name = "_nameLabel";
      //
      // _objectNameTextbox
      //
      resources.ApplyResources(this._objectNameTextbox, "_objectNameTextbox");
      this._objectNameTextbox.Name = "_objectNameTextbox";
      this._objectNameTextbox.ReadOnly = true;
      //
      // _includeCommentsCheckBox
      //
      resources.ApplyResources(this._includeCommentsCheckBox, "_includeCommentsCheckBox");
      this._includeCommentsCheckBox.Name = "_includeCommentsCheckBox";
      this._toolTip1.SetToolTip(this._includeCommentsCheckBox, resources.GetString("_includeCommentsCheckBox.ToolTip"));
      this._includeCommentsCheckBox.UseVisualStyleBackColor = true;
      //
      // _supportOPCUACheckBox
      //
      resources.ApplyResources(this._supportOPCUACheckBox, "_supportOPCUACheckBox");
      this._supportOPCUACheckBox.Name = "_supportOPCUACheckBox";
      this._toolTip1.SetToolTip(this._supportOPCUACheckBox, resources.GetString("_supportOPCUACheckBox.ToolTip"));
      this._supportOPCUACheckBox.UseVisualStyleBackColor = true;
      //
      // _clientLayoutGroupBox
      //
      resources.ApplyResources(this._clientLayoutGroupBox, "_clientLayoutGroupBox");
      this._clientLayoutGroupBox.Controls.Add(this._exampleRadioButton);
      this._clientLayoutGroupBox.Name = "_clientLayoutGroupBox";
      this._clientLayoutGroupBox.TabStop = false;
      this._toolTip1.SetToolTip(this._clientLayoutGroupBox, resources.GetString("_clientLayoutGroupBox.ToolTip"));
      //
      // _exampleRadioButton
      //
      resources.ApplyResources(this._exampleRadioButton, "_exampleRadioButton");
      this._exampleRadioButton.Name = "_exampleRadioButton";
      this._exampleRadioButton.TabStop = true;
      this._exampleRadioButton.UseVisualStyleBackColor = true;
      //
      // _libsInDevAppCheckBox
      //
      resources.ApplyResources(this._libsInDevAppCheckBox, "_libsInDevAppCheckBox");
      this._libsInDevAppCheckBox.Name = "_libsInDevAppCheckBox";
      this._toolTip1.SetToolTip(this._libsInDevAppCheckBox, resources.GetString("_libsInDevAppCheckBox.ToolTip"));
      this._libsInDevAppCheckBox.UseVisualStyleBackColor = true;
      //
      // SymbolConfigObjectWizard
      //
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this._libsInDevAppCheckBox);
      this.Controls.Add(this._clientLayoutGroupBox);
      this.Controls.Add(this._supportOPCUACheckBox);
      this.Controls.Add(this._includeCommentsCheckBox);
      this.Controls.Add(this._objectNameTextbox);
      this.Controls.Add(this._nameLabel);
      this.Controls.Add(this._displayNameTextBox);
      this.Name = "SymbolConfigObjectWizard";
      this._clientLayoutGroupBox.ResumeLayout(false);
      this._clientLayoutGroupBox.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
