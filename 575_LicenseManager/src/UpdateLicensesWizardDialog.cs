/*
 * Runs a wizard with three paths, picked by radio buttons on the first page: activate licenses
 * online from a ticket, write a request file for a container, or install an update file into a
 * container. Initialize must run before the form loads, because OnLoad fills the server, vendor
 * and container combo boxes from the container-to-licenses map it stores.
 * CalculateVisibleWizardPages and UpdatePageSequence recompute the page order whenever the page or
 * the license checks change, and cache the previous and next pages for the Back and Next handlers.
 * On the activation page, Next fetches the ticket and builds activation contexts. It then either
 * activates at once, when the ticket holds a single license name, or fills the license list for
 * the selection page. Finish handles the request and installation pages, using the container,
 * ticket information and name-to-id map shared through fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Utilities;
using WizardPage = PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage;
using WizardControl = PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl;

namespace LicenseManager
{
	/// <summary>
	/// Hosts its pages in the base wizard control and takes over navigation by overriding the Next,
	/// Back and Finish handlers, always cancelling the base behavior.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_installing_license.htm")]
	public class UpdateLicensesWizardDialog : PELTELOR.ElreVia.ControlsContrib.Forms.WizardDialog
	{
		public UpdateLicensesWizardDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Must be called before the form is shown, since OnLoad reads these fields. A null
		/// containerToLicenses throws ArgumentNullException, and a null or empty server name keeps
		/// the field's empty default. defaultFirmCodes and context are stored as given;
		/// AvailableFirmCodes and OnLoad's vendor fallback use them, so they are expected to be
		/// non-null.
		/// </summary>
		public void Initialize(
			IDictionary<ILicenseContainer4, IEnumerable<ILicenseInfo>> containerToLicenses,
			string stDefaultLicenseServer, IEnumerable<uint> defaultFirmCodes, ILicenseContext context)
		{
			_containerToLicenses = containerToLicenses == null
				? throw new ArgumentNullException("containerToLicenses")
				: containerToLicenses;
			if (!String.IsNullOrEmpty(stDefaultLicenseServer))
			{
				_stDefaultLicenseServer = stDefaultLicenseServer;
			}

			_defaultFirmcodes = defaultFirmCodes;
			_context = context;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Passing true selects the first visible page, which is the what-to-do page in every
			// case of CalculateVisibleWizardPages; this replaces the designer's SelectedIndex of
			// 5.
			UpdatePageSequence(true);

			// Runs the page-enter logic once for the initial page, so button states and the ticket
			// box focus are set before the user acts.
			OnWizardPageEnter(wizardControl.WizardPages[wizardControl.SelectedIndex], wizardControl);
			Activate();

			// Maps each company to the first non-empty activation URL found across all licenses;
			// later URLs for the same company are ignored.
			var urlMap = new Dictionary<string, string>();
			if (_containerToLicenses != null)
			{
				foreach (var licInfos in _containerToLicenses.Values)
				{
					foreach (var licInfo in licInfos)
					{
						if (!urlMap.ContainsKey(licInfo.Company) && !String.IsNullOrEmpty(licInfo.ActivationUrl))
						{
							urlMap[licInfo.Company] = licInfo.ActivationUrl;
						}
					}
				}
			}

			// The single "Default" entry appears only when no license supplied a URL and
			// Initialize received a server name.
			if (urlMap.Count == 0 && !string.IsNullOrEmpty(_stDefaultLicenseServer))
			{
				urlMap["Default"] = _stDefaultLicenseServer;
			}

			foreach (var kvp in urlMap)
			{
				_licenseServerComboBox.Items.Add(new LicenseServer(kvp.Key, kvp.Value));
			}

			// The combo box is Sorted, so index 0 is the alphabetically first entry, not the first
			// one added.
			if (_licenseServerComboBox.Items.Count > 0)
			{
				_licenseServerComboBox.SelectedIndex = 0;
			}

			// The key joins the company name with the decimal firm code, so company "A" with firm
			// code 12 gives "A12". The first license seen for a key supplies that vendor's
			// activation mail.
			var vendorMap = new Dictionary<string /* concat(Company, FirmCode) */, Tuple<string, uint, string>>();
			if (_containerToLicenses != null)
			{
				foreach (var licInfos in _containerToLicenses.Values)
				{
					foreach (var licInfo in licInfos)
					{
						string company_firmcode = licInfo.Company + licInfo.FirmCode.ToString();
						if (!vendorMap.ContainsKey(company_firmcode))
						{
							vendorMap[company_firmcode] = new Tuple<string, uint, string>(licInfo.Company, licInfo.FirmCode, licInfo.ActivationMail);
						}
					}
				}
			}

			foreach (var tuple in vendorMap.Values)
			{
				_vendorComboBox.Items.Add(new SoftwareVendor(tuple.Item1, tuple.Item2, tuple.Item3));
			}

			// When no license yields a vendor, a fixed list that depends on the container kind is
			// offered instead; any other container kind gets no entries.
			if (_vendorComboBox.Items.Count == 0)
			{
				switch (_context.Container)
				{
					case LicenseContainer.BootProject:
						_vendorComboBox.Items.Add(new SoftwareVendor("Northwind Automation Ltd", 5000304, ""));
						_vendorComboBox.Items.Add(new SoftwareVendor("Contoso Controls Ltd", 6000437, ""));
						break;
					case LicenseContainer.Local:
						_vendorComboBox.Items.Add(new SoftwareVendor("Northwind Automation Ltd", 101597, ""));
						break;
					case LicenseContainer.Remote:
						_vendorComboBox.Items.Add(new SoftwareVendor("Northwind Automation Ltd", 5000304, ""));
						_vendorComboBox.Items.Add(new SoftwareVendor("Contoso Controls Ltd", 6000437, ""));
						_vendorComboBox.Items.Add(new SoftwareVendor("Northwind Automation Ltd", 101597, ""));
						break;
				}
			}

			// Sorted as well, so the preselected vendor is the alphabetically first one.
			if (_vendorComboBox.Items.Count > 0)
			{
				_vendorComboBox.SelectedIndex = 0;
			}


			if (_containerToLicenses != null)
			{
				// Only containers that can update licenses, are reachable and are not broken get
				// listed. The same ContainerItem instance goes into all three container combo
				// boxes, one per wizard path.
				foreach (var container in _containerToLicenses.Keys.Where(
							 container => container.CanUpdateLicenses && container.IsReachable && !container.IsBroken))
				{
					var containerItem = new ContainerItem(container);
					this._cbContainer.Items.Add(containerItem);
					this._cbContainer2.Items.Add(containerItem);
					this._cbContainer3.Items.Add(containerItem);
				}
			}
		}

		/// <summary>
		/// Accepts exactly 29 characters: five groups of five letters or digits, with hyphens at
		/// indices 5, 11, 17 and 23. Char.IsLetterOrDigit accepts any Unicode letter or digit, not
		/// only ASCII ones. A null string would throw on Length.
		/// </summary>
		private bool IsValidTicket(string stTicketId)
		{
			// some sanity checking
			return stTicketId.Length == 29 && Char.IsLetterOrDigit(stTicketId[0]) && Char.IsLetterOrDigit(stTicketId[1])
				   && Char.IsLetterOrDigit(stTicketId[2]) && Char.IsLetterOrDigit(stTicketId[3]) &&
				   Char.IsLetterOrDigit(stTicketId[4]) && stTicketId[5] == '-' && Char.IsLetterOrDigit(stTicketId[6]) &&
				   Char.IsLetterOrDigit(stTicketId[7]) && Char.IsLetterOrDigit(stTicketId[8]) &&
				   Char.IsLetterOrDigit(stTicketId[9]) && Char.IsLetterOrDigit(stTicketId[10]) && stTicketId[11] == '-' &&
				   Char.IsLetterOrDigit(stTicketId[12]) && Char.IsLetterOrDigit(stTicketId[13]) &&
				   Char.IsLetterOrDigit(stTicketId[14]) && Char.IsLetterOrDigit(stTicketId[15]) &&
				   Char.IsLetterOrDigit(stTicketId[16]) && stTicketId[17] == '-' && Char.IsLetterOrDigit(stTicketId[18]) &&
				   Char.IsLetterOrDigit(stTicketId[19]) && Char.IsLetterOrDigit(stTicketId[20]) &&
				   Char.IsLetterOrDigit(stTicketId[21]) && Char.IsLetterOrDigit(stTicketId[22]) && stTicketId[23] == '-' &&
				   Char.IsLetterOrDigit(stTicketId[24]) && Char.IsLetterOrDigit(stTicketId[25]) &&
				   Char.IsLetterOrDigit(stTicketId[26]) && Char.IsLetterOrDigit(stTicketId[27]) &&
				   Char.IsLetterOrDigit(stTicketId[28]);
		}

		/// <summary>
		/// Every path leaves Cancel set, so the base control never advances on its own. Each early
		/// return keeps the user on the current page after an error message; the normal end
		/// recomputes the sequence and selects _nextPage.
		/// </summary>
		protected override void OnNextClick(object sender, CancelEventArgs e)
		{
			// Set first so that every early return below also blocks the base navigation.
			e.Cancel = true;
			
			var _stActivationError = string.Empty;
			var selPage = GetSelectedPage();
			if (selPage == _activationPage)
			{
				// Each Next on the activation page starts with a fresh context list and a cleared
				// mixed flag, so coming back after Back does not pile up old entries.
				_bMixedTicket = false;
				_allLicenseActivationContexts = new LList<ILicenseActivationContext>();

				string stTicketId = _ticketIdTextBox.Text;

				if (!IsValidTicket(stTicketId))
				{
					APEnvironment.MessageService.Error(LicenseManager.Properties.Resources.InvalidTicketId,
						"InvalidTicketId");
					_ticketIdTextBox.Focus();
					return;
				}

				if (_cbContainer.SelectedItem == null)
				{
					APEnvironment.MessageService.Error(Strings.NoContainerSelected,
						"NoContainer");
					_cbContainer.Focus();
					return;
				}

				// ValidateUrl shows its own message and returns an empty string when the server
				// entry is missing or is not a valid absolute URI.
				var url = ValidateUrl();
				try
				{
					_stUrl = url;
					// Re-initialized with the chosen URL on every attempt, so a server changed
					// since the last attempt takes effect.
					PELTELOR.ElreVia.CodeMeter.Communication554.CodeMeterWebCommunicationManager554.Initialize(_stUrl);

					// Rebuilt on every attempt. It maps a license name to the id of the last
					// activatable ticket license with that name, and the selection page uses it to
					// turn checked rows into ids.
					_licenseToId = new LDictionary<string, uint>();
					_lvLicenses.Items.Clear();

					Cursor = Cursors.WaitCursor;

					// allLicenses counts ticket licenses per name and lockedLicenses counts those
					// that cannot be activated, so the open count per name is all minus locked.
					var allLicenses = new Dictionary<string, int>();
					var lockedLicenses = new Dictionary<string, int>();

					_ticketInformation = PELTELOR.ElreVia.CodeMeter.Communication554.CodeMeterWebCommunicationManager554
						.GetTicketInformation(stTicketId);

					// A null or temporarily blocked ticket skips all processing without a message.
					// The license list stays empty, so the next page becomes the finish page.
					if (_ticketInformation != null && !_ticketInformation.TempBlocked)
					{
						foreach (var ticketLicense in _ticketInformation.TicketLicenses)
						{
							string name = ticketLicense.Name;
							if (allLicenses.ContainsKey(name))
							{
								int licenseCountPerName = allLicenses[name];
								licenseCountPerName++;
								allLicenses[name] = licenseCountPerName;
							}
							else
							{
								allLicenses.Add(name, 1);
							}

							// A URL given by the ticket license overrides the server chosen in the
							// combo box, for this license's contexts only.
							var activationUrl = url;
							if (ticketLicense.Url != null)
							{
								activationUrl = ticketLicense.Url;
							}


							if (ticketLicense.CanBeActivated)
							{
								_licenseToId[name] = ticketLicense.TicketLicenseId2;

								// One context is kept per firm code and ticket id. An existing
								// context for that pair is reused and its license id list is
								// extended rather than replaced.
								foreach (var licensingSystem in ticketLicense.LicensingSystems)
								{
									var activationContext =
										_allLicenseActivationContexts.FirstOrDefault(
											p => p.FirmCode == licensingSystem.FirmCode && p.TicketId == stTicketId) as
											LicenseActivationContext;
									
									if (activationContext is null)
									{
										// A single activation scheme fixes the context's scheme
										// id; with several schemes the id is left empty.
										if (licensingSystem.ActivationSchemes.Count == 1)
										{
											if (ticketLicense.TicketIdentificationExt != null)
											{
												activationContext = new LicenseActivationContext(activationUrl, ticketLicense.TicketIdentificationExt, licensingSystem.FirmCode, licensingSystem.ActivationSchemes[0].CmActId);
											}
											else
											{
												activationContext = new LicenseActivationContext(activationUrl, stTicketId, licensingSystem.FirmCode, licensingSystem.ActivationSchemes[0].CmActId);
											}
										}
										else if (ticketLicense.TicketIdentificationExt != null)
										{
											activationContext = new LicenseActivationContext(activationUrl, ticketLicense.TicketIdentificationExt, licensingSystem.FirmCode, string.Empty);
										}
										else
										{
											activationContext = new LicenseActivationContext(activationUrl, stTicketId, licensingSystem.FirmCode, string.Empty);
										}
									}

									// The extension is split on '|'. The first part becomes the
									// context's ticket id, and a second part, if present, is
									// parsed as the license id; for example "T|42" sets TicketId
									// "T" and adds 42. Non-numeric text makes uint.Parse throw,
									// which ends in the catch below.
									if (ticketLicense.TicketIdentificationExt != null)
									{
										var ticketInformationArray = ticketLicense.TicketIdentificationExt.Split('|');
										if (ticketInformationArray.Count() > 1)
										{
											var ticketLicenseId = uint.Parse(ticketInformationArray[1]);
											if (activationContext.LicenseIds == null)
											{
												activationContext.InternalList = new LList<uint>() { ticketLicenseId };
											}
											else if (!activationContext.LicenseIds2.Contains(ticketLicenseId))
											{
												activationContext.InternalList.Add(ticketLicenseId);
											}
										}

										activationContext.TicketId = ticketInformationArray[0];
										// A single license with an extension marks the whole
										// ticket as mixed, which changes how Next behaves on the
										// selection page.
										_bMixedTicket = true;
									}
									else if (activationContext.LicenseIds2 == null)
									{
										activationContext.InternalList =
											new LList<uint>() { ticketLicense.TicketLicenseId2 };
									}
									else if (!activationContext.LicenseIds2.Contains(ticketLicense.TicketLicenseId2))
									{
										activationContext.InternalList.Add(ticketLicense.TicketLicenseId2);
									}

									if (activationContext is object)
									{
										// Runs for each licensing system, reused contexts
										// included, so the list can hold the same context several
										// times; the later Distinct calls collapse these repeats.
										_allLicenseActivationContexts.Add(activationContext);
									}
								}
							}
							else
							{
								// Licenses that cannot be activated are only counted; they get no
								// id in _licenseToId and no context.
								if (lockedLicenses.ContainsKey(name))
								{
									int licenseCountPerName = lockedLicenses[name];
									licenseCountPerName++;
									lockedLicenses[name] = licenseCountPerName;
								}
								else
								{
									lockedLicenses.Add(name, 1);
								}
							}
						}

						// With exactly one distinct license name, activation is attempted at once
						// and the selection page is skipped.
						if (allLicenses.Count == 1 /* there is 1 product-list in the ticket and we can activate updates for it */)
						{
							// Returns the id to renew; a null result sends DoPerformActivation
							// down the legacy path, which activates by firm codes only.
							var licIds = GetRelevantLicenseIdForSubscriptionRenewal(_ticketInformation.TicketLicenses, allLicenses, _licenseToId);
							var availableCodes = AvailableFirmCodes;
							// The alternative code set is non-null only when both firm code
							// 6000437 and 5000304 match; TryToPerformActivation then retries with
							// it if the first attempt fails.
							var pickedCode = TryToPickSingleFirmCodeToUse(availableCodes, _ticketInformation, out var alternativelyPickedCode);
							bool ret = TryToPerformActivation(stTicketId, url, licIds, pickedCode, alternativelyPickedCode, _ticketInformation.CmActIdToFirmCodes);

							// A false result keeps the user on the activation page.
							if (!ret)
							{
								return;
							}

							
						} else /* multiple licenses in the ticket or there is a single license, but we can not activate updates for it */
						{
							// Set while rows are added, so ItemChecked does not recompute the page
							// sequence halfway through the refill.
							_bDuringRefill = true;
							foreach (var kvp in allLicenses)
							{
								var subItem = new ListViewItem(kvp.Key);

								int lockedLicenseCountPerName = 0;
								if (lockedLicenses.ContainsKey(kvp.Key))
								{
									lockedLicenseCountPerName = lockedLicenses[kvp.Key];
								}

								// Only names with at least one open license get a row, with
								// columns for open, locked and total. For example, 3 licenses of
								// one name with 1 locked show 2, 1 and 3.
								int openLicenseCountPerName = kvp.Value - lockedLicenseCountPerName;

								if (openLicenseCountPerName != 0)
								{
									_lvLicenses.Items.Add(subItem);
									subItem.SubItems.Add(openLicenseCountPerName.ToString(CultureInfo.InvariantCulture));
									subItem.SubItems.Add(lockedLicenseCountPerName.ToString(CultureInfo.InvariantCulture));
									subItem.SubItems.Add(kvp.Value.ToString(CultureInfo.InvariantCulture));
								}
							}

							// With no open rows, a single placeholder row is shown. Clearing
							// _bOpenLicensesAvailable keeps Next disabled through SetEnableNext
							// even if the placeholder is checked.
							if (_lvLicenses.Items.Count == 0)
							{
								_lvLicenses.Items.Add(new ListViewItem(LicenseManager.Properties.Resources.NoOpenLicenseFound));
								_bOpenLicensesAvailable = false;
							}
							else
							{
								_bOpenLicensesAvailable = true;
							}
							// Removes the repeated entries added once per licensing system above.
							_allLicenseActivationContexts = _allLicenseActivationContexts.Distinct().ToLList();
							_bDuringRefill = false;
						}
					}
				}
				catch (Exception ex)
				{
					// The cursor is reset here because the return skips the reset at the end of
					// this branch.
					Cursor = Cursors.Default;
					APEnvironment.MessageService.Error(ex.Message, "ExceptionOnOnNextClick");
					return;
				}

				// A selection made from the license repository is activated after ticket
				// processing. Mixed tickets pass the collected contexts plus the unselected ids;
				// other tickets activate the repository's ticket id with its firm codes and
				// selected ids.
				if (_repositoryResult != null)
				{
					try
					{
						if (_repositoryResult.MixedTicket)
						{
							_container.ActivateMixedTicket(_allLicenseActivationContexts.Distinct(), _repositoryResult.UnselectedLicenseIds);
						}
						else
						{
							_container.Activate(_stUrl, _repositoryResult.TicketId,
								new HashSet<uint>(_repositoryResult.FirmCodes), _repositoryResult.SelectedLicenseIds);
						}
					}
					catch (Exception ex)
					{
						Cursor = Cursors.Default;
						// The error is stored and shown below, so both failure paths end at the
						// same message call.
						_stActivationError = ex.Message;
					}
				}

				if (!String.IsNullOrEmpty(_stActivationError))
				{
					APEnvironment.MessageService.Error(_stActivationError,
						"ErrorOnOnNextClickWithActivationPage");
					return;
				}

				Cursor = Cursors.Default;
			}
			else if (selPage == _selectLicensesPage)
			{
				Cursor = Cursors.WaitCursor;
				// With no checked rows, an error is shown and the user stays on the selection
				// page.
				if (_lvLicenses.CheckedItems.Count > 0)
				{
					if (_bMixedTicket)
					{
						var licenseIdsToAddToPerpetualFallback = new List<uint>();
						
						// collect all license ids from the unchecked items
						foreach (ListViewItem item in _lvLicenses.Items)
						{
							uint id;
							if (!item.Checked && _licenseToId.TryGetValue(item.Text, out id))
							{
								licenseIdsToAddToPerpetualFallback.Add(id);
							}
						}
					}
					else
					{
						// Checked rows are turned into ticket license ids by name. Rows without a
						// map entry, such as the no-open-licenses placeholder, are skipped.
						LList<uint> licenseIds = new LList<uint>();
						foreach (ListViewItem item in _lvLicenses.CheckedItems)
						{
							uint id;
							if (_licenseToId.TryGetValue(item.Text, out id))
							{
								licenseIds.Add(id);
							}
						}

						{
							var stTicketId = _ticketIdTextBox.Text;
							_stActivationError = string.Empty;
							try
							{
								var pickedCodes = TryToPickSingleFirmCodeToUse(AvailableFirmCodes, _ticketInformation, out var alternativelyPickedCode);
								// Without cached ticket information, every available firm code is
								// used and the ticket is fetched again to obtain its
								// CmActIdToFirmCodes map.
								if (_ticketInformation is null)
								{
									pickedCodes = AvailableFirmCodes;
									_ticketInformation =
										PELTELOR.ElreVia.CodeMeter.Communication554.CodeMeterWebCommunicationManager554.GetTicketInformation(
											stTicketId);
								}

								_container.Activate(_stUrl, stTicketId,
									pickedCodes, licenseIds, _ticketInformation.CmActIdToFirmCodes);
							}
							catch (Exception ex)
							{
								_stActivationError = ex.Message;
							}
						}
					}

					Cursor = Cursors.Default;
					// On failure the server combo box gets focus and the page does not change.
					if (!String.IsNullOrEmpty(_stActivationError))
					{
						APEnvironment.MessageService.Error(_stActivationError,
							"ErrorOnOnNextClickWithSelectLicensesPage");
						_licenseServerComboBox.Focus();
						return;
					}
				}
				else
				{
					APEnvironment.MessageService.Error(LicenseManager.Properties.Resources.SelectAtLeastOneLicense,
						"SelectAtLeastOneLicense");
					_lvLicenses.Focus();
					return;
				}
			}
			else if (_nextPage == _requestPage)
			{
				if (this._cbContainer2.Items.Count > 0)
				{
					this._cbContainer2.SelectedIndex = 0;
				}
			}
			else if (_nextPage == _installationPage)
			{
				if (this._cbContainer3.Items.Count > 0)
				{
					this._cbContainer3.SelectedIndex = 0;
				}
			}

			// Recomputed before selecting, so rows just added to the license list make the
			// selection page part of the sequence and _nextPage points to it.
			UpdatePageSequence(false);
			SelectPage(_nextPage);
			e.Cancel = true;
			// After leaving the activation page, Next is re-evaluated from the checkboxes, so it
			// stays disabled on the selection page until an open license row is checked.
			if (selPage == _activationPage)
			{
				SetEnableNext();
			}
		}

		/// <summary>
		/// Takes the URL of the selected server entry, or the text typed into the combo box when
		/// nothing is selected, and trims it. An empty result, or text that new Uri rejects as an
		/// absolute URI, shows an error, focuses the combo box and returns an empty string.
		/// </summary>
		private string ValidateUrl()
		{
			var selectedLicenseServer = _licenseServerComboBox.SelectedItem as LicenseServer;
			string urlStr;
			if (selectedLicenseServer is object)
			{
				urlStr = selectedLicenseServer.Url;
			}
			else
			{
				urlStr = _licenseServerComboBox.Text;
			}

			urlStr = urlStr?.Trim();

			if (String.IsNullOrEmpty(urlStr))
			{
				APEnvironment.MessageService.Error(LicenseManager.Properties.Resources.LicenseServerRequired,
					"LicenseServerRequired");
				_licenseServerComboBox.Focus();
				return string.Empty;
			}

			try
			{
				new Uri(urlStr);
			}
			catch (Exception e)
			{
				APEnvironment.MessageService.Error(e.Message, "ExceptionOnOnNextClickCreateUri");
				_licenseServerComboBox.Focus();
				return string.Empty;
			}

			return urlStr;
		}

		/// <summary>
		/// Without an alternative code set, any exception from the first attempt propagates
		/// unchanged. With one, a failure is retried once using the alternative; if that also
		/// fails, the first exception is thrown, so the caller sees the original message.
		/// </summary>
		private bool TryToPerformActivation(string stTicketId, string url, IList<uint> licIds, HashSet<uint> pickedCode, HashSet<uint> alternativelyPickedCode, IDictionary<string, IEnumerable<uint>> cmActIdToFirmCodes)
		{
			if (alternativelyPickedCode is null)
			{
				return DoPerformActivation(stTicketId, url, licIds, pickedCode, cmActIdToFirmCodes);
			}
			try
			{
				return DoPerformActivation(stTicketId, url, licIds, pickedCode, cmActIdToFirmCodes);
			}
			catch (Exception e)
			{
				try
				{
					return DoPerformActivation(stTicketId, url, licIds, alternativelyPickedCode, cmActIdToFirmCodes);
				}
				catch
				{
					throw e;
				}
			}
		}

		/// <summary>
		/// A non-null id list activates those ids together with the scheme map. A null list takes
		/// the legacy path, which activates by firm codes only, reports its own errors and returns
		/// false.
		/// </summary>
		private bool DoPerformActivation(string stTicketId, string url, IList<uint> licIds, HashSet<uint> code, IDictionary<string, IEnumerable<uint>> cmActIdToFirmCodes)
		{
			bool ret;
			if (licIds is object)
			{
				ret = _container.Activate(url, stTicketId, code, licIds, cmActIdToFirmCodes);
			}
			else
			{
				ret = PerformLegacyLicenseActivation(stTicketId, url, code);
			}

			return ret;
		}

		/// <summary>
		/// Throws when no ticket license was activatable. When the ticket has one name and that
		/// name is activatable, it returns the id of the first ticket license that either has no
		/// activation list or has an activation without a date, and throws if none qualifies. In
		/// all other cases it returns null.
		/// </summary>
		private IList<uint> GetRelevantLicenseIdForSubscriptionRenewal(IList<PELTELOR.ElreVia.CodeMeter.ITicketLicense> ticketLicenses, IDictionary<string, int> totalLicenses, IDictionary<string, uint> licenseToId)
		{
			IList<uint> licIds = null;
			if (licenseToId.Count == 0)
			{
				throw new InvalidOperationException(Strings.Error_AllLicensesAlreadyActivated);
			}
			if (totalLicenses.Count == 1 && licenseToId.ContainsKey(totalLicenses.Keys.First()))
			{
				// behavior for subscription renewal
				foreach (var license in ticketLicenses)
				{
					if (license.Activations is object/* has activations */)
					{
						// An activation with a null or empty date counts as still open. For
						// example, a license whose activations are dated, dated and undated is
						// picked.
						bool unactivated = license.Activations.Any(p => String.IsNullOrEmpty(p.ActivationDate)) /* activation without date */;
						if (!unactivated) /* this license has no unactivated activations */
						{
							continue;
						}
					}

					licIds = new List<uint> { license.TicketLicenseId2 };
					break;
				}

				if (licIds is null)
				{
					throw new InvalidOperationException(Strings.Error_AllLicensesAlreadyActivated);
				}
			}

			return licIds;
		}

		/// <summary>
		/// Narrows codes to a single firm code that the ticket's first license, codes and, where
		/// exposed, the container's firm codes all share. It checks 101597 for local containers
		/// only, then 6000437, then 5000304 for boot-project containers only. A null ticket or a
		/// null license list returns codes unchanged.
		/// </summary>
		private HashSet<uint> TryToPickSingleFirmCodeToUse(HashSet<uint> codes, PELTELOR.ElreVia.CodeMeter.ITicketInformation ticketInformation, out HashSet<uint> alternativeSingleCodeToUse)
		{
			alternativeSingleCodeToUse = null;
			if (ticketInformation is null || ticketInformation.TicketLicenses is null)
			{
				return codes;
			}

			HashSet<uint> retCodes = new HashSet<uint>();
			HashSet<uint> availableTicketFirmCodes = new HashSet<uint>();
			// Only the first ticket license's licensing systems are taken into account.
			foreach (var firmCode in ticketInformation.TicketLicenses[0].LicensingSystems)
			{
				availableTicketFirmCodes.Add(firmCode.FirmCode);
			}

			if (_context.Container == LicenseContainer.Local)
			{
				if (TicketsContentMatches(availableTicketFirmCodes, codes, 101597))
				{
					retCodes.Add(101597);
					return retCodes;
				}
			}

			if (TicketsContentMatches(availableTicketFirmCodes, codes, 6000437))
			{
				retCodes.Add(6000437);
				// 5000304 is offered as the retry code whenever it also matches, whatever the
				// container kind.
				if (TicketsContentMatches(availableTicketFirmCodes, codes, 5000304))
				{   // fallback for "mixed" licenses
					alternativeSingleCodeToUse = new HashSet<uint>() { 5000304 };
				}

				return retCodes;
			}

			if (_context.Container == LicenseContainer.BootProject)
			{
				if (TicketsContentMatches(availableTicketFirmCodes, codes, 5000304))
				{
					retCodes.Add(5000304);
					return retCodes;
				}
			}

			// From here on, codes itself is modified and returned. AvailableFirmCodes builds a new
			// set on each call, so callers' later calls are not affected.
			if (_context.Target == LicenseTarget.Win)
			{
				if (codes.Contains(6000437))
				{
					codes.Remove(6000437);

				}
			}
			// All returns true for an empty set too, so a first license with no licensing systems
			// also throws here.
			var found = availableTicketFirmCodes.All(p => p == 6000437);
			if (found)
			{
				throw new InvalidOperationException(string.Format(Strings.Error_ContainerDoesNotFitToTicket, _container.DisplayName));
			}

			return codes;
		}

		/// <summary>
		/// True when firmCodeToCheck is in both ticketCodes and codesToMatch. If the selected
		/// container implements ILicenseContainer2, its FirmCodes must contain the code as well.
		/// </summary>
		private bool TicketsContentMatches(HashSet<uint> ticketCodes, HashSet<uint> codesToMatch, uint firmCodeToCheck)
		{
			var codesContainer2 = this._container as ILicenseContainer2;
			if (codesContainer2 is object)
			{
				return codesContainer2.FirmCodes.Contains(firmCodeToCheck) && ticketCodes.Contains(firmCodeToCheck) && codesToMatch.Contains(firmCodeToCheck);
			}

			return ticketCodes.Contains(firmCodeToCheck) && codesToMatch.Contains(firmCodeToCheck);
		}

		/// <summary>
		/// Overrides the Next state set by UpdatePageSequence: Next is enabled only with at least
		/// one checked row while open licenses exist.
		/// </summary>
		private void SetEnableNext()
		{
			// check for open licenses to enable next button
			if (_lvLicenses.CheckedItems.Count > 0 && _bOpenLicensesAvailable)
			{
				wizardControl.EnableNextButton = WizardControl.Status.Enabled;
			}
			else
			{
				wizardControl.EnableNextButton = WizardControl.Status.Disabled;
			}
		}

		/// <summary>
		/// Activates with a null license id list. Any exception is shown, focus moves to the server
		/// combo box and false is returned, so callers never receive the exception.
		/// </summary>
		private bool PerformLegacyLicenseActivation(string stTicketId, string url, HashSet<uint> relevantFirmCodes)
		{
			bool ret = false;
			Cursor = Cursors.WaitCursor;
			try
			{
				_container.Activate(url, stTicketId, relevantFirmCodes, null);
				ret = true;
			}
			catch (Exception e)
			{
				APEnvironment.MessageService.Error(e.Message, "ExceptionOnPerformLegacyLicenseActivation");
				_licenseServerComboBox.Focus();
				ret = false;
			}
			finally
			{
				Cursor = Cursors.Default;
			}

			return ret;
		}

		/// <summary>
		/// Builds a new set on each call from every license's firm code plus _defaultFirmcodes. The
		/// set removes duplicates, for example two licenses with firm code 7 plus a default of 7
		/// give one entry.
		/// </summary>
		private HashSet<uint> AvailableFirmCodes
		{
			get
			{
				var retVal = new HashSet<uint>();
				if (_containerToLicenses != null)
				{
					foreach (IEnumerable<ILicenseInfo> licInfos in _containerToLicenses.Values)
					{
						foreach (ILicenseInfo licInfo in licInfos)
						{
							retVal.Add(licInfo.FirmCode);
						}
					}
				}

				retVal.AddRange(_defaultFirmcodes);

				return retVal;
			}
		}

		/// <summary>
		/// Clears the name-to-id map, which is null before the first Next and hence the ?.
		/// operator, then moves to the cached previous page. The license list keeps its rows, so
		/// the selection page stays in the visible sequence.
		/// </summary>
		protected override void OnBackClick(object sender, CancelEventArgs e)
		{
			_licenseToId?.Clear();
			UpdatePageSequence(false);
			SelectPage(_previousPage);
			e.Cancel = true;
		}

		/// <summary>
		/// A temp-folder path named after the selected container's serial number, so _container
		/// must be set; OnFinishClick checks this before using it.
		/// </summary>
		private string TempContextFileName => Path.Combine(Path.GetTempPath(), _container.SerialNumber + ".WibuCmRaC");

		/// <summary>
		/// Setting DialogResult to None on each failure keeps the dialog open, and reaching the end
		/// sets OK. The activation finish page matches neither branch and goes straight to OK.
		/// </summary>
		protected override void OnFinishClick(object sender, EventArgs e)
		{
			var selPage = GetSelectedPage();
			if (selPage == _requestPage)
			{
				var vendorItem = _vendorComboBox.SelectedItem as SoftwareVendor;
				uint? firmCode = null;
				if (vendorItem is object)
				{
					firmCode = vendorItem.FirmCode;
				}
				else
				{
					// A typed vendor entry is used only if it parses as an unsigned number;
					// otherwise FirmCodeRequired is shown.
					if (uint.TryParse(_vendorComboBox.Text, out uint res))
					{
						firmCode = res;
					}
				}

				if (!firmCode.HasValue)
				{
					APEnvironment.MessageService.Error(LicenseManager.Properties.Resources.FirmCodeRequired, "FirmCodeRequired");
					_vendorComboBox.Focus();
					DialogResult = DialogResult.None;
					return;
				}

				if (_container == null)
				{
					APEnvironment.MessageService.Error(LicenseManager.Properties.Resources.ContainerRequired, "ContainerRequired");
					_cbContainer2.Focus();
					DialogResult = DialogResult.None;
					return;
				}

				var temporaryFile = TempContextFileName;
				try
				{
					Cursor = Cursors.WaitCursor;
					// The context file is written to the temp folder first and then copied over
					// the chosen path. The target path is checked only after the file is created,
					// and the finally deletes the temp file in every case, ignoring delete errors.
					_container.CreateContextFile(firmCode.Value.ToEnumerable(), temporaryFile);

					// check whether we have a file name from the dialog.
					if (_contextFileTextBox.Text.Trim().Length == 0)
					{
						APEnvironment.MessageService.Error(LicenseManager.Properties.Resources.FilePathRequired, "FilePathRequired");
						_contextFileTextBox.Focus();
						DialogResult = DialogResult.None;
						return;
					}

					AuthFile.Copy(temporaryFile, _contextFileTextBox.Text, true);
				}
				catch (Exception ex)
				{
					APEnvironment.MessageService.Error(ex.Message, "ExceptionOnOnFinishClickWithRequestPage");
					DialogResult = DialogResult.None;
					return;
				}
				finally
				{
					try
					{
						AuthFile.Delete(temporaryFile);
					}
					catch { }

					Cursor = Cursors.Default;
				}
			}
			else if (selPage == _installationPage)
			{
				if (_installLicenseTextBox.Text.Trim().Length == 0)
				{
					APEnvironment.MessageService.Error(LicenseManager.Properties.Resources.FilePathRequired, "FilePathRequired");
					_installLicenseTextBox.Focus();
					DialogResult = DialogResult.None;
					return;
				}

				try
				{
					Cursor = Cursors.WaitCursor;
					// A false result shows LicenseNotInstalled and keeps the dialog open; only
					// true shows the success message and lets the dialog close.
					bool success = _container.InstallUpdateFile(_installLicenseTextBox.Text);
					if (success)
					{
						APEnvironment.MessageService.Information(
							string.Format(LicenseManager.Properties.Resources.LicenseSuccessfullyInstalled,
								_container.DisplayName), "LicenseSuccessfullyInstalled");
					}
					else
					{
						APEnvironment.MessageService.Error(LicenseManager.Properties.Resources.LicenseNotInstalled,
							"LicenseNotInstalled", _container.DisplayName);
						_installLicenseTextBox.Focus();
						DialogResult = DialogResult.None;
						return;
					}
				}
				catch (Exception ex)
				{
					APEnvironment.MessageService.Error(ex.Message, "ExceptionOnOnFinishClickWithInstallationPage");
					DialogResult = DialogResult.None;
					return;
				}
				finally
				{
					Cursor = Cursors.Default;
				}
			}

			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Recomputes the previous and next pages for the entered page, and focuses the ticket box
		/// whenever the activation path is chosen.
		/// </summary>
		protected override void OnWizardPageEnter(PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage wp, PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl wc)
		{
			base.OnWizardPageEnter(wp, wc);
			UpdatePageSequence(false);

			if (_activateLicenseRadioButton.Checked)
			{
				_ticketIdTextBox.Focus();
			}
		}

		/// <summary>
		/// With bInitialCall it selects the first visible page; otherwise it keeps the current one.
		/// It then caches that page's neighbors and sets the buttons. If the current page is not in
		/// the visible list, IndexOf returns -1, which gives no previous page and makes the first
		/// visible page the next one.
		/// </summary>
		private void UpdatePageSequence(bool bInitialCall)
		{
			var wizardPages = CalculateVisibleWizardPages();

			// determine selected page
			WizardPage selWizardPage;
			if (bInitialCall)
			{
				SelectPage(wizardPages[0]);
				selWizardPage = wizardPages[0];
			}
			else
			{
				selWizardPage = GetSelectedPage();
			}

			// determine previous page
			int index = Array.IndexOf(wizardPages, selWizardPage);
			_previousPage = null;
			if (index > 0)
			{
				_previousPage = wizardPages[index - 1];
			}

			// determine next page
			_nextPage = null;
			if (index < wizardPages.Length - 1)
			{
				_nextPage = wizardPages[index + 1];
			}

			wizardControl.EnableBackButton = _previousPage != null ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
			wizardControl.EnableCancelButton = WizardControl.Status.Enabled;
			wizardControl.EnableCloseButton = WizardControl.Status.Disabled;

			// Finish is never offered on the selection page, even when that page is last; on other
			// pages it is offered only on the last visible page.
			if (selWizardPage == _selectLicensesPage)
			{
				wizardControl.EnableFinishButton = WizardControl.Status.Disabled;
			}
			else
			{
				wizardControl.EnableFinishButton = _nextPage == null ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
			}

			wizardControl.EnableHelpButton = WizardControl.Status.Disabled;
			wizardControl.EnableNextButton = _nextPage != null ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
			wizardControl.EnableUpdateButton = WizardControl.Status.Disabled;
		}

		/// <summary>
		/// The visible order depends on the chosen action. For activation, the selection page is
		/// included only while the license list has rows and there is no repository result, or
		/// while the selection page is the current page.
		/// </summary>
		private WizardPage[] CalculateVisibleWizardPages()
		{
			if (_activateLicenseRadioButton.Checked)
			{
				// A repository result already names the licenses, so the selection page is left
				// out even when the list has rows.
				if ((_lvLicenses != null) && (_lvLicenses.Items.Count > 0))
				{
					//license selection will be shown in any case, no matter what this page was before
					if (_repositoryResult == null)
						return new[] {_whatToDoPage, _activationPage, _selectLicensesPage, _activationFinishPage};
					else
						return new[] {_whatToDoPage, _activationPage, _activationFinishPage};
				}

				if (GetSelectedPage() == _selectLicensesPage)
				{
					// show dialog staying in page _selectLicensesPage when there are no licenses to select
					return new[] {_whatToDoPage, _activationPage, _selectLicensesPage, _activationFinishPage};
				}

				return new[] {_whatToDoPage, _activationPage, _activationFinishPage};
			}

			if (_installLicenseRadioButton.Checked)
			{
				return new[] { _whatToDoPage, _installationPage };
			}

			if (_requestLicenseRadioButton.Checked)
			{
				return new[] { _whatToDoPage, _requestPage };
			}

			// With no action checked, only the first page is visible, so Next and Back are both
			// disabled.
			return new[] { _whatToDoPage };
		}

		/// <summary>
		/// Sets _bDuringRefill around the index change, so the ItemChecked handler does not
		/// recompute the page sequence while the page switches.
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

		/// <summary>
		/// The file dialog opens at the current text, and the text changes only when the user
		/// confirms.
		/// </summary>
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
		/// ItemChecked fires after the check state has changed. The page sequence is recomputed
		/// unless a refill or page switch is running, and Next is always re-evaluated.
		/// </summary>
		private void OnLvLicensesItemChecked(object sender, ItemCheckedEventArgs e)
		{
			if (!_bDuringRefill)
				UpdatePageSequence(false);
			SetEnableNext();
		}

		/// <summary>
		/// When a repository service exists, its result replaces _repositoryResult. A result fills
		/// the ticket box, which also triggers container preselection, and shows the count of
		/// selected licenses; a null result clears both.
		/// </summary>
		private void OnBtnSelectFromRepClick(object sender, EventArgs e)
		{
			ILicenseRepositoryService repositoryService = APEnvironment.TryCreateLicenseRepositoryService();
			if (repositoryService != null)
			{
				this._repositoryResult = repositoryService.Invoke();
				if (this._repositoryResult != null)
				{
					_ticketIdTextBox.Text = this._repositoryResult.TicketId;
					_lbSelectedLicenses.Text = string.Format(LicenseManager.Properties.Resources.NumberSelectedText,
						this._repositoryResult.SelectedLicenseIds.Count());
				}
				else
				{
					_ticketIdTextBox.Text = string.Empty;
					_lbSelectedLicenses.Text = string.Empty;
				}
			}
		}
        
		/// <summary>
		/// ItemCheck fires before the state changes, so CheckedItems still shows the old count
		/// here; ItemChecked re-evaluates Next afterwards.
		/// </summary>
		private void OnLvLicensesItemCheck(object sender, ItemCheckEventArgs e)
		{
			this.SetEnableNext();
		}

		private void OnTicketIdTextBoxTextChanged(object sender, EventArgs e)
		{
			PreSelectContainer();
		}

		/// <summary>
		/// Acts only once the ticket text passes IsValidTicket; an invalid URL shows ValidateUrl's
		/// error and stops. The communication manager is initialized here only on the first call,
		/// while OnNextClick re-initializes it on each attempt. Fetch errors are swallowed, which
		/// leaves the container selection unchanged.
		/// </summary>
		private void PreSelectContainer()
		{
			var stTicketId = _ticketIdTextBox.Text;
			if (IsValidTicket(stTicketId))
			{
				var url = ValidateUrl();
				if (string.IsNullOrEmpty(url))
				{
					return;
				}

				if (!_communicationManagerInitialized)
				{
					PELTELOR.ElreVia.CodeMeter.Communication554.CodeMeterWebCommunicationManager554.Initialize(url);
					_communicationManagerInitialized = true;
				}

				PELTELOR.ElreVia.CodeMeter.ITicketInformation ticketInformation = null;
				try
				{
					ticketInformation = PELTELOR.ElreVia.CodeMeter.Communication554.CodeMeterWebCommunicationManager554
						.GetTicketInformation(stTicketId);
				}
				catch (Exception){}

				PreSelectContainer(ticketInformation);
			}
		}

		/// <summary>
		/// Prefers a container whose firm codes include 6000437 when any ticket license uses it,
		/// then 5000304, then 101597, considering only ILicenseContainer2 containers. Selecting the
		/// matching entry in _cbContainer fires the selection handler, which sets _container.
		/// </summary>
		private void PreSelectContainer(PELTELOR.ElreVia.CodeMeter.ITicketInformation ticketInformation)
		{
			bool runtimeLicensesFound = false;
			bool localLicensesFound = false;
			bool fenvavel2LicensesFound = false;

			if (ticketInformation is null)
			{
				return;
			}

			foreach (var license in ticketInformation.TicketLicenses)
			{
				runtimeLicensesFound |= license.LicensingSystems.Any(p => p.FirmCode == 6000437);
				localLicensesFound |= license.LicensingSystems.Any(p => p.FirmCode == 101597);
				fenvavel2LicensesFound |= license.LicensingSystems.Any(p => p.FirmCode == 5000304);
			}

			ILicenseContainer bestContainer = null;
			if (runtimeLicensesFound)
			{
				bestContainer = _containerToLicenses.Keys.OfType<ILicenseContainer2>().FirstOrDefault(p => p.FirmCodes.Any(fc => fc == 6000437));
			}

			if (bestContainer == null && fenvavel2LicensesFound)
			{
				bestContainer = _containerToLicenses.Keys.OfType<ILicenseContainer2>().FirstOrDefault(p => p.FirmCodes.Any(fc => fc == 5000304));
			}

			if (bestContainer == null && localLicensesFound)
			{
				bestContainer = _containerToLicenses.Keys.OfType<ILicenseContainer2>().FirstOrDefault(p => p.FirmCodes.Any(fc => fc == 101597));
			}

			if (bestContainer != null)
			{
				var containerItem = this._cbContainer.Items.OfType<ContainerItem>().FirstOrDefault(p => MatchingContainerItem(p, bestContainer));
				if (containerItem != null)
				{
					this._cbContainer.SelectedIndex = _cbContainer.Items.IndexOf(containerItem);
				}
			}
		}

		/// <summary>
		/// Local and dongle containers match by serial number and boot applications by display
		/// name. Other types, and containers that do not implement ILicenseContainer4, never match.
		/// </summary>
		private bool MatchingContainerItem(ContainerItem item, ILicenseContainer bestContainer)
		{
			if (item.Container is ILicenseContainer4 container4)
			{
				switch (container4.ContainerType)
				{
					case ContainerType.Local:
					case ContainerType.Dongle:
						return item.Container.SerialNumber == bestContainer.SerialNumber;
					case ContainerType.BootApplication:
						return item.Container.DisplayName == bestContainer.DisplayName;
				}
			}
			return false;
		}

		/// <summary>
		/// Shared by all three container combo boxes, so the one that changed last sets _container;
		/// it is null when the item's container is not ILicenseContainer3. For the request-page
		/// combo box it also proposes a context file on the desktop named after the container's
		/// serial number.
		/// </summary>
		private void OnContainerComboboxSelectedIndexChanged(object sender, EventArgs e)
		{
			var senderComboBox = sender as ComboBox;
			var comboBox = sender as ComboBox;
			var selectedItem = comboBox?.SelectedItem as ContainerItem;
			this._container = selectedItem?.Container as ILicenseContainer3;
			if (senderComboBox == this._cbContainer2)
			{
				_contextFileTextBox.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), string.Format("Container_{0}", _container.SerialNumber + ".WibuCmRaC"));
				_contextFileTextBox.Refresh();
			}
		}

		/// <summary>
		/// Draws each entry itself and shows a tooltip with the highlighted entry's full text at
		/// its lower right, hiding the tooltip for entries that are not selected. Index -1, the
		/// edit area with nothing selected, draws empty text.
		/// </summary>
		private void OnShowContainerComboboxTooltip(object sender, DrawItemEventArgs args)
		{
			if (sender is ComboBox comboBox)
			{
				string itemText = args.Index >= 0 ? comboBox.GetItemText(comboBox.Items[args.Index]) : string.Empty;
				args.DrawBackground();
				using (SolidBrush solidBrush = new SolidBrush(args.ForeColor))
				{
					args.Graphics.DrawString(itemText, args.Font, solidBrush, args.Bounds);
				}

				if ((args.State & DrawItemState.Selected) == DrawItemState.Selected)
				{
					this._containerToolTip.Show(itemText, comboBox, args.Bounds.Right, args.Bounds.Bottom);
				}
				else
				{
					this._containerToolTip.Hide(comboBox);
				}

				args.DrawFocusRectangle();
			}
		}

		/// <summary>
		/// A server change retries container preselection, since the ticket lookup depends on the
		/// URL.
		/// </summary>
		private void OnLicenseServerComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			PreSelectContainer();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateLicensesWizardDialog));
			_whatToDoPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
			_installLicenseRadioButton = new System.Windows.Forms.RadioButton();
			_requestLicenseRadioButton = new System.Windows.Forms.RadioButton();
			_activateLicenseRadioButton = new System.Windows.Forms.RadioButton();
			_activationPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
			_lbContainer = new System.Windows.Forms.Label();
			_cbContainer = new System.Windows.Forms.ComboBox();
			_lbSelectedLicenses = new System.Windows.Forms.Label();
			_btnSelectFromRep = new System.Windows.Forms.Button();
			_licenseServerComboBox = new System.Windows.Forms.ComboBox();
			_ticketIdTextBox = new System.Windows.Forms.MaskedTextBox();
			_requestPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
			_cbContainer2 = new System.Windows.Forms.ComboBox();
			_contextFileButton = new System.Windows.Forms.Button();
			_contextFileTextBox = new System.Windows.Forms.TextBox();
			_vendorComboBox = new System.Windows.Forms.ComboBox();
			_installationPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
			label16 = new System.Windows.Forms.Label();
			_cbContainer3 = new System.Windows.Forms.ComboBox();
			label14 = new System.Windows.Forms.Label();
			_installLicenseButton = new System.Windows.Forms.Button();
			_installLicenseTextBox = new System.Windows.Forms.TextBox();
			_activationFinishPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
			_saveRequestFileDialog = new System.Windows.Forms.SaveFileDialog();
			_installLicenseFileDialog = new System.Windows.Forms.OpenFileDialog();
			_selectLicensesPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
			label12 = new System.Windows.Forms.Label();
			_lvLicenses = new System.Windows.Forms.ListView();
			columnHeader1 = new System.Windows.Forms.ColumnHeader();
			columnHeader2 = new System.Windows.Forms.ColumnHeader();
			columnHeader3 = new System.Windows.Forms.ColumnHeader();
			columnHeader4 = new System.Windows.Forms.ColumnHeader();
			_containerToolTip = new System.Windows.Forms.ToolTip();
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
			System.Windows.Forms.Label label13 = new System.Windows.Forms.Label();
			_whatToDoPage.SuspendLayout();
			_activationPage.SuspendLayout();
			_requestPage.SuspendLayout();
			_installationPage.SuspendLayout();
			_activationFinishPage.SuspendLayout();
			_selectLicensesPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// wizardControl
			// 
			this.wizardControl.Picture = ((System.Drawing.Image)(resources.GetObject("wizardControl.Picture")));
			this.wizardControl.SelectedIndex = 5;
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
			// label13
			// 
			resources.ApplyResources(label13, "label13");
			label13.FlatStyle = System.Windows.Forms.FlatStyle.System;
			label13.Name = "label13";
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
			this._activationPage.Controls.Add(this._lbContainer);
			this._activationPage.Controls.Add(this._cbContainer);
			this._activationPage.Controls.Add(this._lbSelectedLicenses);
			this._activationPage.Controls.Add(this._btnSelectFromRep);
			this._activationPage.Controls.Add(label7);
			this._activationPage.Controls.Add(this._licenseServerComboBox);
			this._activationPage.Controls.Add(label6);
			this._activationPage.Controls.Add(this._ticketIdTextBox);
			this._activationPage.Controls.Add(label4);
			this._activationPage.FullPage = false;
			this._activationPage.Name = "_activationPage";
			this._activationPage.Selected = false;
			// 
			// _lbContainer
			// 
			resources.ApplyResources(this._lbContainer, "_lbContainer");
			this._lbContainer.Name = "_lbContainer";
			// 
			// _cbContainer
			// 
			this._cbContainer.FormattingEnabled = true;
			resources.ApplyResources(this._cbContainer, "_cbContainer");
			this._cbContainer.Name = "_cbContainer";
			this._cbContainer.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this._cbContainer.SelectedIndexChanged += new System.EventHandler(this.OnContainerComboboxSelectedIndexChanged);
			this._cbContainer.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.OnShowContainerComboboxTooltip);
			// 
			// _lbSelectedLicenses
			// 
			resources.ApplyResources(this._lbSelectedLicenses, "_lbSelectedLicenses");
			this._lbSelectedLicenses.Name = "_lbSelectedLicenses";
			// 
			// _btnSelectFromRep
			// 
			resources.ApplyResources(this._btnSelectFromRep, "_btnSelectFromRep");
			this._btnSelectFromRep.Name = "_btnSelectFromRep";
			this._btnSelectFromRep.UseVisualStyleBackColor = true;
			this._btnSelectFromRep.Click += new System.EventHandler(this.OnBtnSelectFromRepClick);
			// 
			// _licenseServerComboBox
			// 
			this._licenseServerComboBox.FormattingEnabled = true;
			resources.ApplyResources(this._licenseServerComboBox, "_licenseServerComboBox");
			this._licenseServerComboBox.Name = "_licenseServerComboBox";
			this._licenseServerComboBox.Sorted = true;
			this._licenseServerComboBox.SelectedIndexChanged += new EventHandler(OnLicenseServerComboBoxSelectedIndexChanged);
			// 
			// _ticketIdTextBox
			// 
			resources.ApplyResources(this._ticketIdTextBox, "_ticketIdTextBox");
			this._ticketIdTextBox.Name = "_ticketIdTextBox";
			this._ticketIdTextBox.TextChanged += new System.EventHandler(OnTicketIdTextBoxTextChanged);
			// 
			// _requestPage
			// 
			resources.ApplyResources(this._requestPage, "_requestPage");
			this._requestPage.Controls.Add(label13);
			this._requestPage.Controls.Add(this._cbContainer2);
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
			// _cbContainer2
			// 
			this._cbContainer2.FormattingEnabled = true;
			resources.ApplyResources(this._cbContainer2, "_cbContainer2");
			this._cbContainer2.Name = "_cbContainer2";
			this._cbContainer2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this._cbContainer2.SelectedIndexChanged += new System.EventHandler(this.OnContainerComboboxSelectedIndexChanged);
			this._cbContainer2.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.OnShowContainerComboboxTooltip);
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
			this._installationPage.Controls.Add(label16);
			this._installationPage.Controls.Add(this._cbContainer3);
			this._installationPage.Controls.Add(label14);
			this._installationPage.Controls.Add(this._installLicenseButton);
			this._installationPage.Controls.Add(this._installLicenseTextBox);
			this._installationPage.Controls.Add(label11);
			this._installationPage.FullPage = false;
			this._installationPage.Name = "_installationPage";
			this._installationPage.Selected = false;
			// 
			// label16
			// 
			resources.ApplyResources(label16, "label16");
			label16.Name = "label16";
			// 
			// _cbContainer3
			// 
			this._cbContainer3.FormattingEnabled = true;
			resources.ApplyResources(this._cbContainer3, "_cbContainer3");
			this._cbContainer3.Name = "_cbContainer3";
			this._cbContainer3.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this._cbContainer3.SelectedIndexChanged += new System.EventHandler(this.OnContainerComboboxSelectedIndexChanged);
			this._cbContainer3.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.OnShowContainerComboboxTooltip);
			// 
			// label14
			// 
			resources.ApplyResources(label14, "label14");
			label14.Name = "label14";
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
			this._selectLicensesPage.Selected = false;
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
			this._lvLicenses.HideSelection = false;
			this._lvLicenses.Name = "_lvLicenses";
			this._lvLicenses.UseCompatibleStateImageBehavior = false;
			this._lvLicenses.View = System.Windows.Forms.View.Details;
			this._lvLicenses.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnLvLicensesItemCheck);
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
			// UpdateLicensesWizardDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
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

		/// <summary>
		/// Set by Initialize; it supplies the server URLs, vendors, containers and available firm
		/// codes.
		/// </summary>
		private IDictionary<ILicenseContainer4, IEnumerable<ILicenseInfo>> _containerToLicenses;
		/// <summary>
		/// Ticket information from the last Next on the activation page; the selection page reuses
		/// it and fetches the ticket again if it is null.
		/// </summary>
		private PELTELOR.ElreVia.CodeMeter.ITicketInformation _ticketInformation;
		/// <summary>
		/// The container chosen in whichever container combo box changed last; every activation,
		/// request and install call goes to it.
		/// </summary>
		private ILicenseContainer3 _container;
		/// <summary>
		/// Stays empty unless Initialize received a non-empty server, and is used only when no
		/// license has an activation URL.
		/// </summary>
		private string _stDefaultLicenseServer = string.Empty;
		/// <summary>
		/// Both neighbors come from the visible page sequence and are recomputed by
		/// UpdatePageSequence; null means there is no page in that direction.
		/// </summary>
		private WizardPage _previousPage;
		private WizardPage _nextPage;
		private IEnumerable<uint> _defaultFirmcodes;
		/// <summary>
		/// License name to ticket license id for activatable licenses; cleared on Back and rebuilt
		/// on each activation attempt.
		/// </summary>
		private LDictionary<string, uint> _licenseToId;
		/// <summary>
		/// True while the license list is refilled or a page is selected, which stops ItemChecked
		/// from recomputing the page sequence.
		/// </summary>
		private bool _bDuringRefill;
		/// <summary>
		/// Selection returned by the license repository service. While set, the selection page is
		/// left out and OnNextClick activates this selection directly.
		/// </summary>
		private ILicenseRepositoryResult _repositoryResult;
		/// <summary>
		/// Activation contexts built from the ticket, at most one per firm code and ticket id after
		/// Distinct.
		/// </summary>
		private LList<ILicenseActivationContext> _allLicenseActivationContexts;
		/// <summary>
		/// True when any ticket license carried an identification extension.
		/// </summary>
		private bool _bMixedTicket;
		/// <summary>
		/// False when the selection list shows only the placeholder row; SetEnableNext then keeps
		/// Next disabled.
		/// </summary>
		private bool _bOpenLicensesAvailable;
		private ILicenseContext _context;
		/// <summary>
		/// URL used for the last ticket fetch, reused when activating from the selection page.
		/// </summary>
		private string _stUrl = string.Empty;
		/// <summary>
		/// Tracks only the one-time initialization done in PreSelectContainer.
		/// </summary>
		private bool _communicationManagerInitialized;
		private System.ComponentModel.IContainer components;
		private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _whatToDoPage;
		private System.Windows.Forms.RadioButton _activateLicenseRadioButton;
		private System.Windows.Forms.RadioButton _requestLicenseRadioButton;
		private System.Windows.Forms.RadioButton _installLicenseRadioButton;
		private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _activationPage;
		private System.Windows.Forms.MaskedTextBox _ticketIdTextBox;
		private System.Windows.Forms.ComboBox _licenseServerComboBox;
		private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _requestPage;
		private System.Windows.Forms.ComboBox _vendorComboBox;
		private System.Windows.Forms.Button _contextFileButton;
		private System.Windows.Forms.TextBox _contextFileTextBox;
		private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _installationPage;
		private System.Windows.Forms.Button _installLicenseButton;
		private System.Windows.Forms.TextBox _installLicenseTextBox;
		private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _activationFinishPage;
		private System.Windows.Forms.SaveFileDialog _saveRequestFileDialog;
		private System.Windows.Forms.OpenFileDialog _installLicenseFileDialog;
		private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _selectLicensesPage;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.ListView _lvLicenses;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.Button _btnSelectFromRep;
		private System.Windows.Forms.Label _lbSelectedLicenses;
		private System.Windows.Forms.Label _lbContainer;
		private System.Windows.Forms.ComboBox _cbContainer;
		private System.Windows.Forms.ComboBox _cbContainer2;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.ComboBox _cbContainer3;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.ToolTip _containerToolTip;
	}
}
