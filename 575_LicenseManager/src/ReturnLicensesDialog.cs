/*
 * Lets the user enter a ticket ID and choose a license server, fetches that ticket's licenses from
 * the server, lists those that can be returned from the current container, and returns the checked
 * ones. Initialize must run first: it stores the container, shows it in the status strip and fills
 * the server combo box. A valid Load click copies the ticket ID and server URL into fields that
 * later reloads and returns reuse. Returning groups the checked licenses by firm code, makes one
 * container call per firm code, then reloads without the empty-list message.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LicenseManagement;
// The licence manager's licences; the dongle part (470) holds an ILicenseInfo too.
using ILicenseInfo = PELTELOR.ElreVia.LicenseManagement.ILicenseInfo;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.CodeMeter.Communication554;
using PELTELOR.ElreVia.Utilities;

namespace LicenseManager
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_license_manager.htm")]
	public partial class ReturnLicensesDialog : Form
	{
		/// <summary>
		/// Set only by Initialize; while it is null, LoadLicenses reports an error instead of
		/// querying.
		/// </summary>
		private PELTELOR.ElreVia.LicenseManagement.ILicenseContainer3 _container;
		/// <summary>
		/// Copied on each valid Load click, so editing the ticket box or server afterwards has no
		/// effect on returning until Load is clicked again.
		/// </summary>
		private string _stUrl, _stTicketId;

		public ReturnLicensesDialog()
		{
			InitializeComponent();
		}

		public void Initialize(PELTELOR.ElreVia.LicenseManagement.ILicenseContainer3 container, IEnumerable<ILicenseInfo> licensesOnDongle)
		{
			if (container == null)
				throw new ArgumentNullException("container");
			if (licensesOnDongle == null)
				throw new ArgumentNullException("licensesOnDongle");

			_container = container;
			
			_dongleStatusLabel.Text = _container.ToString();

			CollectLicenseServers(licensesOnDongle);
		}

		/// <summary>
		/// A selected LicenseServer entry supplies its Url; otherwise whatever text was typed into
		/// the combo box is used as the URL.
		/// </summary>
		string CurrentLicenseServer
		{
			get
			{
				LicenseServer server = _licenseServerComboBox.SelectedItem as LicenseServer;
				return server != null ? server.Url : _licenseServerComboBox.Text;
			}
		}

		/// <summary>
		/// The dictionary is keyed by company and keeps the first non-empty activation URL per
		/// company: licenses (A, ""), (A, u1), (A, u2) give A -&gt; u1.
		/// </summary>
		private void CollectLicenseServers(IEnumerable<ILicenseInfo> licenses)
		{
			Dictionary<string, string> urlToCompanyMap = new Dictionary<string, string>();
			if (licenses != null)
			{
				foreach (var license in licenses)
				{
					if (!urlToCompanyMap.ContainsKey(license.Company) &&
						!string.IsNullOrEmpty(license.ActivationUrl))
					{
						urlToCompanyMap[license.Company] = license.ActivationUrl;
					}
				}
			}
			foreach (var item in urlToCompanyMap)
			{
				_licenseServerComboBox.Items.Add(new LicenseServer(item.Key, item.Value));
			}
			// The combo box is sorted, so index 0 is the first entry in sorted order.
			if (_licenseServerComboBox.Items.Count > 0)
				_licenseServerComboBox.SelectedIndex = 0;
		}

		private void OnBnLoadLicensesClick(object sender, EventArgs e)
		{
			// An invalid ID only shows the error icon; the stored ID, URL and list stay as they
			// were.
			if (!LicenseHelper.IsValidTicketId(_ticketIdTextBox.Text))
			{
				_epTicketId.SetIconAlignment(_ticketIdTextBox, ErrorIconAlignment.MiddleLeft);
				_epTicketId.SetError(_ticketIdTextBox, Properties.Resources.InvalidTicketId);
				return;
			}
			else
				_epTicketId.Clear();

			_stTicketId = _ticketIdTextBox.Text;
			_stUrl = this.CurrentLicenseServer;
			
			LoadLicenses(true);
        }

		private void LoadLicenses(bool bShowMessageIfEmpty)
		{
			try
			{
				// Also reached when no server was selected or typed; the catch below turns it into
				// an error message.
				if (_container == null || string.IsNullOrEmpty(_stUrl))
				{
					throw new ArgumentException("Dialog has not been initalized, yet;");
				}

				_lvLicenses.Items.Clear();
				// The list is now empty, so the handler blanks every detail label.
				OnLvLicensesSelectedIndexChanged(this, EventArgs.Empty);
				Cursor.Current = Cursors.WaitCursor;
				// The communication manager is pointed at the stored URL before every ticket
				// query.
				CodeMeterWebCommunicationManager554.Initialize(_stUrl);
				ITicketInformation ticketInformation = CodeMeterWebCommunicationManager554.GetTicketInformation(_stTicketId);
				_lvLicenses.View = View.List;
				// A missing or temporarily blocked ticket leaves the list empty and shows the
				// no-ticket message.
				if (ticketInformation != null && !ticketInformation.TempBlocked)
				{
					FillLicenses(bShowMessageIfEmpty, ticketInformation);
				}
				else
				{
					Cursor.Current = Cursors.Default;
					APEnvironment.MessageService.Information(Properties.Resources.NoTicketFound, "NoTicketFound");
				}
			}
			catch(Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "ExceptionOnLoadLicenses");
			}
		}

		private void FillLicenses(bool bShowMessageIfEmpty, ITicketInformation ticketInformation)
		{
			foreach (ITicketLicense ticketLicense in ticketInformation.TicketLicenses)
			{
				if (ticketLicense.ReturnAllowed)
				{
					// The last entry in Activations is treated as the current activation; a
					// license is listed only if it cannot be activated and that activation's CmBox
					// serial matches this container's serial.
					if (!ticketLicense.CanBeActivated && (ticketLicense.Activations[ticketLicense.Activations.Count - 1].CmBoxSerial == _container.SerialNumber))
					{
						ListViewItem item = new ListViewItem(ticketLicense.Name);
						item.Tag = ticketLicense;
						_lvLicenses.Items.Add(item);
					}
				}
			}
			Cursor.Current = Cursors.Default;

			// The reload after a return passes false, so an emptied list shows no message.
			if (bShowMessageIfEmpty)
			{
				if (_lvLicenses.Items.Count == 0)
				{
					APEnvironment.MessageService.Information(Properties.Resources.NoLicensesFound, "NoLicensesFound");
				}
			}
		}

        /// <summary>
        /// Details are shown only for exactly one selected item; if reading the last activation
        /// fails, for example with no activations, only the activation fields are blanked.
        /// </summary>
        private void OnLvLicensesSelectedIndexChanged(object sender, EventArgs e)
		{
			if (_lvLicenses.SelectedItems.Count == 1)
			{
				ITicketLicense ticketLicense = _lvLicenses.SelectedItems[0].Tag as ITicketLicense;
				if (ticketLicense != null)
				{
					_lbName.Text = ticketLicense.Name;
					_lbNumberActivations.Text = ticketLicense.ActivationCountCurrent.ToString();
					_lbReturnAllowed.Text = ticketLicense.ReturnAllowed ? "Yes" : "No";
					_lbActivationType.Text = ticketLicense.ActivationType;

					try
					{
						ILicenseActivation activation = ticketLicense.Activations[ticketLicense.Activations.Count - 1];
						_lbActivationDate.Text = activation.ActivationDate;
						_lbFirmCode.Text = activation.FirmCode.ToString();
						_tbComment.Text = activation.Comment;
					}
					catch
					{
						_lbActivationDate.Text = String.Empty;
						_lbFirmCode.Text = String.Empty;
						_tbComment.Text = String.Empty;
					}
				}
			}
			else
			{
				_lbName.Text = String.Empty;
				_lbNumberActivations.Text = String.Empty;
				_lbReturnAllowed.Text = String.Empty;
				_lbActivationType.Text = String.Empty;
				_lbActivationDate.Text = String.Empty;
				_lbFirmCode.Text = String.Empty;
				_tbComment.Text = String.Empty;
			}
		}
			
		private void OnBtnReturnLicnesesClick(object sender, EventArgs e)
		{
			// Checked licenses with firm codes 10, 10 and 20 give two entries, 10 -> two IDs and
			// 20 -> one ID, hence two ReturnLicense calls.
			LDictionary<uint, LList<uint>> firmCodesToLicenseIds = new LDictionary<uint, LList<uint>>();

			Cursor.Current = Cursors.WaitCursor;
			try
			{
				foreach (ListViewItem item in _lvLicenses.CheckedItems)
				{
					ITicketLicense ticketLicense = item.Tag as ITicketLicense;
					if (ticketLicense != null)
					{
						try
						{
							// A failure reading or parsing one license's firm code is reported and
							// that license is skipped; the other licenses are still collected.
							uint firmCode = uint.Parse(ticketLicense.Activations[ticketLicense.Activations.Count - 1].FirmCode.ToString());
							LList<uint> list;
							if (firmCodesToLicenseIds.TryGetValue(firmCode, out list))
							{
								list.Add(ticketLicense.TicketLicenseId2);
							}
							else
							{
								list = new LList<uint> { ticketLicense.TicketLicenseId2 };
								firmCodesToLicenseIds[firmCode] = list;
							}
						}
						catch (Exception ex)
						{
							APEnvironment.MessageService.Error(String.Format("Loading activations failed. Reason:\r\n{0}", ex.Message), "LoadingActivationsFailed");
						}
					}
				}

				// An exception from any call stops the remaining groups and skips the success
				// message and the reload.
				foreach (var kvp in firmCodesToLicenseIds)
				{
					_container.ReturnLicense(_stTicketId, kvp.Key, _stUrl, kvp.Value);
				}

				APEnvironment.MessageService.Information(Properties.Resources.LicenseSuccessfullyReturned, "LicenseSuccessfullyReturned");
				LoadLicenses(false);
				Cursor.Current = Cursors.Default;
			}
			catch(Exception ex)
			{
				Cursor.Current = Cursors.Default;
				APEnvironment.MessageService.Error(ex.Message, "ExceptionOnOnBtnReturnLicnesesClick");
			}
		}

		private void OnLvLicensesItemChecked(object sender, ItemCheckedEventArgs e)
		{
			// The Return button is enabled only while at least one license is checked.
			_btnReturnLicenses.Enabled = (_lvLicenses.CheckedIndices.Count >= 1);
		}
	}
}
