/*
 * Options page for help preferences. The constructor creates the controls, then fills the hint
 * label and portal link from OEM customization values or built-in defaults, hiding either one when
 * its text is null. On load the checkbox shows the inverse of the stored try-web-first option, and
 * Save writes the inverse back. Clicking the link passes its text as a URI to
 * WebHelpClient.OpenBrowser.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.Core;
using _3S.ElreVia.OnlineHelp;

#endregion // Using Directives

namespace PELTELOR.ElreVia.OnlineHelp
{
	/// <summary>
	/// Control class for the editor itself.
	/// </summary>
	public class OptionControl : UserControl
	{
		#region Construction

		/// --------------------------------------------------------------------
		/// <summary>
		/// Constructor.
		/// </summary>
		/// --------------------------------------------------------------------
		public OptionControl()
		{
			InitializeComponent();
			// Needs the controls created by InitializeComponent, so this order must be kept.
			InitializeLabelTexts();
		}

		private void InitializeLabelTexts()
		{
			string stHintText;
			// An OEM hint text wins when defined; if reading it throws, the text becomes null and
			// the label is hidden. Without an OEM value the built-in note is used.
			if (((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("OnlineHelp", "HintTextOfflineHelp"))
			{
				try
				{
					stHintText = ((IEngine3)APEnvironment.Engine).OEMCustomization.GetStringValue("OnlineHelp", "HintTextOfflineHelp");
				}
				catch
				{
					stHintText = null;
				}
			}
			else
			{
				stHintText = PELTELOR.ElreVia.OnlineHelp.Strings.OfflineHelp_OptionNote;
			}

			string stPortalLink;
			// The portal link follows the same rule; its non-OEM fallback is never null, since
			// OnlineHelpPortal falls back to a fixed server address.
			if (((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("OnlineHelp", "DownloadLinkOfflineHelp"))
			{
				try
				{
					stPortalLink = ((IEngine3)APEnvironment.Engine).OEMCustomization.GetStringValue("OnlineHelp", "DownloadLinkOfflineHelp");
				}
				catch
				{
					stPortalLink = null;
				}
			}
			else
			{
				stPortalLink = OptionsHelper.OnlineHelpPortal;
			}

			if (stHintText == null)
			{
				_labelOfflineHelpNote.Visible = false;
			}
			else
			{
				_labelOfflineHelpNote.Visible = true;
				_labelOfflineHelpNote.Text = stHintText;
			}

			// A hidden link is also disabled so it cannot be activated.
			if (stPortalLink == null)
			{
				_linkLabelHelpPortal.Visible = false;
				_linkLabelHelpPortal.Enabled = false;
			}
			else
			{
				_linkLabelHelpPortal.Visible = true;
				_linkLabelHelpPortal.Enabled = true;
				_linkLabelHelpPortal.Text = stPortalLink;
			}
		}

		#endregion // Construction

		#region Overrides

		/// <summary>
		/// Apply configuration to UI on load.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// Inverted: checked means try-web-first is false. With no stored value the option
			// reads true, so the box starts unchecked.
			_checkBoxHelpPreference.Checked = !OptionsHelper.OnlineHelpFirstTryWeb;
		}

		#endregion Overrides

        #region Save 
        /// <summary>
        /// Saving the options made with this editor.
        /// </summary>
        /// <param name="stMessage"></param>
        /// <param name="failedControl"></param>
        /// <returns></returns>
        public bool Save(ref string stMessage, ref Control failedControl)
		{
			// Never fails and leaves stMessage and failedControl unchanged.
			OptionsHelper.OnlineHelpFirstTryWeb = !_checkBoxHelpPreference.Checked;

			return true;
		}
        #endregion Save 

        #region UI Event Handlers

        private void _linkLabelHelpPortal_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// The link's display text is the target; text that is not an absolute URI makes
				// the Uri constructor throw, and the click then does nothing.
				WebHelpClient.OpenBrowser(new System.Uri(_linkLabelHelpPortal.Text));
			}
			catch
			{
				// nop
			}
		}

		#endregion // UI Event Handlers

		#region Component Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Created in InitializeComponent; the flow panel inside the group box holds checkbox, note
		/// and link in that order.
		/// </summary>
		System.Windows.Forms.CheckBox _checkBoxHelpPreference;
		System.Windows.Forms.Label _labelOfflineHelpNote;
		System.Windows.Forms.LinkLabel _linkLabelHelpPortal;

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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELTELOR.ElreVia.OnlineHelp.OptionControl));
			this._checkBoxHelpPreference = new System.Windows.Forms.CheckBox();
			this._labelOfflineHelpNote = new System.Windows.Forms.Label();
			this._linkLabelHelpPortal = new System.Windows.Forms.LinkLabel();
			this._groupBoxHelp = new System.Windows.Forms.GroupBox();
			this._flowLayoutPanelHelp = new System.Windows.Forms.FlowLayoutPanel();
			this._groupBoxHelp.SuspendLayout();
			this._flowLayoutPanelHelp.SuspendLayout();
			this.SuspendLayout();
			// 
			// _checkBoxHelpPreference
			// 
			resources.ApplyResources(this._checkBoxHelpPreference, "_checkBoxHelpPreference");
			this._checkBoxHelpPreference.Name = "_checkBoxHelpPreference";
			this._checkBoxHelpPreference.UseVisualStyleBackColor = true;
			// 
			// _labelOfflineHelpNote
			// 
			resources.ApplyResources(this._labelOfflineHelpNote, "_labelOfflineHelpNote");
			this._labelOfflineHelpNote.Name = "_labelOfflineHelpNote";
			// 
			// _linkLabelHelpPortal
			// 
			resources.ApplyResources(this._linkLabelHelpPortal, "_linkLabelHelpPortal");
			this._linkLabelHelpPortal.Name = "_linkLabelHelpPortal";
			this._linkLabelHelpPortal.TabStop = true;
			this._linkLabelHelpPortal.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._linkLabelHelpPortal_LinkClicked);
			// 
			// _groupBoxHelp
			// 
			this._groupBoxHelp.Controls.Add(this._flowLayoutPanelHelp);
			resources.ApplyResources(this._groupBoxHelp, "_groupBoxHelp");
			this._groupBoxHelp.Name = "_groupBoxHelp";
			this._groupBoxHelp.TabStop = false;
			// 
			// _flowLayoutPanelHelp
			// 
			this._flowLayoutPanelHelp.Controls.Add(this._checkBoxHelpPreference);
			this._flowLayoutPanelHelp.Controls.Add(this._labelOfflineHelpNote);
			this._flowLayoutPanelHelp.Controls.Add(this._linkLabelHelpPortal);
			resources.ApplyResources(this._flowLayoutPanelHelp, "_flowLayoutPanelHelp");
			this._flowLayoutPanelHelp.Name = "_flowLayoutPanelHelp";
			// 
			// OptionControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._groupBoxHelp);
			resources.ApplyResources(this, "$this");
			this.Name = "OptionControl";
			this._groupBoxHelp.ResumeLayout(false);
			this._flowLayoutPanelHelp.ResumeLayout(false);
			this._flowLayoutPanelHelp.PerformLayout();
			this.ResumeLayout(false);

		}
		private System.Windows.Forms.GroupBox _groupBoxHelp;
		private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanelHelp;
		#endregion
	}
}
