/*
 * Modal dialog for naming a project signature (PIN). It shows the application name and PIN
 * revision as read-only labels and lets the user edit the PIN name. OK and Cancel only set
 * DialogResult and close the form, so the caller checks the result of ShowDialog and then reads
 * PinName.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.ComponentModel;

namespace PELTELOR.ElreVia.Safety.Application
{
  // for creation of project signatures (PIN files)
  public class SafetyPinDialog : Form, IHasAssociatedOnlineHelpTopic
  {
    #region Fields

    private System.Windows.Forms.Label _labelAppName;
    private System.Windows.Forms.Button _buttonCancel;
    private System.Windows.Forms.Label _labelAppNameDisp;
    private System.Windows.Forms.TextBox _textBoxPinName;
    private System.Windows.Forms.Label _labelPinName;
    private System.Windows.Forms.Label _labelPinRev;
    private System.Windows.Forms.Label _labelPinRevDisp;
    private System.Windows.Forms.Button _buttonOK;
    private System.Windows.Forms.Panel _panel1;
    private System.ComponentModel.IContainer components = null;

    #endregion Fields

    /// <summary>
    /// The old PIN name is pre-filled so the user can keep it, and the revision is shown in
    /// decimal, e.g. 3 becomes "3".
    /// </summary>
    public SafetyPinDialog(string stAppName, string stOldPinName, uint uPinRev)
    {
      // Creates the labels and text box that the lines below fill in.
      InitializeComponent();
      _labelAppNameDisp.Text = stAppName;
      _textBoxPinName.Text = stOldPinName;
      _labelPinRevDisp.Text = uPinRev.ToString();
    }

    public string PinName
    {
      get
      {
        // Returns the text exactly as typed; nothing here trims, checks or rejects it.
        return _textBoxPinName.Text;
      }
      set
      {
        _textBoxPinName.Text = value;
      }
    }

    #region IHasAssociatedOnlineHelpTopic interface

    public string GetOnlineHelpKeyword()
    {
      string s = null;
      return s;
    }

    public string GetOnlineHelpUrl()
    {
      return OnlineHelpTopics.CMD_CREATE_PIN;
    }

    #endregion IHasAssociatedOnlineHelpTopic interface

    #region Protected methods

    protected override void Dispose( bool disposing )
    {
      if( disposing && (components != null) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #endregion Protected methods

    #region Windows Form Designer generated code

    /// <summary>
    /// AcceptButton maps Enter to OK and CancelButton maps Esc to Cancel. The fixed border, with no
    /// maximize or minimize box, keeps the dialog from being resized.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyPinDialog));
      this._labelAppName = new System.Windows.Forms.Label();
      this._buttonCancel = new System.Windows.Forms.Button();
      this._labelAppNameDisp = new System.Windows.Forms.Label();
      this._textBoxPinName = new System.Windows.Forms.TextBox();
      this._labelPinName = new System.Windows.Forms.Label();
      this._labelPinRev = new System.Windows.Forms.Label();
      this._labelPinRevDisp = new System.Windows.Forms.Label();
      this._buttonOK = new System.Windows.Forms.Button();
      this._panel1 = new System.Windows.Forms.Panel();
      this._panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // _labelAppName
      // 
      resources.ApplyResources(this._labelAppName, "_labelAppName");
      this._labelAppName.Name = "_labelAppName";
      // 
      // _buttonCancel
      // 
      resources.ApplyResources(this._buttonCancel, "_buttonCancel");
      this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._buttonCancel.Name = "_buttonCancel";
      this._buttonCancel.UseVisualStyleBackColor = true;
      // 
      // _labelAppNameDisp
      // 
      resources.ApplyResources(this._labelAppNameDisp, "_labelAppNameDisp");
      this._labelAppNameDisp.Name = "_labelAppNameDisp";
      // 
      // _textBoxPinName
      // 
      resources.ApplyResources(this._textBoxPinName, "_textBoxPinName");
      this._textBoxPinName.Name = "_textBoxPinName";
      // 
      // _labelPinName
      // 
      resources.ApplyResources(this._labelPinName, "_labelPinName");
      this._labelPinName.Name = "_labelPinName";
      // 
      // _labelPinRev
      // 
      resources.ApplyResources(this._labelPinRev, "_labelPinRev");
      this._labelPinRev.Name = "_labelPinRev";
      // 
      // _labelPinRevDisp
      // 
      resources.ApplyResources(this._labelPinRevDisp, "_labelPinRevDisp");
      this._labelPinRevDisp.Name = "_labelPinRevDisp";
      // 
      // _buttonOK
      // 
      resources.ApplyResources(this._buttonOK, "_buttonOK");
      this._buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this._buttonOK.Name = "_buttonOK";
      this._buttonOK.UseVisualStyleBackColor = true;
      // 
      // _panel1
      // 
      this._panel1.Controls.Add(this._labelPinRevDisp);
      this._panel1.Controls.Add(this._buttonCancel);
      this._panel1.Controls.Add(this._textBoxPinName);
      this._panel1.Controls.Add(this._labelPinRev);
      this._panel1.Controls.Add(this._labelAppNameDisp);
      this._panel1.Controls.Add(this._buttonOK);
      this._panel1.Controls.Add(this._labelPinName);
      this._panel1.Controls.Add(this._labelAppName);
      resources.ApplyResources(this._panel1, "_panel1");
      this._panel1.Name = "_panel1";
      // 
      // SafetyPinDialog
      // 
      this.AcceptButton = this._buttonOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this._buttonCancel;
      this.Controls.Add(this._panel1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SafetyPinDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this._panel1.ResumeLayout(false);
      this._panel1.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
