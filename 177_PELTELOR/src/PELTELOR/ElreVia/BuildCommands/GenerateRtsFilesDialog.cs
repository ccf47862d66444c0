/*
 * Modal form that collects settings for generating runtime system files: output directory, project
 * name, whether to produce an M4 interface file and/or a C stub file, and two export options. The
 * caller calls Initialize before showing the form. OnLoad copies those values into the controls,
 * and every edit to the four gating inputs re-evaluates whether OK is enabled. Only an OK click
 * copies the controls back into the properties. After Cancel the properties still hold the values
 * given to Initialize.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.BuildCommands
{
  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_generate_runtime_system_files.htm")]
  [AssociatedOnlineHelpTopic("core.BuildCommands.Build.chm::/generate_runtime_system_files.htm")]
  public class GenerateRtsFilesDialog : Form
  {
    internal static readonly Guid STATE_GUID = new Guid("{26DF9B5A-27FF-4F21-BE7C-24E1D9AB9681}");

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TextBox _outputDirectoryTextBox;
    private System.Windows.Forms.Button _outputDirectoryButton;
    private System.Windows.Forms.CheckBox _cStubFileCheckBox;
    private System.Windows.Forms.CheckBox _m4InterfaceFileCheckBox;
    private System.Windows.Forms.Button _cancelButton;
    private System.Windows.Forms.Button _okButton;
    private System.Windows.Forms.FolderBrowserDialog _folderBrowserDialog;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.CheckBox _exportRefLibTypesCheckBox;
    private System.Windows.Forms.TextBox _projectNameTextBox;
    private System.Windows.Forms.CheckBox _useOriginalTypeNamesCheckBox;

    public GenerateRtsFilesDialog()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Must run before the form loads, because OnLoad reads these properties; without it the text
    /// boxes start empty and every check box unchecked.
    /// </summary>
    public void Initialize(string stInitalDirectory, string stProjectName, bool bGenerateM4, bool bGenerateC, bool bExportLibTypes, bool bUseOriginalTypeNames)
    {
      Directory = stInitalDirectory;
      ProjectName = stProjectName;
      GenerateM4 = bGenerateM4;
      GenerateC = bGenerateC;
      ExportLibTypes = bExportLibTypes;
      UseOriginalTypeNames = bUseOriginalTypeNames;
    }

    public string Directory { get; private set; }

    public string ProjectName { get; private set; }

    public bool GenerateM4 { get; private set; }

    public bool GenerateC { get; private set; }

    public bool ExportLibTypes { get; private set; }

    internal bool UseOriginalTypeNames { get; private set; }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      _outputDirectoryTextBox.Text = Directory;
      _projectNameTextBox.Text = ProjectName;
      _m4InterfaceFileCheckBox.Checked = GenerateM4;
      _cStubFileCheckBox.Checked = GenerateC;
      _exportRefLibTypesCheckBox.Checked = ExportLibTypes;
      _useOriginalTypeNamesCheckBox.Checked = UseOriginalTypeNames;
      // Needed even though setting Text fires TextChanged, because no change event fires when the
      // values equal the controls' defaults, such as an empty directory or both boxes unchecked.
      UpdateControlStates();
    }

    private void UpdateControlStates()
    {
      // OK requires a non-blank directory, a non-blank project name and at least one of M4 or C.
      // For example, name "  " with M4 checked gives false, and name "P" with a directory but
      // neither box checked also gives false.
      _okButton.Enabled = !string.IsNullOrWhiteSpace(_outputDirectoryTextBox.Text) && 
        !string.IsNullOrWhiteSpace(_projectNameTextBox.Text) && 
        (_m4InterfaceFileCheckBox.Checked || _cStubFileCheckBox.Checked);
    }

    private void _outputDirectoryTextBox_TextChanged(object sender, EventArgs e)
    {
      UpdateControlStates();
    }

    private void _projectNameTextBox_TextChanged(object sender, EventArgs e)
    {
      UpdateControlStates();
    }

    private void _m4InterfaceFileCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      UpdateControlStates();
    }

    private void _cStubFileCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      UpdateControlStates();
    }

    private void _outputDirectoryButton_Click(object sender, EventArgs e)
    {
      // Seeds the browser with the typed path; only an OK result overwrites the text box, which in
      // turn re-runs UpdateControlStates via TextChanged.
      _folderBrowserDialog.SelectedPath = _outputDirectoryTextBox.Text;
      if (_folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
      {
        _outputDirectoryTextBox.Text = _folderBrowserDialog.SelectedPath;
      }
    }

    /// <summary>
    /// Runs in the Click handler while the button's DialogResult of OK closes the form, so callers
    /// reading the properties after ShowDialog returns OK see the edited values.
    /// </summary>
    private void _okButton_Click(object sender, EventArgs e)
    {
      Directory = _outputDirectoryTextBox.Text;
      ProjectName = _projectNameTextBox.Text;
      GenerateM4 = _m4InterfaceFileCheckBox.Checked;
      GenerateC = _cStubFileCheckBox.Checked;
      ExportLibTypes = _exportRefLibTypesCheckBox.Checked;
      UseOriginalTypeNames = _useOriginalTypeNamesCheckBox.Checked;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Texts and layout come from the form's resources. Only the four inputs that gate OK get
    /// change handlers; the two export check boxes have none because they do not affect enabling.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenerateRtsFilesDialog));
      this._cStubFileCheckBox = new System.Windows.Forms.CheckBox();
      this._m4InterfaceFileCheckBox = new System.Windows.Forms.CheckBox();
      this._outputDirectoryTextBox = new System.Windows.Forms.TextBox();
      this._outputDirectoryButton = new System.Windows.Forms.Button();
      this._cancelButton = new System.Windows.Forms.Button();
      this._okButton = new System.Windows.Forms.Button();
      this._folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this._useOriginalTypeNamesCheckBox = new System.Windows.Forms.CheckBox();
      this._exportRefLibTypesCheckBox = new System.Windows.Forms.CheckBox();
      this._projectNameTextBox = new System.Windows.Forms.TextBox();
      System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
      System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
      groupBox1.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(label1, "label1");
      label1.Name = "label1";
      // 
      // groupBox1
      // 
      resources.ApplyResources(groupBox1, "groupBox1");
      groupBox1.Controls.Add(this._cStubFileCheckBox);
      groupBox1.Controls.Add(this._m4InterfaceFileCheckBox);
      groupBox1.Name = "groupBox1";
      groupBox1.TabStop = false;
      // 
      // _cStubFileCheckBox
      // 
      resources.ApplyResources(this._cStubFileCheckBox, "_cStubFileCheckBox");
      this._cStubFileCheckBox.Name = "_cStubFileCheckBox";
      this._cStubFileCheckBox.UseVisualStyleBackColor = true;
      this._cStubFileCheckBox.CheckedChanged += new System.EventHandler(this._cStubFileCheckBox_CheckedChanged);
      // 
      // _m4InterfaceFileCheckBox
      // 
      resources.ApplyResources(this._m4InterfaceFileCheckBox, "_m4InterfaceFileCheckBox");
      this._m4InterfaceFileCheckBox.Name = "_m4InterfaceFileCheckBox";
      this._m4InterfaceFileCheckBox.UseVisualStyleBackColor = true;
      this._m4InterfaceFileCheckBox.CheckedChanged += new System.EventHandler(this._m4InterfaceFileCheckBox_CheckedChanged);
      // 
      // label2
      // 
      System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
      resources.ApplyResources(label2, "label2");
      label2.Name = "label2";
      // 
      // _outputDirectoryTextBox
      // 
      resources.ApplyResources(this._outputDirectoryTextBox, "_outputDirectoryTextBox");
      this._outputDirectoryTextBox.Name = "_outputDirectoryTextBox";
      this._outputDirectoryTextBox.TextChanged += new System.EventHandler(this._outputDirectoryTextBox_TextChanged);
      // 
      // _outputDirectoryButton
      // 
      resources.ApplyResources(this._outputDirectoryButton, "_outputDirectoryButton");
      this._outputDirectoryButton.Name = "_outputDirectoryButton";
      this._outputDirectoryButton.UseVisualStyleBackColor = true;
      this._outputDirectoryButton.Click += new System.EventHandler(this._outputDirectoryButton_Click);
      // 
      // _cancelButton
      // 
      resources.ApplyResources(this._cancelButton, "_cancelButton");
      this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._cancelButton.Name = "_cancelButton";
      this._cancelButton.UseVisualStyleBackColor = true;
      // 
      // _okButton
      // 
      resources.ApplyResources(this._okButton, "_okButton");
      this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this._okButton.Name = "_okButton";
      this._okButton.UseVisualStyleBackColor = true;
      this._okButton.Click += new System.EventHandler(this._okButton_Click);
      // 
      // _folderBrowserDialog
      // 
      resources.ApplyResources(this._folderBrowserDialog, "_folderBrowserDialog");
      // 
      // groupBox2
      // 
      resources.ApplyResources(this.groupBox2, "groupBox2");
      this.groupBox2.Controls.Add(this._useOriginalTypeNamesCheckBox);
      this.groupBox2.Controls.Add(this._exportRefLibTypesCheckBox);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.TabStop = false;
      // 
      // _useOriginalTypeNamesCheckBox
      // 
      resources.ApplyResources(this._useOriginalTypeNamesCheckBox, "_useOriginalTypeNamesCheckBox");
      this._useOriginalTypeNamesCheckBox.Name = "_useOriginalTypeNamesCheckBox";
      this._useOriginalTypeNamesCheckBox.UseVisualStyleBackColor = true;
      // 
      // _exportRefLibTypesCheckBox
      // 
      resources.ApplyResources(this._exportRefLibTypesCheckBox, "_exportRefLibTypesCheckBox");
      this._exportRefLibTypesCheckBox.Name = "_exportRefLibTypesCheckBox";
      this._exportRefLibTypesCheckBox.UseVisualStyleBackColor = true;
      // 
      // _projectNameTextBox
      // 
      resources.ApplyResources(this._projectNameTextBox, "_projectNameTextBox");
      this._projectNameTextBox.Name = "_projectNameTextBox";
      this._projectNameTextBox.TextChanged += new System.EventHandler(this._projectNameTextBox_TextChanged);
      // 
      // GenerateRtsFilesDialog
      // 
      this.AcceptButton = this._okButton;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this._cancelButton;
      this.Controls.Add(label2);
      this.Controls.Add(this._projectNameTextBox);
      this.Controls.Add(this.groupBox2);
      this.Controls.Add(this._okButton);
      this.Controls.Add(this._cancelButton);
      this.Controls.Add(groupBox1);
      this.Controls.Add(this._outputDirectoryButton);
      this.Controls.Add(label1);
      this.Controls.Add(this._outputDirectoryTextBox);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "GenerateRtsFilesDialog";
      this.ShowInTaskbar = false;
      groupBox1.ResumeLayout(false);
      groupBox1.PerformLayout();
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
