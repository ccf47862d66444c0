/*
 * Implements a Windows Forms dialog for returning licenses: the user enters a ticket id and picks
 * a license server, sees the ticket's licenses whose latest activation is on the given dongle, and
 * returns the checked ones. After construction, Initialize must be called to store the dongle and
 * fill the server list. A Load click validates the ticket id, copies the ticket id and server URL
 * into fields, and queries the server. A Return click groups the checked licenses by firm code,
 * sends one return request per group and then reloads the list. Failures on either path are shown
 * in a message box instead of propagating. A generated resource class at the end looks up
 * localized error strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.MessageBoxes;
using PELTELOR.ElreVia.Utilities;
using Properties = PELTELOR.ElreVia.CodeMeter.Properties;

namespace PELTELOR.ElreVia.CodeMeter
{
	/// <summary>
	/// Initialize must run before Load or Return is clicked; until then _dongle is null and
	/// LoadLicenses reports that the dialog is not initialized.
	/// </summary>
	public class ReturnLicensesDialog : System.Windows.Forms.Form
	{
		#region Instance Fields
		/// <summary>
		/// Set only by Initialize; its DongleInfo.SerialNumber decides which licenses are listed.
		/// </summary>
		private DongleItem _dongle = null;
		/// <summary>
		/// Base server URL captured at the last valid Load click rather than read live from the
		/// combo box, so returns go to the server the list was loaded from even if the combo box
		/// has since changed.
		/// </summary>
		private string _stUrl = String.Empty;
		private System.Windows.Forms.MaskedTextBox _ticketIdTextBox;
		private System.Windows.Forms.Button _btnLoadLicenses;
		private System.Windows.Forms.GroupBox _gbLicenses;
		private System.Windows.Forms.ErrorProvider _epTicketId;
		private System.Windows.Forms.StatusStrip _statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel _dongleStatusLabel;
		private System.Windows.Forms.ListView _lvLicenses;
		private System.Windows.Forms.Label _lbActivationDate;
		private System.Windows.Forms.Label _lbActivationType;
		private System.Windows.Forms.Label _lbReturnAllowed;
		private System.Windows.Forms.Label _lbNumberActivations;
		private System.Windows.Forms.Label _lbName;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button _btnOk;
		private System.Windows.Forms.Button _btnReturnLicenses;
		/// <summary>
		/// Captured together with _stUrl at the last valid Load click and reused by the return
		/// requests.
		/// </summary>
		private string _stTicketId = String.Empty;
		private System.Windows.Forms.Label _lbFirmCode;
		private System.Windows.Forms.TextBox _tbComment;
		private System.Windows.Forms.Label label7;
		private ComboBox _licenseServerComboBox;

		/// <summary>
		/// Owns the ErrorProvider; disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Constructor
		public ReturnLicensesDialog()
		{
			this.InitializeComponent();
		}
		#endregion

		#region Instance Methods / Properties
		/// <summary>
		/// Both arguments are required and each null throws ArgumentNullException. Servers are
		/// added to the combo box without clearing it first.
		/// </summary>
		public void Initialize(DongleItem dongle, IList<ILicenseInfo> licensesOnDongle)
		{
			if (dongle == null)
				throw new ArgumentNullException("dongle");
			if (licensesOnDongle == null)
				throw new ArgumentNullException("licensesOnDongle");

			_dongle = dongle;
			_dongleStatusLabel.Text = _dongle.ToString();
			CollectLicenseServers(licensesOnDongle);
		}

		/// <summary>
		/// Prefers the Url of a selected LicenseServer; if nothing is selected, for example because
		/// the user typed into the box, the typed text is used as the URL unchanged.
		/// </summary>
		private string CurrentLicenseServer
		{
			get
			{
				LicenseServer server = _licenseServerComboBox.SelectedItem as LicenseServer;
				if (server != null)
					return server.Url;
				return _licenseServerComboBox.Text;
			}
		}

		/// <summary>
		/// Keeps the first non-empty activation URL seen per company. Licenses with an empty URL
		/// are skipped without claiming their company, so for X "", then X "u1", then X "u2",
		/// company X maps to "u1". The combo box is Sorted, so index 0 is the first entry by
		/// display text, not the first company found.
		/// </summary>
		private void CollectLicenseServers(IList<ILicenseInfo> licenses)
		{
			Dictionary<string, string> dbServerUrls = new Dictionary<string, string>();

			if (licenses != null)
			{
				foreach (var license in licenses)
				{
					if (!dbServerUrls.ContainsKey(license.Company) &&
						!string.IsNullOrEmpty(license.ActivationUrl))
						dbServerUrls[license.Company] = license.ActivationUrl;
				}
			}

			foreach (var server in dbServerUrls)
			{
				_licenseServerComboBox.Items.Add(new LicenseServer(server.Key, server.Value));
			}

			if (_licenseServerComboBox.Items.Count > 0)
				_licenseServerComboBox.SelectedIndex = 0;
		}

		private void OnBnLoadLicensesClick(object sender, System.EventArgs e)
		{
			// On an invalid id the error icon is shown and the previously captured ticket id and
			// URL are kept.
			if (!this.IsValidTicketId(_ticketIdTextBox.Text))
			{
				_epTicketId.SetIconAlignment(_ticketIdTextBox, ErrorIconAlignment.MiddleLeft);
				_epTicketId.SetError(_ticketIdTextBox, Properties.Resources.InvalidTicketId);
				return;
			}

			_epTicketId.Clear();
			_stTicketId = _ticketIdTextBox.Text;
			_stUrl = CurrentLicenseServer;

			this.LoadLicenses(bShowMessageIfEmpty:true);
		}

		/// <summary>
		/// Accepts exactly five groups of five letters or digits joined by hyphens at indexes 5,
		/// 11, 17 and 23, so the length is 5*5+4 = 29. The length test comes first, so
		/// short-circuiting keeps every index in range. Char.IsLetterOrDigit also accepts non-ASCII
		/// letters and digits.
		/// </summary>
		private bool IsValidTicketId(string stTicketId)
		{
			return (stTicketId.Length == 29 &&
					Char.IsLetterOrDigit(stTicketId[0]) &&
					Char.IsLetterOrDigit(stTicketId[1]) &&
					Char.IsLetterOrDigit(stTicketId[2]) &&
					Char.IsLetterOrDigit(stTicketId[3]) &&
					Char.IsLetterOrDigit(stTicketId[4]) &&
					stTicketId[5] == '-' &&
					Char.IsLetterOrDigit(stTicketId[6]) &&
					Char.IsLetterOrDigit(stTicketId[7]) &&
					Char.IsLetterOrDigit(stTicketId[8]) &&
					Char.IsLetterOrDigit(stTicketId[9]) &&
					Char.IsLetterOrDigit(stTicketId[10]) &&
					stTicketId[11] == '-' &&
					Char.IsLetterOrDigit(stTicketId[12]) &&
					Char.IsLetterOrDigit(stTicketId[13]) &&
					Char.IsLetterOrDigit(stTicketId[14]) &&
					Char.IsLetterOrDigit(stTicketId[15]) &&
					Char.IsLetterOrDigit(stTicketId[16]) &&
					stTicketId[17] == '-' &&
					Char.IsLetterOrDigit(stTicketId[18]) &&
					Char.IsLetterOrDigit(stTicketId[19]) &&
					Char.IsLetterOrDigit(stTicketId[20]) &&
					Char.IsLetterOrDigit(stTicketId[21]) &&
					Char.IsLetterOrDigit(stTicketId[22]) &&
					stTicketId[23] == '-' &&
					Char.IsLetterOrDigit(stTicketId[24]) &&
					Char.IsLetterOrDigit(stTicketId[25]) &&
					Char.IsLetterOrDigit(stTicketId[26]) &&
					Char.IsLetterOrDigit(stTicketId[27]) &&
					Char.IsLetterOrDigit(stTicketId[28]));
		}

		/// <summary>
		/// When bShowMessageIfEmpty is false, an empty result shows no message; the return handler
		/// uses this after it reloads the list.
		/// </summary>
		private void LoadLicenses(bool bShowMessageIfEmpty)
		{
			try
			{
				if (_dongle == null || string.IsNullOrEmpty(_stUrl))
				{
					throw new Exception("Dialog has not been initalized, yet;");
				}

				_lvLicenses.Items.Clear();
				// With the list now empty there is no selection, so calling the handler directly
				// clears every detail field.
				this.OnLvLicensesSelectedIndexChanged(this, EventArgs.Empty);

				Cursor.Current = Cursors.WaitCursor;

				// The gateway path is appended directly to the base URL, so the base is expected
				// without a trailing slash.
				string stUrl = _stUrl + "/gateways/getTicketInformation.php";
				string stServerResponse;
				ITicketInformation ticketInfo = CodeMeterWeb.GetTicketInformation(_stTicketId, stUrl, out stServerResponse);

				if (ticketInfo == null)
				{
					// A null ticket is reported using the server's raw response text as the error
					// message.
					throw new Exception(stServerResponse);
				}

				// Switches the list to List view, overriding the Details view set in
				// InitializeComponent.
				this._lvLicenses.View = View.List;
				if (ticketInfo != null && !ticketInfo.TempBlocked)
				{
					foreach (ITicketLicense license in ticketInfo.TicketLicenses)
					{
						// The last entry of Activations is treated as the current activation. A
						// license is listed only if it may be returned, cannot be activated now,
						// and that last activation is on this dongle.
						if (license.ReturnAllowed &&
							!license.CanBeActivated &&
							license.Activations[license.Activations.Count - 1].CmBoxSerial == _dongle.DongleInfo.SerialNumber)
						{
							ListViewItem item = new ListViewItem(license.Name);
							// The license object is kept in Tag so the selection and return
							// handlers can recover it from the row.
							item.Tag = license;
							_lvLicenses.Items.Add(item);
						}
					}

					Cursor.Current = Cursors.Default;

					if (bShowMessageIfEmpty && _lvLicenses.Items.Count == 0)
						DisplayMessage.Information(Properties.Resources.NoLicensesFound);
				}
				else
				{
					Cursor.Current = Cursors.Default;
					DisplayMessage.Information(Properties.Resources.NoTicketFound);
				}
			}
			catch (Exception ex)
			{
				DisplayMessage.Error(ex.Message);
			}
		}

		/// <summary>
		/// MultiSelect is off, so at most one item is selected. With no selection, every detail
		/// field is cleared. An item whose Tag is not an ITicketLicense leaves the fields
		/// unchanged.
		/// </summary>
		private void OnLvLicensesSelectedIndexChanged(object sender, System.EventArgs e)
		{
			ListView.SelectedListViewItemCollection shownLicences = _lvLicenses.SelectedItems;

			if (shownLicences.Count == 1)
			{
				ITicketLicense bla = shownLicences[0].Tag as ITicketLicense;
				if (bla != null)
				{
					this._lbName.Text = bla.Name;
					this._lbNumberActivations.Text = bla.ActivationCountCurrent.ToString();
					this._lbReturnAllowed.Text = bla.ReturnAllowed ? "Yes" : "No";
					this._lbActivationType.Text = bla.ActivationType;

					try
					{
						// If reading the last activation fails, only the activation fields are
						// blanked; name, count, return flag and type stay filled.
						ILicenseActivation activationInformation = bla.Activations[bla.Activations.Count - 1];
						this._lbActivationDate.Text = activationInformation.ActivationDate;
						this._lbFirmCode.Text = activationInformation.FirmCode.ToString();
						this._tbComment.Text = activationInformation.Comment;
					}
					catch
					{
						this._lbActivationDate.Text = String.Empty;
						this._lbFirmCode.Text = String.Empty;
						this._tbComment.Text = String.Empty;
					}
				}
			}
			else
			{
				this._lbName.Text = String.Empty;
				this._lbNumberActivations.Text = String.Empty;
				this._lbReturnAllowed.Text = String.Empty;
				this._lbActivationType.Text = String.Empty;
				this._lbActivationDate.Text = String.Empty;
				this._lbFirmCode.Text = String.Empty;
				this._tbComment.Text = String.Empty;
			}
		}

		/// <summary>
		/// Works on checked items, not the selected item. Firm codes are compared as uint parsed
		/// from their text. For example, checked licenses 7 and 9 on firm code 10 and license 4 on
		/// firm code 20 produce two calls: 10 with [7, 9] and 20 with [4]. A license whose firm
		/// code does not parse is skipped alone.
		/// </summary>
		private void OnBtnReturnLicnesesClick(object sender, System.EventArgs e)
		{
			var firmCodes2TicketIds = new LDictionary<uint, LList<int>>();
			Cursor.Current = Cursors.WaitCursor;

			try
			{
				foreach (ListViewItem checkedItem in _lvLicenses.CheckedItems)
				{
					ITicketLicense lic = checkedItem.Tag as ITicketLicense;

					if (lic != null)
					{
						try
						{
							uint licFirmCode = uint.Parse(lic.Activations[lic.Activations.Count - 1].FirmCode.ToString());
							LList<int> ids = null;
							if (firmCodes2TicketIds.TryGetValue(licFirmCode, out ids))
							{
								ids.Add(lic.TicketLicenseId);
							}
							else
							{
								ids = new LList<int>();
								ids.Add(lic.TicketLicenseId);
								firmCodes2TicketIds[licFirmCode] = ids;
							}
						}
						catch
						{
							// This case should never ever happen. If it still does, we do not  want to stop execution ...
							continue;
						}
					}
				}

				foreach (var entry in firmCodes2TicketIds)
				{
					// A null or empty result means success; any other text aborts the remaining
					// groups. Groups already returned stay returned, and the list is not reloaded
					// in that case.
					string stReturn = CodeMeterDongle.ReturnLicense(_stTicketId, entry.Key, _stUrl, entry.Value, _dongle.DongleInfo);
					if (!string.IsNullOrEmpty(stReturn))
					{
						throw new Exception(stReturn);
					}
				}
				
				// Reached only after every firm code group has been returned successfully.
				DisplayMessage.Information(Properties.Resources.LicenseSuccessfullyReturned);
				// After succesfully returning a license, we now reload for the sake of correctness

				this.LoadLicenses(bShowMessageIfEmpty:false);
				Cursor.Current = Cursors.Default;
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				DisplayMessage.Error(ex.Message);
			}
		}

		/// <summary>
		/// Keeps the Return button enabled only while at least one row is checked.
		/// </summary>
		private void OnLvLicensesItemChecked(object sender, ItemCheckedEventArgs e)
		{
			_btnReturnLicenses.Enabled = _lvLicenses.CheckedIndices.Count >= 1;
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Releases the designer components container, which includes the ErrorProvider.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Sets up the controls and takes their layout and text from the form's resources. The Ok
		/// button is both AcceptButton and CancelButton and has DialogResult.Cancel, so Enter and
		/// Esc both close the dialog with Cancel. The list has checkboxes and allows a single
		/// selection.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.Label label6;
			System.Windows.Forms.Label label1;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReturnLicensesDialog));
			this._ticketIdTextBox = new System.Windows.Forms.MaskedTextBox();
			this._btnLoadLicenses = new System.Windows.Forms.Button();
			this._gbLicenses = new System.Windows.Forms.GroupBox();
			this._tbComment = new System.Windows.Forms.TextBox();
			this._lbFirmCode = new System.Windows.Forms.Label();
			this._lbActivationDate = new System.Windows.Forms.Label();
			this._lbActivationType = new System.Windows.Forms.Label();
			this._lbReturnAllowed = new System.Windows.Forms.Label();
			this._lbNumberActivations = new System.Windows.Forms.Label();
			this._lbName = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._lvLicenses = new System.Windows.Forms.ListView();
			this._epTicketId = new System.Windows.Forms.ErrorProvider(this.components);
			this._statusStrip = new System.Windows.Forms.StatusStrip();
			this._dongleStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this._btnReturnLicenses = new System.Windows.Forms.Button();
			this._btnOk = new System.Windows.Forms.Button();
			this._licenseServerComboBox = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			label6 = new System.Windows.Forms.Label();
			label1 = new System.Windows.Forms.Label();
			this._gbLicenses.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._epTicketId)).BeginInit();
			this._statusStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// label6
			// 
			resources.ApplyResources(label6, "label6");
			label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
			label6.Name = "label6";
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			label1.Name = "label1";
			// 
			// _ticketIdTextBox
			// 
			resources.ApplyResources(this._ticketIdTextBox, "_ticketIdTextBox");
			this._ticketIdTextBox.Name = "_ticketIdTextBox";
			// 
			// _btnLoadLicenses
			// 
			resources.ApplyResources(this._btnLoadLicenses, "_btnLoadLicenses");
			this._btnLoadLicenses.Name = "_btnLoadLicenses";
			this._btnLoadLicenses.UseVisualStyleBackColor = true;
			this._btnLoadLicenses.Click += new System.EventHandler(this.OnBnLoadLicensesClick);
			// 
			// _gbLicenses
			// 
			this._gbLicenses.Controls.Add(this._tbComment);
			this._gbLicenses.Controls.Add(this._lbFirmCode);
			this._gbLicenses.Controls.Add(this._lbActivationDate);
			this._gbLicenses.Controls.Add(this._lbActivationType);
			this._gbLicenses.Controls.Add(this._lbReturnAllowed);
			this._gbLicenses.Controls.Add(this._lbNumberActivations);
			this._gbLicenses.Controls.Add(this._lbName);
			this._gbLicenses.Controls.Add(this.label11);
			this._gbLicenses.Controls.Add(this.label10);
			this._gbLicenses.Controls.Add(this.label9);
			this._gbLicenses.Controls.Add(this.label5);
			this._gbLicenses.Controls.Add(this.label4);
			this._gbLicenses.Controls.Add(this.label3);
			this._gbLicenses.Controls.Add(this.label2);
			this._gbLicenses.Controls.Add(this._lvLicenses);
			resources.ApplyResources(this._gbLicenses, "_gbLicenses");
			this._gbLicenses.Name = "_gbLicenses";
			this._gbLicenses.TabStop = false;
			// 
			// _tbComment
			// 
			resources.ApplyResources(this._tbComment, "_tbComment");
			this._tbComment.Name = "_tbComment";
			this._tbComment.ReadOnly = true;
			// 
			// _lbFirmCode
			// 
			resources.ApplyResources(this._lbFirmCode, "_lbFirmCode");
			this._lbFirmCode.Name = "_lbFirmCode";
			// 
			// _lbActivationDate
			// 
			resources.ApplyResources(this._lbActivationDate, "_lbActivationDate");
			this._lbActivationDate.Name = "_lbActivationDate";
			// 
			// _lbActivationType
			// 
			resources.ApplyResources(this._lbActivationType, "_lbActivationType");
			this._lbActivationType.Name = "_lbActivationType";
			// 
			// _lbReturnAllowed
			// 
			resources.ApplyResources(this._lbReturnAllowed, "_lbReturnAllowed");
			this._lbReturnAllowed.Name = "_lbReturnAllowed";
			// 
			// _lbNumberActivations
			// 
			resources.ApplyResources(this._lbNumberActivations, "_lbNumberActivations");
			this._lbNumberActivations.Name = "_lbNumberActivations";
			// 
			// _lbName
			// 
			resources.ApplyResources(this._lbName, "_lbName");
			this._lbName.Name = "_lbName";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _lvLicenses
			// 
			this._lvLicenses.CheckBoxes = true;
			this._lvLicenses.FullRowSelect = true;
			resources.ApplyResources(this._lvLicenses, "_lvLicenses");
			this._lvLicenses.MultiSelect = false;
			this._lvLicenses.Name = "_lvLicenses";
			this._lvLicenses.UseCompatibleStateImageBehavior = false;
			this._lvLicenses.View = System.Windows.Forms.View.Details;
			this._lvLicenses.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnLvLicensesItemChecked);
			this._lvLicenses.SelectedIndexChanged += new System.EventHandler(this.OnLvLicensesSelectedIndexChanged);
			// 
			// _epTicketId
			// 
			this._epTicketId.ContainerControl = this;
			// 
			// _statusStrip
			// 
			this._statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._dongleStatusLabel});
			resources.ApplyResources(this._statusStrip, "_statusStrip");
			this._statusStrip.Name = "_statusStrip";
			this._statusStrip.SizingGrip = false;
			// 
			// _dongleStatusLabel
			// 
			this._dongleStatusLabel.Name = "_dongleStatusLabel";
			resources.ApplyResources(this._dongleStatusLabel, "_dongleStatusLabel");
			// 
			// _btnReturnLicenses
			// 
			resources.ApplyResources(this._btnReturnLicenses, "_btnReturnLicenses");
			this._btnReturnLicenses.Name = "_btnReturnLicenses";
			this._btnReturnLicenses.UseVisualStyleBackColor = true;
			this._btnReturnLicenses.Click += new System.EventHandler(this.OnBtnReturnLicnesesClick);
			// 
			// _btnOk
			// 
			this._btnOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._btnOk, "_btnOk");
			this._btnOk.Name = "_btnOk";
			this._btnOk.UseVisualStyleBackColor = true;
			// 
			// _licenseServerComboBox
			// 
			resources.ApplyResources(this._licenseServerComboBox, "_licenseServerComboBox");
			this._licenseServerComboBox.FormattingEnabled = true;
			this._licenseServerComboBox.Name = "_licenseServerComboBox";
			this._licenseServerComboBox.Sorted = true;
			// 
			// label7
			// 
			this.label7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// ReturnLicensesDialog
			// 
			this.AcceptButton = this._btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btnOk;
			this.Controls.Add(this.label7);
			this.Controls.Add(this._licenseServerComboBox);
			this.Controls.Add(label1);
			this.Controls.Add(this._btnOk);
			this.Controls.Add(this._btnReturnLicenses);
			this.Controls.Add(this._statusStrip);
			this.Controls.Add(this._gbLicenses);
			this.Controls.Add(this._btnLoadLicenses);
			this.Controls.Add(label6);
			this.Controls.Add(this._ticketIdTextBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReturnLicensesDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this._gbLicenses.ResumeLayout(false);
			this._gbLicenses.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._epTicketId)).EndInit();
			this._statusStrip.ResumeLayout(false);
			this._statusStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}

	#region Resources

	/// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // This class was auto-generated by the StronglyTypedResourceBuilder
    // class via a tool like ResGen or Visual Studio.
    // To add or remove a member, edit your .ResX file then rerun ResGen
    // with the /str option, or rebuild your VS project.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        /// <summary>
        /// Created on first access of ResourceManager and cached afterwards.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null by default, in which case lookups use the current thread's UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Creates the manager only once; later calls return the cached instance.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.CodeMeter.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Installation of license failed ({0}).
        ///.
        /// </summary>
        internal static string LicenseInstallationFailed {
            get {
                // Each string property reads its key through the shared ResourceManager with the
                // culture set in Culture.
                return ResourceManager.GetString("LicenseInstallationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error on server.
        ///.
        /// </summary>
        internal static string Error_ServerError {
            get {
                return ResourceManager.GetString("Error_ServerError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server not found.
        ///.
        /// </summary>
        internal static string Error_ServerNotFound {
            get {
                return ResourceManager.GetString("Error_ServerNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service/Server temporarily unreachable.
        ///.
        /// </summary>
        internal static string Error_TemporarilyUnreachable {
            get {
                return ResourceManager.GetString("Error_TemporarilyUnreachable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown error.
        ///.
        /// </summary>
        internal static string Error_UnknownError {
            get {
                return ResourceManager.GetString("Error_UnknownError", resourceCulture);
            }
        }
    }
	
	#endregion
}
