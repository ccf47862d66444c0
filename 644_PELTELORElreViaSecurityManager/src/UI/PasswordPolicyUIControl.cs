/*
 * Rates a password and shows the rating in a read-only text box inside a WinForms user control.
 * The validator is a static field shared by every instance and chosen only while it is still null:
 * an OEM customization value under "Security"/"PasswordPolicyValidator" is parsed as a Guid and
 * used to create one through the component manager. If that value is absent or creation fails, the
 * first registered validator is used instead. Each call to IsValidPasswordAndUpdateControl asks
 * the validator for validity and score, attaches the policy hint as a tooltip, and colours the box
 * by score.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using ELREVIA.Security.SecurityManager;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.SecurityManager.UI;
using ELREVIA.SecurityWin;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SecurityManager.UI
{
  public class PasswordPolicyUIControl : UserControl, IPasswordPolicyUIControl
  {
    /// <summary>
    /// Static, so once any instance has set it, later instances reuse it and skip the lookup.
    /// </summary>
    private static IPasswordPolicyValidator _validator;

    public PasswordPolicyUIControl()
    {
      InitValidator();
      InitializeComponent();
      TabStop = false;
    }


    public Control Control => this;

    private static void InitValidator()
    {
      // if not already set by OEM...
      if (_validator == null)
      {
        if(((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("Security", "PasswordPolicyValidator"))
        {
          var factoryCode = ((IEngine3)APEnvironment.Engine).OEMCustomization.GetStringValue("Security", "PasswordPolicyValidator");
          try
          {
            // A malformed value makes Guid.Parse throw a FormatException, and a failed creation
            // throws too. The catch below reports either one and leaves _validator null, so the
            // fallback below still runs.
            _validator = ComponentManager.Singleton.CreateInstance<IPasswordPolicyValidator>(Guid.Parse(factoryCode));
          } 
          catch (Exception ex)
          {
            APEnvironment.MessageService.Error(ex.Message, "Invalid_OEM_PasswordPolicyValidator");
          }
        }

        if (_validator == null)
        {
          // Falls back to the first entry in registration order. With no registered validators,
          // indexing the empty list throws ArgumentOutOfRangeException.
          _validator = APEnvironment.PasswordPolicyValidators.ToList()[0];
        }
      }
    }

      protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);
      // The box is read-only, so the default arrow replaces the text cursor. This is set only
      // after the handle exists.
      _tbPolicyState.Cursor = Cursors.Default;
    }


    #region IPasswordPolicyUIControl

    bool IPasswordPolicyUIControl.IsValidPasswordAndUpdateControl(string password)
    {
      PasswordScore score;
      // Validity comes from the return value of IsValid; an unrecognised score also makes it false.
      var isValid = _validator.IsValid(password, out score);

      // A new ToolTip is created on every call. Its delays are in milliseconds: the hint appears
      // after 0.8 s, stays for 10 s and reappears 0.4 s after moving between controls.
      var tooltip = new ToolTip()
      {
        AutoPopDelay = 10000,
        InitialDelay = 800,
        ReshowDelay = 400,
        ShowAlways = false
      };
      // The hint text comes from whichever validator was chosen, so an OEM validator supplies its
      // own policy description.
      tooltip.SetToolTip(_tbPolicyState, _validator.PasswordPolicyHint);

      // Every named score is shown, VeryWeak included. An unrecognised score clears
      // the text and returns false.
      switch (score)
      {
        // Only the colours differ between scores. The two extremes, VeryWeak and VeryGood, use
        // yellow text on red or green for contrast.
        case PasswordScore.VeryWeak:
          _tbPolicyState.Text = Resources.OnlineUser_PasswordStrength_VeryWeak;
          _tbPolicyState.BackColor = Color.Red;
          _tbPolicyState.ForeColor = Color.Yellow;
          break;
        case PasswordScore.Weak:
          _tbPolicyState.Text = Resources.OnlineUser_PasswordStrength_Weak;
          _tbPolicyState.BackColor = Color.Orange;
          _tbPolicyState.ForeColor = Color.Black;
          break;
        case PasswordScore.Better:
          _tbPolicyState.Text = Resources.OnlineUser_PasswordStrength_Better;
          _tbPolicyState.BackColor = Color.Yellow;
          _tbPolicyState.ForeColor = Color.Black;
          break;
        case PasswordScore.Medium:
          _tbPolicyState.Text = Resources.OnlineUser_PasswordStrength_Medium;
          _tbPolicyState.BackColor = Color.White;
          _tbPolicyState.ForeColor = Color.Black;
          break;
        case PasswordScore.Good:
          _tbPolicyState.Text = Resources.OnlineUser_PasswordStrength_Good;
          _tbPolicyState.BackColor = Color.YellowGreen;
          _tbPolicyState.ForeColor = Color.Black;
          break;
        case PasswordScore.VeryGood:
          _tbPolicyState.Text = Resources.OnlineUser_PasswordStrength_VeryGood;
          _tbPolicyState.BackColor = Color.Green;
          _tbPolicyState.ForeColor = Color.Yellow;
          break;
        default:
          _tbPolicyState.Text = String.Empty;
          _tbPolicyState.BackColor = Color.White;
          _tbPolicyState.ForeColor = Color.Black;
          isValid = false;
          break;
      }

      return isValid;
    }

    #endregion

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // Releases designer-managed components only on an explicit dispose, not from a finalizer.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(PasswordPolicyUIControl));
      this._tbPolicyState = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // _tbPolicyState
      // 
      resources.ApplyResources(_tbPolicyState, "_tbPolicyState");
      this._tbPolicyState.Name = "_tbPolicyState";
      this._tbPolicyState.ReadOnly = true;
      this._tbPolicyState.ShortcutsEnabled = false;
      this._tbPolicyState.TabStop = false;
      // 
      // PasswordPolicyUIControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._tbPolicyState);
      this.Name = "PasswordPolicyUIControl";
      this.ResumeLayout(false);
      this.PerformLayout();
    }


    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TextBox _tbPolicyState;

    #endregion

  }
}
