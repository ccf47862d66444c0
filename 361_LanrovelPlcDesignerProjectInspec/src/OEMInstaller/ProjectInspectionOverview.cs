/*
 * Modal dialog that asks whether a project should use this installed version or an older one. It
 * reports the answer through DialogResult and PLCDesingerVersion. The constructor fills resource
 * format placeholders with the project's profile name, the active profile name and reference
 * version 3.28. When a helper finds no relevant older installation, the constructor disables the
 * older-version option and shows a matching message instead. Radio button handlers keep
 * PLCDesingerVersion in step with the checked option, and Finish and Cancel close with OK or
 * Cancel. Two link labels open either a web page chosen by culture or a local migration PDF.
 */
using System;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.Common;
using System.IO;
using System.Globalization;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using PELTELOR.ElreVia.Core.Components;

namespace Lanrovel.PlcDesigner.ProjectInspection.Plugin.OEMInstaller
{
  public enum PLCDesingerVersionEnum
  {
    OtherVersion,
    ThisVersion
  }
  
  public class ProjectInspectionOverview : Form
  {
    /// <summary>
    /// Inserted into both the older-version option text and the matching message, so the two always
    /// name the same version.
    /// </summary>
    private readonly System.Version referenceVersion = new System.Version("3.28");
    private readonly string migrationDocumentPath;

    private IContainer components;
    private Panel panelProjectInspection;
    private Panel panelOptionSelection;
    private Panel panelOptionConfirm;
    private Label labelDescription;
    private Label labelProjectInspection;
    private RadioButton radioButtonSelectThisVersion;
    private RadioButton radioButtonSelectOtherVersion;
    private Button buttonFinish;
    private Button buttonCancel;
    private Label labelMatching;
    private Label labelPreviousLink;
    private LinkLabel linkLabel;
    private LinkLabel linklabelRedDescription;
    
    /// <summary>
    /// Constructor of the class ProjectInspectionOverview-Form
    /// </summary>
    /// <param name="profileNameOfProject">Version of relevant PLC Designer version used to create the project</param>
    public ProjectInspectionOverview (string profileNameOfProject)
    {
      this.InitializeComponent();

      // Starting value only. Checking the this-version button later in the constructor lets its
      // handler switch the property to ThisVersion.
      PLCDesingerVersion = PLCDesingerVersionEnum.OtherVersion;

      // The Tag is the target that linkLabel_LinkClicked opens. English picks one page and any
      // other language picks the other. This replaces the Tag set in InitializeComponent.
      this.linkLabel.Tag = CultureInfo.CurrentCulture.TwoLetterISOLanguageName.Equals("en") ? @"https://support.vendor.example/en/kb/201105919/1/" : @"https://support.vendor.example/de/kb/201105919/0/ ";

      // Needed to set the variable after the InitializeComponent();
      this.labelDescription.Text = String.Format(labelDescription.Text,
                     profileNameOfProject,
                     Environment.NewLine);

      // Strips the prefix, so "PLC Designer V3.29" becomes "3.29". A name without the prefix
      // passes through unchanged.
      string currentElreviaVersion = profileNameOfProject.Replace("PLC Designer V", "");
      string lastElreviaVersionUsedForSettingsSave = ComponentManager.Singleton.ActiveProfileName.Replace("PLC Designer V", "");

      // Placeholders are filled as: 0 is the help document name, 1 the project's version, and 2
      // the active profile's version.
      this.linklabelRedDescription.Text = String.Format(this.linklabelRedDescription.Text,
              Properties.Resources.ProjectInspectorHelpDocumentName,
              currentElreviaVersion,
              lastElreviaVersionUsedForSettingsSave);

      // Set the link information on the text "migration guide"
      this.linklabelRedDescription.LinkArea = new LinkArea(this.linklabelRedDescription.Text.IndexOf(Properties.Resources.ProjectInspectorHelpDocumentName,
                                                                                                      StringComparison.Ordinal),
                                                           Properties.Resources.ProjectInspectorHelpDocumentName.Length);

      bool relevantOldPlcDesignerFound = Helper.CheckRelevantOldPLCDesignerVersionInstalled();

      this.radioButtonSelectOtherVersion.Text = String.Format(this.radioButtonSelectOtherVersion.Text,
                                                              this.referenceVersion);

      // Without an older installation the option is disabled and the explanation stays visible.
      // Otherwise the explanation and both link labels are hidden.
      if (!relevantOldPlcDesignerFound)
      {
        this.radioButtonSelectOtherVersion.Enabled = false;
        this.labelMatching.Visible = true;
        this.labelMatching.Text = String.Format(this.labelMatching.Text,
                       this.referenceVersion);
      }
      else
      {
        this.labelMatching.Visible = false;
        this.linkLabel.Visible = false;
        this.labelPreviousLink.Visible = false;
      }

      // The documentation folder is a sibling of the entry assembly's folder. An assembly in
      // root\Common resolves to root\Documentation.
      var elreViaStartLocation = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
      var docParent = Directory.GetParent(elreViaStartLocation).FullName;
      var docFolderPath = Path.Combine(docParent, "Documentation");

      string enDocPath = Path.Combine(docFolderPath, "PLC Designer V3.xx migration guide EN.pdf");
      string deDocPath = Path.Combine(docFolderPath, "PLC Designer V3.xx migration guide DE.pdf");
      // Uses CurrentUICulture, whereas the web link uses CurrentCulture, so the PDF and the web
      // page can be in different languages.
      this.migrationDocumentPath = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.Equals("de")
                                     ? deDocPath
                                     : enDocPath;

      this.radioButtonSelectThisVersion.Checked = true;
    }

    public PLCDesingerVersionEnum PLCDesingerVersion { get; set; }

    private void buttonFinish_Click(object sender, EventArgs e)
    {
      // Callers read PLCDesingerVersion after an OK result to learn the chosen option.
      this.DialogResult = DialogResult.OK;
      this.Close();
    }
    
    private void buttonCancel_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }
    
    private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // A null sender, a sender that is not a LinkLabel, or a missing Tag makes the click do
      // nothing.
      if (sender == null)
        return;

      var linkLabel = sender as LinkLabel;
      if (linkLabel == null)
        return;

      if (linkLabel.Tag == null)
        return;

      try
      {
        Process.Start(linkLabel.Tag.ToString());
      }
      catch (Win32Exception ex)
      {
        // Only this error code shows a message. Any other Win32Exception ends without feedback,
        // while all other exceptions are shown.
        if (ex.ErrorCode == -2147467259)
          MessageBox.Show(ex.Message);
      }
      catch (Exception exception)
      {
        MessageBox.Show(exception.Message);
      }
    }

    private void radioButtonSelectOtherVersion_CheckedChanged(object sender, EventArgs e)
    {
      // Both buttons raise CheckedChanged when the selection moves, so only the newly checked one
      // writes the property.
      if (this.radioButtonSelectOtherVersion.Checked)
        this.PLCDesingerVersion = PLCDesingerVersionEnum.OtherVersion;
    }

    private void radioButtonSelectThisVersion_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButtonSelectThisVersion.Checked)
        this.PLCDesingerVersion = PLCDesingerVersionEnum.ThisVersion;
    }

    private void linklabelRedDescription_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // If the PDF is absent, the click does nothing and shows no message.
      if (!File.Exists(this.migrationDocumentPath))
        return;

      try
      {
        Process.Start(this.migrationDocumentPath);
      }
      catch (Exception exception)
      {
        MessageBox.Show(exception.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    protected override void Dispose(bool disposing)
    {
      // Releases designer-created components only on explicit disposal, not from a finalizer.
      if (disposing && this.components != null)
        this.components.Dispose();

      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      var resources = new ComponentResourceManager(typeof(ProjectInspectionOverview));
      this.panelProjectInspection = new Panel();
      this.linklabelRedDescription = new LinkLabel();
      this.labelDescription = new Label();
      this.labelProjectInspection = new Label();
      this.panelOptionSelection = new Panel();
      this.radioButtonSelectThisVersion = new RadioButton();
      this.radioButtonSelectOtherVersion = new RadioButton();
      this.panelOptionConfirm = new Panel();
      this.buttonFinish = new Button();
      this.buttonCancel = new Button();
      this.labelMatching = new Label();
      this.labelPreviousLink = new Label();
      this.linkLabel = new LinkLabel();
      this.panelProjectInspection.SuspendLayout();
      this.panelOptionSelection.SuspendLayout();
      this.panelOptionConfirm.SuspendLayout();
      this.SuspendLayout();

      // panelProjectInspection
      this.panelProjectInspection.BackColor = System.Drawing.Color.White;
      this.panelProjectInspection.Controls.Add(this.linklabelRedDescription);
      this.panelProjectInspection.Controls.Add(this.labelDescription);
      this.panelProjectInspection.Controls.Add(this.labelProjectInspection);
      resources.ApplyResources(this.panelProjectInspection, "panelProjectInspection");
      this.panelProjectInspection.Name = "panelProjectInspection";

      // linklabelRedDescription
      this.linklabelRedDescription.ForeColor = System.Drawing.Color.Red;
      resources.ApplyResources(this.linklabelRedDescription, "linklabelRedDescription");
      this.linklabelRedDescription.LinkColor = System.Drawing.Color.Red;
      this.linklabelRedDescription.Name = "linklabelRedDescription";
      this.linklabelRedDescription.LinkClicked += this.linklabelRedDescription_LinkClicked;

      // labelDescription
      resources.ApplyResources(this.labelDescription, "labelDescription");
      this.labelDescription.Name = "labelDescription";

      // labelProjectInspection
      resources.ApplyResources(this.labelProjectInspection, "labelProjectInspection");
      this.labelProjectInspection.Name = "labelProjectInspection";

      // panelOptionSelection
      this.panelOptionSelection.Controls.Add(this.radioButtonSelectThisVersion);
      this.panelOptionSelection.Controls.Add(this.radioButtonSelectOtherVersion);
      resources.ApplyResources(this.panelOptionSelection, "panelOptionSelection");
      this.panelOptionSelection.Name = "panelOptionSelection";

      // radioButtonSelectThisVersion
      resources.ApplyResources(this.radioButtonSelectThisVersion, "radioButtonSelectThisVersion");
      this.radioButtonSelectThisVersion.Name = "radioButtonSelectThisVersion";
      this.radioButtonSelectThisVersion.TabStop = true;
      this.radioButtonSelectThisVersion.UseVisualStyleBackColor = true;
      this.radioButtonSelectThisVersion.CheckedChanged += this.radioButtonSelectThisVersion_CheckedChanged;

      // radioButtonSelectOtherVersion
      resources.ApplyResources(this.radioButtonSelectOtherVersion, "radioButtonSelectOtherVersion");
      this.radioButtonSelectOtherVersion.Name = "radioButtonSelectOtherVersion";
      this.radioButtonSelectOtherVersion.TabStop = true;
      this.radioButtonSelectOtherVersion.UseVisualStyleBackColor = true;
      this.radioButtonSelectOtherVersion.CheckedChanged += this.radioButtonSelectOtherVersion_CheckedChanged;

      // panelOptionConfirm
      this.panelOptionConfirm.Controls.Add(this.buttonFinish);
      this.panelOptionConfirm.Controls.Add(this.buttonCancel);
      resources.ApplyResources(this.panelOptionConfirm, "panelOptionConfirm");
      this.panelOptionConfirm.Name = "panelOptionConfirm";

      // buttonFinish
      resources.ApplyResources(this.buttonFinish, "buttonFinish");
      this.buttonFinish.Name = "buttonFinish";
      this.buttonFinish.UseVisualStyleBackColor = true;
      this.buttonFinish.Click += this.buttonFinish_Click;

      // buttonCancel
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      this.buttonCancel.Click += this.buttonCancel_Click;

      // labelMatching
      resources.ApplyResources(this.labelMatching, "labelMatching");
      this.labelMatching.Name = "labelMatching";

      // labelPreviousLink
      resources.ApplyResources(this.labelPreviousLink, "labelPreviousLink");
      this.labelPreviousLink.Name = "labelPreviousLink";

      // linkLabel
      resources.ApplyResources(this.linkLabel, "linkLabel");
      this.linkLabel.Name = "linkLabel";
      this.linkLabel.TabStop = true;
      this.linkLabel.Tag = "https://support.vendor.example/de/kb/201105919/0/";
      this.linkLabel.LinkClicked += this.linkLabel_LinkClicked;

      // ProjectInspectionOverview
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.linkLabel);
      this.Controls.Add(this.labelPreviousLink);
      this.Controls.Add(this.labelMatching);
      this.Controls.Add(this.panelOptionSelection);
      this.Controls.Add(this.panelOptionConfirm);
      this.Controls.Add(this.panelProjectInspection);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.Name = "ProjectInspectionOverview";
      this.panelProjectInspection.ResumeLayout(false);
      this.panelProjectInspection.PerformLayout();
      this.panelOptionSelection.ResumeLayout(false);
      this.panelOptionSelection.PerformLayout();
      this.panelOptionConfirm.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
