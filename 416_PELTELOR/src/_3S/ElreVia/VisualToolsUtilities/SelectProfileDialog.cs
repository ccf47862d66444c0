/*
 * Lets the user pick one profile from a drop-down list shown beside a caller-supplied picture. The
 * constructor fills the list and preselects the first entry. Continue closes with OK and stores
 * the selection in Profile. Exit closes with Cancel and leaves Profile as it was.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System;

namespace PELTELOR.ElreVia.VisualToolsUtilities
{
  public class SelectProfileDialog : Form
  {
    private string _stProfile;

    private System.Windows.Forms.Label _profileLabel;
    private System.Windows.Forms.ComboBox _profileComboBox;
    private System.Windows.Forms.PictureBox _pictureBox;
    private System.Windows.Forms.Button _exitButton;
    private System.Windows.Forms.Button _continueButton;
    private System.ComponentModel.Container components;

    public SelectProfileDialog(IEnumerable<string> profiles, Image imagePictureBox)
    {
      InitializeComponent(imagePictureBox);
      //must be aligned to support adaption for other DPI sizes that 96dpi
      this.PerformLayout();

      foreach (var profile in profiles)
      {
        _profileComboBox.Items.Add(profile);
      }
      // Any enumerates the profiles a second time. With no profiles nothing is selected, and
      // Continue then stores null.
      if (profiles.Any())
      {
        _profileComboBox.SelectedIndex = 0;
      }
    }

    public string Profile 
    { 
      get
      {
        return _stProfile;
      }
      set 
      { 
        _stProfile = value;
        // A null value only clears the stored profile and keeps the current list selection.
        if (_stProfile != null)
        {
          _profileComboBox.SelectedItem = _stProfile;
        }
      } 
    }

    /// <summary>
    /// This is the only place a user choice reaches Profile, so Enter (the accept button) stores
    /// the selection as well.
    /// </summary>
    private void OnContinueButtonClick(object sender, EventArgs e)
    {
      _stProfile = (string)_profileComboBox.SelectedItem;
    }
    
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent(Image imagePictureBox)
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectProfileDialog));
      this._profileLabel = new System.Windows.Forms.Label();
      this._profileComboBox = new System.Windows.Forms.ComboBox();
      this._pictureBox = new System.Windows.Forms.PictureBox();
      this._exitButton = new System.Windows.Forms.Button();
      this._continueButton = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
      this.SuspendLayout();
      resources.ApplyResources(this._profileLabel, "_profileLabel");
      this._profileLabel.Name = "_profileLabel";
      this._profileComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      resources.ApplyResources(this._profileComboBox, "_profileComboBox");
      this._profileComboBox.Name = "_profileComboBox";
      resources.ApplyResources(this._pictureBox, "_pictureBox");
      this._pictureBox.Name = "_pictureBox";
      this._pictureBox.TabStop = false;
      this._pictureBox.Image = imagePictureBox;
      this._exitButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      resources.ApplyResources(this._exitButton, "_exitButton");
      this._exitButton.Name = "_exitButton";
      this._continueButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      resources.ApplyResources(this._continueButton, "_continueButton");
      this._continueButton.Name = "_continueButton";
      this._continueButton.Click += new System.EventHandler(this.OnContinueButtonClick);
      this.AcceptButton = this._continueButton;
      resources.ApplyResources(this, "$this");
      this.CancelButton = this._exitButton;
      this.Controls.Add(this._continueButton);
      this.Controls.Add(this._exitButton);
      this.Controls.Add(this._pictureBox);
      this.Controls.Add(this._profileComboBox);
      this.Controls.Add(this._profileLabel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SelectProfileDialog";
      ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
