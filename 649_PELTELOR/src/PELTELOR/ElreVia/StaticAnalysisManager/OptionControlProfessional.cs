/*
 * Shows a hint and a link that opens the separate static analysis configuration dialog modally,
 * restoring and storing its size and position. CanBeUsed tells whether that dialog can be created
 * at all. Its value is computed on first access and then cached.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	[AssociatedOnlineHelpTopic("ELREVIA_Static_Analysis.chm::/core_staticanalysis_projectsettings_home.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_project_settings_stat_analysis_light.htm")]
	public class OptionControlProfessional : UserControl
	{
		private System.ComponentModel.IContainer components;
		private Label _lblHint;
		private LinkLabel _linkLabelOpenSettingsDialog;

		private bool _bCanBeUsed;
		/// <summary>
		/// Records whether _bCanBeUsed already holds a computed value, so the creation test runs at
		/// most once per control.
		/// </summary>
		private bool _bCanBeUsedDetermined = false;

		internal bool CanBeUsed 
		{
			get 
			{
				if (!_bCanBeUsedDetermined)
				{
					// A dialog instance is created only to test whether one can be created, and
					// the instance is not kept.
					this._bCanBeUsed = SANEnvironment.TryCreateStaticAnalysisConfigurationDialog() != null;
					this._bCanBeUsedDetermined = true;
				}

				return this._bCanBeUsed;
			}
		}

		public OptionControlProfessional()
		{
			InitializeComponent();
		}

		private void _linkLabelOpenSettingsDialog_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			object settingsDialog = SANEnvironment.TryCreateStaticAnalysisConfigurationDialog();
			if (settingsDialog != null)
			{
				Form dialog = SANEnvironment.GetDialog(settingsDialog);
				SANEnvironment.InitializeConfigurationDialog(settingsDialog);

				// Restore and store use the same fixed Guid, so the dialog reopens with the size
				// and position it had when last closed.
				Guid guidDialogState = new Guid("{4C396306-BB0F-41E6-9FD0-88CB213F4490}");
				DialogHelper.RestoreStateWithPosition(dialog, guidDialogState);

				// The owner is the currently active form, or the main frame form when no form is
				// active.
				IWin32Window owner = Form.ActiveForm != null ? Form.ActiveForm : APEnvironment.FrameForm;
				dialog.ShowDialog(owner);

				DialogHelper.StoreState(dialog, guidDialogState);
			}
		}

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionControlProfessional));
			this._lblHint = new System.Windows.Forms.Label();
			this._linkLabelOpenSettingsDialog = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// _lblHint
			// 
			resources.ApplyResources(this._lblHint, "_lblHint");
			this._lblHint.Name = "_lblHint";
			// 
			// _linkLabelOpenSettingsDialog
			// 
			resources.ApplyResources(this._linkLabelOpenSettingsDialog, "_linkLabelOpenSettingsDialog");
			this._linkLabelOpenSettingsDialog.Name = "_linkLabelOpenSettingsDialog";
			this._linkLabelOpenSettingsDialog.TabStop = true;
			this._linkLabelOpenSettingsDialog.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._linkLabelOpenSettingsDialog_LinkClicked);
			// 
			// OptionControlProfessional
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._linkLabelOpenSettingsDialog);
			this.Controls.Add(this._lblHint);
			this.Name = "OptionControlProfessional";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
