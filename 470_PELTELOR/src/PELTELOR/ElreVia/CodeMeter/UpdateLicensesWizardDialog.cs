/*
 * A wizard dialog that updates the licenses on one dongle in one of three ways: activating a
 * ticket ID against a license server, writing a request (context) file for a chosen firm code, or
 * installing an update file. Initialize must run before the form loads. OnLoad fills the server
 * and vendor combo boxes from the supplied license infos. Page order is not fixed:
 * CalculateVisibleWizardPages builds the page list from the chosen radio button and from
 * _licenseToId. UpdatePageSequence turns that list into the Back, Next and Finish targets and
 * button states. OnNextClick, OnBackClick and OnFinishClick check input and do the dongle and
 * server work before each move.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.MessageBoxes;
using PELTELOR.ElreVia.ControlsContrib.Controls;
using PELTELOR.ElreVia.ControlsContrib.Forms;
using PELTELOR.ElreVia.CodeMeter.Properties;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.CodeMeter
{
	public class UpdateLicensesWizardDialog : WizardDialog
	{
		#region Fields

		/// <summary>
		/// Copy of the license infos passed to Initialize, or null. It feeds the server list, the
		/// vendor list and AvailableFirmCodes.
		/// </summary>
		ILicenseInfo[] _licenseInfos;
		CodeMeterDongleInfo _dongleInfo;
		string _stDefaultLicenseServer = String.Empty;
		/// <summary>
		/// Navigation targets computed by UpdatePageSequence from the current visible page list. A
		/// value is null where no page exists in that direction.
		/// </summary>
		WizardPage _previousPage;
		WizardPage _nextPage;
		/// <summary>
		/// Firm codes used by AvailableFirmCodes only when _licenseInfos yields none.
		/// </summary>
		IEnumerable<uint> _defaultFirmcodes;

		LDictionary<string, int> _licenseToId;	// Necessary for filling the selection tree
		bool _bDuringRefill;					// Avoid re-entrance during refilling of _lvLicenses list
		/// <summary>
		/// Passed through to CodeMeterWebCommunicationManager.Initialize when activation starts.
		/// </summary>
		TempFilenameCallback _callback;

		#endregion
		#region Ctor

		public UpdateLicensesWizardDialog()
		{
			InitializeComponent();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Must be called before the dialog is shown, because OnLoad reads _dongleInfo.DisplayName.
		/// A null or empty server keeps the empty default, and no "Default" server entry is then
		/// offered.
		/// </summary>
		public void Initialize(IEnumerable<ILicenseInfo> licenseInfos, CodeMeterDongleInfo dongleInfo, string stDefaultLicenseServer, IEnumerable<uint> defaultFirmCodes, TempFilenameCallback callback)
		{
			if (dongleInfo == null)
				throw new ArgumentNullException("dongleInfo");

			_licenseInfos = null;

			// The caller's sequence is copied into an array here, so later changes to it do not
			// reach the dialog.
			if (licenseInfos != null)
				_licenseInfos = new List<ILicenseInfo>(licenseInfos).ToArray();

			_dongleInfo = dongleInfo;


			if (!String.IsNullOrEmpty(stDefaultLicenseServer))
				_stDefaultLicenseServer = stDefaultLicenseServer;

			_defaultFirmcodes = defaultFirmCodes;

			_callback = callback;
		}

		#endregion

		#region Public and Protected Base Methods

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The designer leaves SelectedIndex at 2, so this initial call moves the wizard back
			// to the first visible page before it is entered.
			UpdatePageSequence(true);
			OnWizardPageEnter(wizardControl.WizardPages[wizardControl.SelectedIndex], wizardControl);
			Activate();

			Dictionary<string, string> licenseServers = new Dictionary<string, string>();

			if (_licenseInfos != null)
			{
				foreach (var licenseInfo in _licenseInfos)
				{
					// Each company is listed once, with the first non-empty activation URL found
					// for it. Entries with an empty URL are skipped, so a later entry of the same
					// company can still supply one.
					if (!licenseServers.ContainsKey(licenseInfo.Company) && !String.IsNullOrEmpty(licenseInfo.ActivationUrl))
						licenseServers[licenseInfo.Company] = licenseInfo.ActivationUrl;
				}
			}

			if (licenseServers.Count == 0 && !String.IsNullOrEmpty(_stDefaultLicenseServer))
				licenseServers["Default"] = _stDefaultLicenseServer;


			foreach (KeyValuePair<string, string> kvpLicenseServer in licenseServers)
				_licenseServerComboBox.Items.Add(new LicenseServer(kvpLicenseServer.Key, kvpLicenseServer.Value));

			// The combo box is Sorted, so index 0 is the alphabetically first company, not the
			// first one found.
			if (_licenseServerComboBox.Items.Count > 0)
				_licenseServerComboBox.SelectedIndex = 0;

			Dictionary<string, KeyValuePair<uint, string>> vendors = new Dictionary<string, KeyValuePair<uint, string>>();

			if (_licenseInfos != null)
			{
				foreach (var licenseInfo in _licenseInfos)
				{
					// The first firm code and activation mail seen per company win, and later
					// entries for that company are ignored.
					if (!vendors.ContainsKey(licenseInfo.Company))
						vendors[licenseInfo.Company] = new KeyValuePair<uint, string>(licenseInfo.FirmCode, licenseInfo.ActivationMail);
				}
			}

			foreach (KeyValuePair<string, KeyValuePair<uint, string>> kvpVendor in vendors)
				_vendorComboBox.Items.Add(new SoftwareVendor(kvpVendor.Key, kvpVendor.Value.Key, kvpVendor.Value.Value));

			if (_vendorComboBox.Items.Count > 0)
				_vendorComboBox.SelectedIndex = 0;

			_contextFileTextBox.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), _dongleInfo.DisplayName + ".WibuCmRaC");
		}

		protected override void OnNextClick(object sender, CancelEventArgs e)
		{
			// Cancel is set up front so the base wizard never navigates by itself. Every early
			// return leaves the user on the current page, and the end of the method moves
			// explicitly to _nextPage.
			e.Cancel = true;

			WizardPage selectedPage = GetSelectedPage();

			if (selectedPage == _activationPage)
			{
				string stTicketId = _ticketIdTextBox.Text;

				// Accepts exactly 29 characters: five groups of five letters or digits, with
				// dashes at indexes 5, 11, 17 and 23. The length test comes first, so the
				// short-circuiting ORs never index past the end.
				if (stTicketId.Length != 29 || !Char.IsLetterOrDigit(stTicketId[0]) || !Char.IsLetterOrDigit(stTicketId[1]) || !Char.IsLetterOrDigit(stTicketId[2]) || !Char.IsLetterOrDigit(stTicketId[3]) || !Char.IsLetterOrDigit(stTicketId[4])
					|| stTicketId[5] != '-' || !Char.IsLetterOrDigit(stTicketId[6]) || !Char.IsLetterOrDigit(stTicketId[7]) || !Char.IsLetterOrDigit(stTicketId[8]) || !Char.IsLetterOrDigit(stTicketId[9]) || !Char.IsLetterOrDigit(stTicketId[10])
					|| stTicketId[11] != '-' || !Char.IsLetterOrDigit(stTicketId[12]) || !Char.IsLetterOrDigit(stTicketId[13]) || !Char.IsLetterOrDigit(stTicketId[14]) || !Char.IsLetterOrDigit(stTicketId[15]) || !Char.IsLetterOrDigit(stTicketId[16])
					|| stTicketId[17] != '-' || !Char.IsLetterOrDigit(stTicketId[18]) || !Char.IsLetterOrDigit(stTicketId[19]) || !Char.IsLetterOrDigit(stTicketId[20]) || !Char.IsLetterOrDigit(stTicketId[21]) || !Char.IsLetterOrDigit(stTicketId[22])
					|| stTicketId[23] != '-' || !Char.IsLetterOrDigit(stTicketId[24]) || !Char.IsLetterOrDigit(stTicketId[25]) || !Char.IsLetterOrDigit(stTicketId[26]) || !Char.IsLetterOrDigit(stTicketId[27]) || !Char.IsLetterOrDigit(stTicketId[28])
					)
				{
					DisplayMessage.Error(Resources.InvalidTicketId);
					_ticketIdTextBox.Focus();
					return;
				}

				LicenseServer licenseServer = _licenseServerComboBox.SelectedItem as LicenseServer;

				string url;
				if (licenseServer != null)
					url = licenseServer.Url;
				else
					url = _licenseServerComboBox.Text;


				// Trims the selected item's URL or the typed text, whichever was used. A null,
				// empty or whitespace-only result is rejected.
				url = url != null ? url.Trim() : null;

				if (String.IsNullOrEmpty(url))
				{
					DisplayMessage.Error(Resources.LicenseServerRequired);
					_licenseServerComboBox.Focus();
					return;
				}

				try
				{
					// Parsed only to validate the URL: a string the Uri constructor rejects (for
					// example, a relative path) shows the parser's message and keeps focus on the
					// combo box.
					Uri uri = new Uri(url);
				}
				catch (Exception exc)
				{
					DisplayMessage.Error(exc.Message);
					_licenseServerComboBox.Focus();
					return;
				}

				try
				{
					CodeMeterWebCommunicationManager.Initialize(url, _callback);

                    // Rebuilt on every activation attempt, so names from an earlier ticket never
                    // reach the selection page.
                    _licenseToId = new LDictionary<string, int>();
					_lvLicenses.Items.Clear();

					Dictionary<string, int> licences = new Dictionary<string, int>();
					Dictionary<string, int> activeLicences = new Dictionary<string, int>();

					Cursor = Cursors.WaitCursor;
					ITicketInformation ticketInformation = null;

					try
					{
						ticketInformation = CodeMeterWebCommunicationManager.GetTicketInformation(stTicketId);
					}
					catch(Exception exc)
					{
						// A "ServerNotFound" message is treated as a server without ticket
						// information support, and the legacy one-step update is done instead. Any
						// other failure goes to the outer catch, which restores the cursor and
						// shows the message.
						if (exc.Message.Equals("ServerNotFound", StringComparison.InvariantCultureIgnoreCase))
						{
							//it is an old server version without ticket info support
							if (!this.PerformLegacyLicenseActivation(stTicketId, url))
								return;
						}
						else
						{
							throw exc;
						}
					}

					if (ticketInformation != null && !ticketInformation.TempBlocked)
					{
						string stName;

						// Counts every entry per license name into licences and counts the
						// non-activatable ones into activeLicences. Only activatable names get an
						// id in _licenseToId; for a name repeated with several ids, the last one
						// wins.
						foreach (var ticketLicense in ticketInformation.TicketLicenses)
						{
							stName = ticketLicense.Name;

							if (licences.ContainsKey(stName))
							{
								int count = licences[stName];
								count++;
								licences[stName] = count;
							}
							else
							{
								licences.Add(stName, 1);
							}

							if (ticketLicense.CanBeActivated)
							{
							    _licenseToId[stName] = ticketLicense.TicketLicenseId;
							}
							else
							{
								if (activeLicences.ContainsKey(stName))
								{
									int count = activeLicences[stName];
									count++;
									activeLicences[stName] = count;
								}
								else
								{
									activeLicences.Add(stName, 1);
								}
							}

						}

						// Exactly one distinct license name skips the selection page and activates
						// through the legacy path. If that fails, the user stays on the activation
						// page.
						if (licences.Count == 1)  // for compatibility with legacy 3.5.12.0 or less,
												  // if ticket holds only one set of licenses
						{
							if (!this.PerformLegacyLicenseActivation(stTicketId, url))
								return;
						}
						else
						{
							_bDuringRefill = true;

							foreach (var kvp in licences)
							{
								var licenceItem = new ListViewItem(kvp.Key);
								int activeCount = 0;
								int allowedCount = 0;

								if (activeLicences.ContainsKey(kvp.Key))
									activeCount = activeLicences[kvp.Key];

								// Example: a name with 3 entries, 1 of which cannot be activated,
								// gives a row "2, 1, 3" (open, active, total). A name whose
								// entries are all active gives 0 and gets no row.
								allowedCount = kvp.Value - activeCount;


								if (allowedCount != 0)
								{
									_lvLicenses.Items.Add(licenceItem);
									licenceItem.SubItems.Add(allowedCount.ToString());
									licenceItem.SubItems.Add(activeCount.ToString());
									licenceItem.SubItems.Add(kvp.Value.ToString());
								}

							}

							if (_lvLicenses.Items.Count == 0)
							{
								// The placeholder row has no _licenseToId entry, so checking it
								// adds no id when the selection page sends its list.
								_lvLicenses.Items.Add(new ListViewItem(Resources.NoOpenLicenseFound));     
							}

							_bDuringRefill = false;
						}
					}
				}
				catch (Exception exc)
				{
					Cursor = Cursors.Default;
					DisplayMessage.Error(exc.Message);
					return;
				}

				Cursor = Cursors.Default;
			}
			else if (selectedPage == _selectLicensesPage)
			{
				Cursor = Cursors.WaitCursor;

				// With nothing checked, the visible list ends at this page and Next is disabled,
				// so this branch normally runs with at least one checked row.
				if (_lvLicenses.CheckedItems.Count > 0)
				{
					LList<int> checkedLicenseIds = new LList<int>();
					int nLicenseId;

					foreach (ListViewItem lvItem in _lvLicenses.CheckedItems)
					{
						// Checked rows are mapped back to ids by their text. Rows missing from
						// _licenseToId, such as the placeholder, are skipped silently.
						if (_licenseToId.TryGetValue(lvItem.Text, out nLicenseId))
						{
							checkedLicenseIds.Add(nLicenseId);
						}
					}

					string stTicketId = _ticketIdTextBox.Text;
					string stErrMessage = String.Empty;

					try
					{
						CodeMeterWebCommunicationManager.ActivateRegularTicketOnLocalDongle(stTicketId, AvailableFirmCodes, checkedLicenseIds, _dongleInfo);
					}
					catch (Exception exc)
					{
						stErrMessage = exc.Message;
					}

					Cursor = Cursors.Default;

					if (!String.IsNullOrEmpty(stErrMessage))
					{
						DisplayMessage.Error(stErrMessage);
						_licenseServerComboBox.Focus();
						return;
					}
				}
			}

			// Recomputed after the work above, because filling _licenseToId or checking rows can
			// change which pages are visible.
			UpdatePageSequence(false);
			SelectPage(_nextPage);
			e.Cancel = true;
		}

		/// <summary>
		/// Updates the dongle in one call through CodeMeterDongle.Update, which returns an error
		/// message, or an empty or null string on success. Returns false after showing that error,
		/// and callers then stay on the current page.
		/// </summary>
		private bool PerformLegacyLicenseActivation(string stTicketId, string url)
		{
			Cursor = Cursors.WaitCursor;
			string stErrMessage = CodeMeterDongle.Update(stTicketId, url, AvailableFirmCodes, _dongleInfo);
			Cursor = Cursors.Default;

			if (!String.IsNullOrEmpty(stErrMessage))
			{
				DisplayMessage.Error(stErrMessage);
				_licenseServerComboBox.Focus();

				return false;
			}

			return true;
		}

		/// <summary>
		/// Distinct firm codes of all license infos. Example: infos with firm codes 10, 10 and 20
		/// give {10, 20}. Only when that set is empty are the default firm codes used instead.
		/// </summary>
		private HashSet<uint> AvailableFirmCodes
		{
			get
			{
				HashSet<uint> firmCodes = new HashSet<uint>();

				if (_licenseInfos != null)
				{
					foreach (var licenseInfo in _licenseInfos)
						firmCodes.Add(licenseInfo.FirmCode);
				}

				if (firmCodes.Count == 0 && _defaultFirmcodes != null && _defaultFirmcodes.Any())
					firmCodes = new HashSet<uint>(_defaultFirmcodes);

				return firmCodes;
			}
		}

		protected override void OnBackClick(object sender, CancelEventArgs e)
		{
            // Clearing this before the recompute drops the selection page from the list. When
            // leaving the selection page, the else branch of CalculateVisibleWizardPages still
            // keeps it while it is selected, so Back lands on the activation page.
            if (_licenseToId != null)
            {
                _licenseToId.Clear();
            }
			UpdatePageSequence(false);
			SelectPage(_previousPage);
			e.Cancel = true;
		}

		protected override void OnFinishClick(object sender, EventArgs e)
		{
			WizardPage selectedPage = GetSelectedPage();

			// Builds the request file in the temp folder first and then copies it to the path the
			// user chose. The finally block deletes the temp copy on every outcome, and a failed
			// delete is ignored.
			if (selectedPage == _requestPage)
			{
				SoftwareVendor softwareVendor = _vendorComboBox.SelectedItem as SoftwareVendor;

				// A vendor picked from the list supplies its firm code. Otherwise the typed text
				// must parse as an unsigned 32-bit number, or the dialog stays open with an error.
				uint? firmCode = null;

				if (softwareVendor != null)
				{
					firmCode = softwareVendor.FirmCode;
				}
				else 
				{
					uint nParsedFirmcode;

					if (UInt32.TryParse(_vendorComboBox.Text, out nParsedFirmcode))
						firmCode = nParsedFirmcode;
				}

				if (!firmCode.HasValue)
				{
					DisplayMessage.Error(Resources.FirmCodeRequired);
					_vendorComboBox.Focus();
					// Setting DialogResult to None keeps the dialog open after a failed Finish, so
					// the user can correct the input.
					DialogResult = DialogResult.None;
					return;
				}

				string stTempRequestFile = Path.Combine(Path.GetTempPath(), _dongleInfo.DisplayName + ".WibuCmRaC");
				try
				{
					Cursor = Cursors.WaitCursor;

					using (CodeMeterDongle dongle = CodeMeterDongle.CreateBySerialNumber(_dongleInfo.SerialNumber, true))
					{
                         dongle.CreateContextFile(new[] { firmCode.Value }, stTempRequestFile);
					}

                    if (_contextFileTextBox.Text.Trim().Length == 0)
                    {
                        DisplayMessage.Error(Resources.FilePathRequired);
                        _contextFileTextBox.Focus();
                        DialogResult = DialogResult.None;
                        return;
                    }

                    AuthFile.Copy(stTempRequestFile, _contextFileTextBox.Text, true);
				}
				catch (Exception exc)
				{
					DisplayMessage.Error(exc.Message);
					DialogResult = DialogResult.None;
					return;
				}
				finally
				{
					try
					{
						AuthFile.Delete(stTempRequestFile);
					}
					catch
					{
					}
					
					Cursor = Cursors.Default;
				}

			}
			else if (selectedPage == _installationPage)
			{
				if (_installLicenseTextBox.Text.Trim().Length == 0)
				{
					DisplayMessage.Error(Resources.FilePathRequired);
					_installLicenseTextBox.Focus();
					DialogResult = DialogResult.None;
					return;
				}


				try
				{
					Cursor = Cursors.WaitCursor;

					using (CodeMeterDongle dongle = CodeMeterDongle.CreateBySerialNumber(_dongleInfo.SerialNumber, true))
					{
						// A false return from InstallUpdateFile is reported with the dongle's name
						// and keeps the dialog open, the same as a thrown exception.
						if (dongle.InstallUpdateFile(_installLicenseTextBox.Text))
							DisplayMessage.Information(String.Format(Resources.LicenseSuccessfullyInstalled, _dongleInfo.DisplayName));
						else
						{
							DisplayMessage.Error(String.Format(Resources.LicenseNotInstalled, _dongleInfo.DisplayName));
							_installLicenseTextBox.Focus();
							DialogResult = DialogResult.None;
							return;
						}
					}
				}
				catch (Exception exc)
				{
					DisplayMessage.Error(exc.Message);
					DialogResult = DialogResult.None;
					return;
				}
				finally
				{
					Cursor = Cursors.Default;
				}
			}

			// Reached on success of either branch, and also when Finish is pressed on any other
			// page, where no work is done.
			DialogResult = DialogResult.OK;
		}

		protected override void OnWizardPageEnter(WizardPage wp, WizardControl wc)
		{
			base.OnWizardPageEnter(wp, wc);
			// Page lists depend on the radio buttons and on the current page, so navigation
			// targets are refreshed on every page entry.
			UpdatePageSequence(false);

			if (_activateLicenseRadioButton.Checked)
				_ticketIdTextBox.Focus();
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// On the initial call the first visible page is selected, and that page is treated as
		/// current. Otherwise the current wizard page is located in the visible list. Finish stays
		/// disabled on the selection page even if it is last, so activation there only happens
		/// through Next.
		/// </summary>
		private void UpdatePageSequence(bool bInitialCall)
		{
			WizardPage[] wizardPages = CalculateVisibleWizardPages();

			WizardPage selectedPage;
			if (bInitialCall)
			{
				SelectPage(wizardPages[0]);
				selectedPage = wizardPages[0];
			}
			else
				selectedPage = GetSelectedPage();

			int nSelectedIndex = Array.IndexOf(wizardPages, selectedPage);

			_previousPage = null;
			if (nSelectedIndex > 0)
				_previousPage = wizardPages[nSelectedIndex - 1];

			_nextPage = null;
			// Example: the list {whatToDo, activation, activation finish} with activation selected
			// gives index 1, so Back goes to whatToDo and Next goes to the activation finish page.
			if (nSelectedIndex < wizardPages.Length - 1)
				_nextPage = wizardPages[nSelectedIndex + 1];

			wizardControl.EnableBackButton = _previousPage != null ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
			wizardControl.EnableCancelButton = WizardControl.Status.Enabled;
			wizardControl.EnableCloseButton = WizardControl.Status.Disabled;
			
			if (selectedPage == _selectLicensesPage)
				wizardControl.EnableFinishButton = WizardControl.Status.Disabled;
			else
				wizardControl.EnableFinishButton = _nextPage == null ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
			
			wizardControl.EnableHelpButton = WizardControl.Status.Disabled;
			wizardControl.EnableNextButton = _nextPage != null ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
			wizardControl.EnableUpdateButton = WizardControl.Status.Disabled;
		}

		/// <summary>
		/// Activation shows the selection page only when more than one activatable license name was
		/// found. Until a row is checked, that page is last, so Next is unavailable on it. With one
		/// name or none, the list goes straight from activation to the finish page. Having no
		/// option checked leaves only the first page.
		/// </summary>
		private WizardPage[] CalculateVisibleWizardPages()
		{
			if (_activateLicenseRadioButton.Checked)
			{
				if (_licenseToId != null && _licenseToId.Count() > 1)
				{
					// New firmware: Server has returned more than one type of license under ticket ID.
					// Enable the select license dialog in this case.

					if ((GetSelectedPage() == _activationPage || GetSelectedPage() == _selectLicensesPage) &&
						_lvLicenses.CheckedItems.Count == 0)
					{
						return new[] { _whatToDoPage, _activationPage, _selectLicensesPage };
					}

					return new[] { _whatToDoPage, _activationPage, _selectLicensesPage, _activationFinishPage };
				}
				else
				{
					if (GetSelectedPage() == _selectLicensesPage)
					{
						return new[] { _whatToDoPage, _activationPage, _selectLicensesPage, _activationFinishPage };
					}

					return new[] { _whatToDoPage, _activationPage, _activationFinishPage };
				}
			}
			else if (_installLicenseRadioButton.Checked)
				return new[] { _whatToDoPage, _installationPage };
			else if (_requestLicenseRadioButton.Checked)
				return new[] { _whatToDoPage, _requestPage };

			return new[] { _whatToDoPage };
		}

		/// <summary>
		/// The flag stops ItemChecked events raised during the page switch from starting a nested
		/// UpdatePageSequence.
		/// </summary>
		private void SelectPage(WizardPage wizardPage)
		{
			_bDuringRefill = true;
			wizardControl.SelectedIndex = wizardControl.WizardPages.IndexOf(wizardPage);
			_bDuringRefill = false;
		}

		private WizardPage GetSelectedPage()
		{
			return wizardControl.WizardPages[wizardControl.SelectedIndex];
		}

		private void _saveRequestButton_Click(object sender, EventArgs e)
		{
			_saveRequestFileDialog.FileName = _contextFileTextBox.Text;

			if (_saveRequestFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				_contextFileTextBox.Text = _saveRequestFileDialog.FileName;
			}
		}

		private void _installLicenseButton_Click(object sender, EventArgs e)
		{
			_installLicenseFileDialog.FileName = _installLicenseTextBox.Text;

			if (_installLicenseFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				_installLicenseTextBox.Text = _installLicenseFileDialog.FileName;
			}
		}

		/// <summary>
		/// Checking or unchecking a row can add or remove the activation finish page, so the Next
		/// and Finish buttons are recomputed, except during refills and page switches.
		/// </summary>
		private void OnLvLicensesItemChecked(object sender, ItemCheckedEventArgs e)
		{
			if (!_bDuringRefill)
			{
				UpdatePageSequence(false);
			}
		}
		#endregion

		#region Designer

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The order of WizardPages here only fixes indexes. SelectPage looks pages up by
		/// reference, so the order the user sees comes from CalculateVisibleWizardPages.
		/// </summary>
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateLicensesWizardDialog));
            this._whatToDoPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._installLicenseRadioButton = new System.Windows.Forms.RadioButton();
            this._requestLicenseRadioButton = new System.Windows.Forms.RadioButton();
            this._activateLicenseRadioButton = new System.Windows.Forms.RadioButton();
            this._activationPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._licenseServerComboBox = new System.Windows.Forms.ComboBox();
            this._ticketIdTextBox = new System.Windows.Forms.MaskedTextBox();
            this._requestPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._contextFileButton = new System.Windows.Forms.Button();
            this._contextFileTextBox = new System.Windows.Forms.TextBox();
            this._vendorComboBox = new System.Windows.Forms.ComboBox();
            this._installationPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._installLicenseButton = new System.Windows.Forms.Button();
            this._installLicenseTextBox = new System.Windows.Forms.TextBox();
            this._activationFinishPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._saveRequestFileDialog = new System.Windows.Forms.SaveFileDialog();
            this._installLicenseFileDialog = new System.Windows.Forms.OpenFileDialog();
            this._selectLicensesPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this.label12 = new System.Windows.Forms.Label();
            this._lvLicenses = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label7 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label8 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label9 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label10 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label11 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label15 = new System.Windows.Forms.Label();
            this._whatToDoPage.SuspendLayout();
            this._activationPage.SuspendLayout();
            this._requestPage.SuspendLayout();
            this._installationPage.SuspendLayout();
            this._activationFinishPage.SuspendLayout();
            this._selectLicensesPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizardControl
            // 
            this.wizardControl.Picture = ((System.Drawing.Image)(resources.GetObject("wizardControl.Picture")));
            this.wizardControl.SelectedIndex = 2;
            resources.ApplyResources(this.wizardControl, "wizardControl");
            this.wizardControl.WizardPages.AddRange(new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage[] {
            this._whatToDoPage,
            this._activationPage,
            this._selectLicensesPage,
            this._requestPage,
            this._installationPage,
            this._activationFinishPage});
            // 
            // label1
            // 
            label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label3
            // 
            label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // label4
            // 
            label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
            label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(label7, "label7");
            label7.FlatStyle = System.Windows.Forms.FlatStyle.System;
            label7.Name = "label7";
            // 
            // label8
            // 
            label8.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label8, "label8");
            label8.Name = "label8";
            // 
            // label9
            // 
            label9.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label9, "label9");
            label9.Name = "label9";
            // 
            // label10
            // 
            resources.ApplyResources(label10, "label10");
            label10.FlatStyle = System.Windows.Forms.FlatStyle.System;
            label10.Name = "label10";
            // 
            // label11
            // 
            label11.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label11, "label11");
            label11.Name = "label11";
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.FlatStyle = System.Windows.Forms.FlatStyle.System;
            label5.Name = "label5";
            // 
            // label15
            // 
            resources.ApplyResources(label15, "label15");
            label15.Name = "label15";
            // 
            // _whatToDoPage
            // 
            resources.ApplyResources(this._whatToDoPage, "_whatToDoPage");
            this._whatToDoPage.Controls.Add(label3);
            this._whatToDoPage.Controls.Add(this._installLicenseRadioButton);
            this._whatToDoPage.Controls.Add(label2);
            this._whatToDoPage.Controls.Add(this._requestLicenseRadioButton);
            this._whatToDoPage.Controls.Add(label1);
            this._whatToDoPage.Controls.Add(this._activateLicenseRadioButton);
            this._whatToDoPage.FullPage = false;
            this._whatToDoPage.Name = "_whatToDoPage";
            this._whatToDoPage.Selected = false;
            // 
            // _installLicenseRadioButton
            // 
            resources.ApplyResources(this._installLicenseRadioButton, "_installLicenseRadioButton");
            this._installLicenseRadioButton.Name = "_installLicenseRadioButton";
            this._installLicenseRadioButton.UseVisualStyleBackColor = true;
            // 
            // _requestLicenseRadioButton
            // 
            resources.ApplyResources(this._requestLicenseRadioButton, "_requestLicenseRadioButton");
            this._requestLicenseRadioButton.Name = "_requestLicenseRadioButton";
            this._requestLicenseRadioButton.UseVisualStyleBackColor = true;
            // 
            // _activateLicenseRadioButton
            // 
            resources.ApplyResources(this._activateLicenseRadioButton, "_activateLicenseRadioButton");
            this._activateLicenseRadioButton.Checked = true;
            this._activateLicenseRadioButton.Name = "_activateLicenseRadioButton";
            this._activateLicenseRadioButton.TabStop = true;
            this._activateLicenseRadioButton.UseVisualStyleBackColor = true;
            // 
            // _activationPage
            // 
            resources.ApplyResources(this._activationPage, "_activationPage");
            this._activationPage.Controls.Add(label7);
            this._activationPage.Controls.Add(this._licenseServerComboBox);
            this._activationPage.Controls.Add(label6);
            this._activationPage.Controls.Add(this._ticketIdTextBox);
            this._activationPage.Controls.Add(label4);
            this._activationPage.FullPage = false;
            this._activationPage.Name = "_activationPage";
            this._activationPage.Selected = false;
            // 
            // _licenseServerComboBox
            // 
            this._licenseServerComboBox.FormattingEnabled = true;
            resources.ApplyResources(this._licenseServerComboBox, "_licenseServerComboBox");
            this._licenseServerComboBox.Name = "_licenseServerComboBox";
            this._licenseServerComboBox.Sorted = true;
            // 
            // _ticketIdTextBox
            // 
            resources.ApplyResources(this._ticketIdTextBox, "_ticketIdTextBox");
            this._ticketIdTextBox.Name = "_ticketIdTextBox";
            // 
            // _requestPage
            // 
            resources.ApplyResources(this._requestPage, "_requestPage");
            this._requestPage.Controls.Add(label5);
            this._requestPage.Controls.Add(this._contextFileButton);
            this._requestPage.Controls.Add(this._contextFileTextBox);
            this._requestPage.Controls.Add(label10);
            this._requestPage.Controls.Add(this._vendorComboBox);
            this._requestPage.Controls.Add(label9);
            this._requestPage.Controls.Add(label8);
            this._requestPage.FullPage = false;
            this._requestPage.Name = "_requestPage";
            this._requestPage.Selected = false;
            // 
            // _contextFileButton
            // 
            resources.ApplyResources(this._contextFileButton, "_contextFileButton");
            this._contextFileButton.Name = "_contextFileButton";
            this._contextFileButton.UseVisualStyleBackColor = true;
            this._contextFileButton.Click += new System.EventHandler(this._saveRequestButton_Click);
            // 
            // _contextFileTextBox
            // 
            resources.ApplyResources(this._contextFileTextBox, "_contextFileTextBox");
            this._contextFileTextBox.Name = "_contextFileTextBox";
            // 
            // _vendorComboBox
            // 
            this._vendorComboBox.FormattingEnabled = true;
            resources.ApplyResources(this._vendorComboBox, "_vendorComboBox");
            this._vendorComboBox.Name = "_vendorComboBox";
            this._vendorComboBox.Sorted = true;
            // 
            // _installationPage
            // 
            resources.ApplyResources(this._installationPage, "_installationPage");
            this._installationPage.Controls.Add(this._installLicenseButton);
            this._installationPage.Controls.Add(this._installLicenseTextBox);
            this._installationPage.Controls.Add(label11);
            this._installationPage.FullPage = false;
            this._installationPage.Name = "_installationPage";
            this._installationPage.Selected = false;
            // 
            // _installLicenseButton
            // 
            resources.ApplyResources(this._installLicenseButton, "_installLicenseButton");
            this._installLicenseButton.Name = "_installLicenseButton";
            this._installLicenseButton.UseVisualStyleBackColor = true;
            this._installLicenseButton.Click += new System.EventHandler(this._installLicenseButton_Click);
            // 
            // _installLicenseTextBox
            // 
            resources.ApplyResources(this._installLicenseTextBox, "_installLicenseTextBox");
            this._installLicenseTextBox.Name = "_installLicenseTextBox";
            // 
            // _activationFinishPage
            // 
            resources.ApplyResources(this._activationFinishPage, "_activationFinishPage");
            this._activationFinishPage.Controls.Add(label15);
            this._activationFinishPage.FullPage = false;
            this._activationFinishPage.Name = "_activationFinishPage";
            this._activationFinishPage.Selected = false;
            // 
            // _saveRequestFileDialog
            // 
            this._saveRequestFileDialog.DefaultExt = "WibuCmRaC";
            resources.ApplyResources(this._saveRequestFileDialog, "_saveRequestFileDialog");
            // 
            // _installLicenseFileDialog
            // 
            this._installLicenseFileDialog.DefaultExt = "WibuCmRaU";
            this._installLicenseFileDialog.FileName = "openFileDialog1";
            resources.ApplyResources(this._installLicenseFileDialog, "_installLicenseFileDialog");
            // 
            // _selectLicensesPage
            // 
            resources.ApplyResources(this._selectLicensesPage, "_selectLicensesPage");
            this._selectLicensesPage.Controls.Add(this.label12);
            this._selectLicensesPage.Controls.Add(this._lvLicenses);
            this._selectLicensesPage.FullPage = false;
            this._selectLicensesPage.Name = "_selectLicensesPage";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // _lvLicenses
            // 
            this._lvLicenses.CheckBoxes = true;
            this._lvLicenses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            resources.ApplyResources(this._lvLicenses, "_lvLicenses");
            this._lvLicenses.Name = "_lvLicenses";
            this._lvLicenses.UseCompatibleStateImageBehavior = false;
            this._lvLicenses.View = System.Windows.Forms.View.Details;
            this._lvLicenses.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnLvLicensesItemChecked);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateLicensesWizardDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this._whatToDoPage.ResumeLayout(false);
            this._whatToDoPage.PerformLayout();
            this._activationPage.ResumeLayout(false);
            this._activationPage.PerformLayout();
            this._requestPage.ResumeLayout(false);
            this._requestPage.PerformLayout();
            this._installationPage.ResumeLayout(false);
            this._installationPage.PerformLayout();
            this._activationFinishPage.ResumeLayout(false);
            this._activationFinishPage.PerformLayout();
            this._selectLicensesPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Designer-created controls. The wizard pages among them are compared by reference when
        /// choosing and navigating the visible page sequence.
        /// </summary>
        private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _whatToDoPage;
		private RadioButton _activateLicenseRadioButton;
		private RadioButton _requestLicenseRadioButton;
		private RadioButton _installLicenseRadioButton;
		private WizardPage _activationPage;
		private MaskedTextBox _ticketIdTextBox;
		private ComboBox _licenseServerComboBox;
		private WizardPage _requestPage;
		private ComboBox _vendorComboBox;
		private Button _contextFileButton;
		private TextBox _contextFileTextBox;
		private WizardPage _installationPage;
		private Button _installLicenseButton;
		private TextBox _installLicenseTextBox;
		private WizardPage _activationFinishPage;
		private System.Windows.Forms.SaveFileDialog _saveRequestFileDialog;
		private OpenFileDialog _installLicenseFileDialog;
		private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _selectLicensesPage;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.ListView _lvLicenses;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
	}
}
