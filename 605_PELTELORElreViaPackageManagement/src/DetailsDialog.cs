/*
 * Shows the details of one installed package in a fixed-size modal dialog with five tabs: general
 * information, license, log, read-me and signing certificate. Initialize must be called with an
 * installation context before the form loads, because OnLoad and the link handler read _context
 * without a null check. OnLoad fills the general tab and drops the read-me and certificate tabs
 * when the package or engine can't supply them. SetCertificateContent builds the signature text,
 * and the link label opens the package's HTML page outside the dialog.
 */
#region using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PackageManagement;

#endregion

namespace PELTELOR.ElreVia.PackageManagementUI
{
	/// <summary>
	/// Dialog showing the details of a package.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification = "/ No F1 help available")]
	public class DetailsDialog : Form
	{
		#region members

		/// <summary>
		/// Assigned only by Initialize and never null-checked, so it must be set before the form
		/// loads.
		/// </summary>
		private IPackageInstallationContext _context;
		private Font _boldFont;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox _certificateTextBox;
		private System.Windows.Forms.TabPage _certificateTab;
		private System.Windows.Forms.RichTextBox _richTextBox;
		private System.Windows.Forms.PictureBox _pictureBox;
		private System.Windows.Forms.Button _closeButton;
		private System.Windows.Forms.WebBrowser _webBrowser;
		private System.Windows.Forms.LinkLabel _moreLinkLabel;
		private System.Windows.Forms.TextBox _logTextBox;
		private System.Windows.Forms.TabPage _readMeTabPage;
		private System.Windows.Forms.RichTextBox _readMeRichTextBox;

		#endregion
		#region constructor
		/// <summary/>
		public DetailsDialog()
		{
			InitializeComponent();
			_boldFont = new Font(Font, FontStyle.Bold);
		}
		#endregion
		#region internal methods
		/// <summary>
		/// Stores the context that OnLoad and the link handler read; call it before showing the
		/// dialog.
		/// </summary>
		internal void Initialize(IPackageInstallationContext context)
		{
			_context = context;
		}
		#endregion
		#region protected methods

		/// <summary/>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Each field below is appended at the caret by setting SelectionFont and then
			// SelectedText, so the font set just before an insert decides how it is drawn: a bold
			// label line, then a regular value followed by a blank line.
			_richTextBox.Clear();

			// Name
			if (Common.GetLocalizedString(_context.Package.Name) != null)
			{
				_richTextBox.SelectionFont = _boldFont;
				_richTextBox.SelectedText = Properties.Resources.NameColon + "\n";
				_richTextBox.SelectionFont = Font;
				_richTextBox.SelectedText = Common.GetLocalizedString(_context.Package.Name) + "\n\n";
			}

			// Version
			_richTextBox.SelectionFont = _boldFont;
			_richTextBox.SelectedText = Properties.Resources.VersionColon + "\n";
			_richTextBox.SelectionFont = Font;
			_richTextBox.SelectedText = _context.Package.Version.ToString() + "\n\n";

			// Build
			if (_context.Package is IPackage5 && !String.IsNullOrEmpty((_context.Package as IPackage5).Build))
			{
				// Shown only for packages implementing IPackage5 whose Build is non-empty.
				_richTextBox.SelectionFont = _boldFont;
				_richTextBox.SelectedText = Properties.Resources.BuildColon + "\n";
				_richTextBox.SelectionFont = Font;
				_richTextBox.SelectedText = (_context.Package as IPackage5).Build + "\n\n";
			}

			// Package hash
			if (_context is IPackageInstallationContext6 && !String.IsNullOrEmpty((_context as IPackageInstallationContext6).PackageHash))
			{
				// The checksum needs a context implementing IPackageInstallationContext6 with a
				// non-empty hash.
				_richTextBox.SelectionFont = _boldFont;
				_richTextBox.SelectedText = Properties.Resources.ChecksumColon + "\n";
				_richTextBox.SelectionFont = Font;
				_richTextBox.SelectedText = (_context as IPackageInstallationContext6).PackageHash + "\n\n";
			}

			// Vendor
			if (Common.GetLocalizedString(_context.Package.Vendor) != null)
			{
				_richTextBox.SelectionFont = _boldFont;
				_richTextBox.SelectedText = Properties.Resources.VendorColon + "\n";
				_richTextBox.SelectionFont = Font;
				_richTextBox.SelectedText = Common.GetLocalizedString(_context.Package.Vendor) + "\n\n";
			}

			// Copyright
			if (Common.GetLocalizedString(_context.Package.Copyright) != null)
			{
				_richTextBox.SelectionFont = _boldFont;
				_richTextBox.SelectedText = Properties.Resources.CopyrightColon + "\n";
				_richTextBox.SelectionFont = Font;
				_richTextBox.SelectedText = Common.GetLocalizedString(_context.Package.Copyright) + "\n\n";
			}

			// Description
			if (Common.GetLocalizedString(_context.Package.Description) != null)
			{
				_richTextBox.SelectionFont = _boldFont;
				_richTextBox.SelectedText = Properties.Resources.DescriptionColon + "\n";
				_richTextBox.SelectionFont = Font;
				_richTextBox.SelectedText = Common.GetLocalizedString(_context.Package.Description) + "\n\n";
			}

			// Date
			_richTextBox.SelectionFont = _boldFont;
			_richTextBox.SelectedText = Properties.Resources.InstallationDateColon + "\n";
			_richTextBox.SelectionFont = Font;
			_richTextBox.SelectedText = _context.Timestamp.ToLongDateString() + " " + _context.Timestamp.ToShortTimeString() + "\n\n";

			// Icon
			_pictureBox.Image = null;
			if (_context.Package.Icon != null)
			{
				try
				{
					// Any failure converting the icon handle is swallowed, leaving the picture box
					// empty.
					_pictureBox.Image = Bitmap.FromHicon(_context.Package.Icon.Handle);
				}
				catch
				{
				}
			}

			// More Info
			_moreLinkLabel.Enabled = (_context.Package.Html != null);

			// License Agreement
			if (_context.Package.LicenseAgreement != null)
			{
				// The license file is shown from its extracted local path in the embedded browser,
				// which InitializeComponent sets up without a context menu, shortcuts,
				// drag-and-drop or script error prompts.
				_webBrowser.Navigate(_context.Package.LicenseAgreement.LocalizedPath.ExtractedLocalPath);
			}

			// Read Me
			if (_context.Package is IPackage2)
			{
				IPackage2 package2 = (IPackage2) _context.Package;
				if (package2.ReadMe != null)
				{
					// Only the exact extensions ".rtf" and ".txt" are loaded; a read-me with any
					// other extension, such as ".RTF", leaves the tab visible but empty.
					if (Path.GetExtension(package2.ReadMe.LocalizedPath.ExtractedLocalPath) == ".rtf")
					{
						_readMeRichTextBox.LoadFile(package2.ReadMe.LocalizedPath.ExtractedLocalPath, RichTextBoxStreamType.RichText);
					}
					else if (Path.GetExtension(package2.ReadMe.LocalizedPath.ExtractedLocalPath) == ".txt")
					{
						_readMeRichTextBox.LoadFile(package2.ReadMe.LocalizedPath.ExtractedLocalPath, RichTextBoxStreamType.PlainText);
					}
				}
				else
				{
					// Removing the page from its parent's Controls hides the tab.
					_readMeTabPage.Parent.Controls.Remove(_readMeTabPage);
				}
			}
			else
			{
				_readMeTabPage.Parent.Controls.Remove(_readMeTabPage);
			}

			// The certificate tab needs an engine implementing IPackageEngine16; otherwise it is
			// removed.
			IPackageEngine16 packageEngine16 = APEnvironment.PackageEngine as IPackageEngine16;

			if (packageEngine16 != null)
			{
				SetCertificateContent(packageEngine16);
			}
			else
			{
				_certificateTab.Parent.Controls.Remove(_certificateTab); 
			}

			// Log
			_logTextBox.Text = _context.Log;
		}

		private void SetCertificateContent(IPackageEngine16 packageEngine16)
		{	
			try
			{
				// Any exception in this block, including from the cast or the verification call,
				// is caught below, and the tab then shows a generic error text instead of being
				// removed.
				IPackageSignatureData signatureData = ((IPackageEngine15)packageEngine16).GetPackageSignatureInfo(_context.Package.Id, _context.Package.Version);

				X509Certificate2 signingCertificate;
				DateTime stampTime;
				X509Certificate2 timestampCertificate;
				// Only the verification result is used here; the returned certificates and stamp
				// time are ignored.
				string verificationState = Common.VerificationState(packageEngine16.VerifyInstalledPackage(_context.Package.Id, _context.Package.Version, out signingCertificate, out stampTime, out timestampCertificate));
				
				string certsAndTimestampCreated = Common.CreateCertsAndTimeStamp(signatureData);

				// Without certificate or timestamp text the tab is removed, even though a
				// verification state was computed.
				if (!string.IsNullOrEmpty(certsAndTimestampCreated))
				{
					StringBuilder signInfo = new StringBuilder();
					signInfo.AppendLine(verificationState);
					signInfo.AppendLine();
					signInfo.AppendLine(certsAndTimestampCreated);
					_certificateTextBox.Text = signInfo.ToString();
				}
				else
				{
					_certificateTab.Parent.Controls.Remove(_certificateTab);
				}
			}
			catch
			{
				_certificateTextBox.Text = Properties.Resources.SignInfo_UnknownError;
			}
		}

		private void _moreLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Repeats the check that set Enabled in OnLoad.
			if (_context.Package.Html == null)
			{
				return;
			}

			try
			{
				// The extracted local path is turned into a URI string and started as a process;
				// any failure is reported through the message service, not thrown.
				System.Diagnostics.Process.Start(new Uri(_context.Package.Html.LocalizedPath.ExtractedLocalPath).ToString());
			}
			catch (Exception exc)
			{
				APEnvironment.Engine.MessageService.Error(exc.Message);
			}
		}

		/// <summary/>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
		#region private methods

		/// <summary>
		/// Only the read-me and certificate pages are kept in fields, because OnLoad must remove
		/// them from the tab control. The close button is both accept and cancel button with
		/// DialogResult OK, so Enter and Escape both close the dialog.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetailsDialog));
			this._moreLinkLabel = new System.Windows.Forms.LinkLabel();
			this._richTextBox = new System.Windows.Forms.RichTextBox();
			this._pictureBox = new System.Windows.Forms.PictureBox();
			this._webBrowser = new System.Windows.Forms.WebBrowser();
			this._logTextBox = new System.Windows.Forms.TextBox();
			this._readMeTabPage = new System.Windows.Forms.TabPage();
			this._readMeRichTextBox = new System.Windows.Forms.RichTextBox();
			this._certificateTab = new System.Windows.Forms.TabPage();
			this._certificateTextBox = new System.Windows.Forms.TextBox();
			this._closeButton = new System.Windows.Forms.Button();
			System.Windows.Forms.TabControl tabControl1 = new System.Windows.Forms.TabControl();
			System.Windows.Forms.TabPage tabPage1 = new System.Windows.Forms.TabPage();
			System.Windows.Forms.TabPage tabPage2 = new System.Windows.Forms.TabPage();
			System.Windows.Forms.TabPage tabPage3 = new System.Windows.Forms.TabPage();
			tabControl1.SuspendLayout();
			tabPage1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
			tabPage2.SuspendLayout();
			tabPage3.SuspendLayout();
			this._readMeTabPage.SuspendLayout();
			this._certificateTab.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			tabControl1.Controls.Add(tabPage1);
			tabControl1.Controls.Add(tabPage2);
			tabControl1.Controls.Add(tabPage3);
			tabControl1.Controls.Add(this._readMeTabPage);
			tabControl1.Controls.Add(this._certificateTab);
			resources.ApplyResources(tabControl1, "tabControl1");
			tabControl1.Name = "tabControl1";
			tabControl1.SelectedIndex = 0;
			// 
			// tabPage1
			// 
			tabPage1.Controls.Add(this._moreLinkLabel);
			tabPage1.Controls.Add(this._richTextBox);
			tabPage1.Controls.Add(this._pictureBox);
			resources.ApplyResources(tabPage1, "tabPage1");
			tabPage1.Name = "tabPage1";
			tabPage1.UseVisualStyleBackColor = true;
			// 
			// _moreLinkLabel
			// 
			resources.ApplyResources(this._moreLinkLabel, "_moreLinkLabel");
			this._moreLinkLabel.Name = "_moreLinkLabel";
			this._moreLinkLabel.TabStop = true;
			this._moreLinkLabel.VisitedLinkColor = System.Drawing.Color.Blue;
			this._moreLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._moreLinkLabel_LinkClicked);
			// 
			// _richTextBox
			// 
			this._richTextBox.BackColor = System.Drawing.Color.White;
			this._richTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this._richTextBox, "_richTextBox");
			this._richTextBox.Name = "_richTextBox";
			// 
			// _pictureBox
			// 
			resources.ApplyResources(this._pictureBox, "_pictureBox");
			this._pictureBox.Name = "_pictureBox";
			this._pictureBox.TabStop = false;
			// 
			// tabPage2
			// 
			tabPage2.Controls.Add(this._webBrowser);
			resources.ApplyResources(tabPage2, "tabPage2");
			tabPage2.Name = "tabPage2";
			tabPage2.UseVisualStyleBackColor = true;
			// 
			// _webBrowser
			// 
			this._webBrowser.AllowNavigation = false;
			this._webBrowser.AllowWebBrowserDrop = false;
			this._webBrowser.IsWebBrowserContextMenuEnabled = false;
			resources.ApplyResources(this._webBrowser, "_webBrowser");
			this._webBrowser.Name = "_webBrowser";
			this._webBrowser.ScriptErrorsSuppressed = true;
			this._webBrowser.WebBrowserShortcutsEnabled = false;
			// 
			// tabPage3
			// 
			tabPage3.Controls.Add(this._logTextBox);
			resources.ApplyResources(tabPage3, "tabPage3");
			tabPage3.Name = "tabPage3";
			tabPage3.UseVisualStyleBackColor = true;
			// 
			// _logTextBox
			// 
			resources.ApplyResources(this._logTextBox, "_logTextBox");
			this._logTextBox.Name = "_logTextBox";
			this._logTextBox.ReadOnly = true;
			// 
			// _readMeTabPage
			// 
			this._readMeTabPage.Controls.Add(this._readMeRichTextBox);
			resources.ApplyResources(this._readMeTabPage, "_readMeTabPage");
			this._readMeTabPage.Name = "_readMeTabPage";
			this._readMeTabPage.UseVisualStyleBackColor = true;
			// 
			// _readMeRichTextBox
			// 
			this._readMeRichTextBox.BackColor = System.Drawing.Color.White;
			this._readMeRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this._readMeRichTextBox, "_readMeRichTextBox");
			this._readMeRichTextBox.Name = "_readMeRichTextBox";
			this._readMeRichTextBox.ReadOnly = true;
			// 
			// _certificateTab
			// 
			this._certificateTab.Controls.Add(this._certificateTextBox);
			resources.ApplyResources(this._certificateTab, "_certificateTab");
			this._certificateTab.Name = "_certificateTab";
			this._certificateTab.UseVisualStyleBackColor = true;
			// 
			// _certificateTextBox
			// 
			resources.ApplyResources(this._certificateTextBox, "_certificateTextBox");
			this._certificateTextBox.Name = "_certificateTextBox";
			this._certificateTextBox.ReadOnly = true;
			// 
			// _closeButton
			// 
			this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._closeButton, "_closeButton");
			this._closeButton.Name = "_closeButton";
			this._closeButton.UseVisualStyleBackColor = true;
			// 
			// DetailsDialog
			// 
			this.AcceptButton = this._closeButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._closeButton;
			this.Controls.Add(this._closeButton);
			this.Controls.Add(tabControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DetailsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			tabControl1.ResumeLayout(false);
			tabPage1.ResumeLayout(false);
			tabPage1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
			tabPage2.ResumeLayout(false);
			tabPage3.ResumeLayout(false);
			tabPage3.PerformLayout();
			this._readMeTabPage.ResumeLayout(false);
			this._certificateTab.ResumeLayout(false);
			this._certificateTab.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
