/*
 * Runs a two-page dialog that sets up a data source object: the first page hosts the provider's
 * settings control, the second a browse control built from the data model the provider returns.
 * Initialize must be called before the dialog is shown, since it stores the object, provider,
 * project handle and guid, puts fresh provider settings on the object and fills the first page.
 * Next validates and browses with the current settings and then builds the browse page. Finish
 * lets the browse control write its result into the object, and UpdatePageSequence recomputes the
 * neighbouring pages and button states after each step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.ControlsContrib.Controls;
using PELTELOR.ElreVia.ControlsContrib.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DataSourcesObject
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_data_sources_manager.htm")]
	public partial class InitializeDataSourceWizard : WizardDialog
	{
		/// <summary>
		/// Neighbours of the selected page, recomputed by UpdatePageSequence; null at either end of
		/// the sequence, which disables the matching button.
		/// </summary>
		private WizardPage _previousPage;
		private WizardPage _nextPage;
		private IProvider _provider;
		private DataSourceObject _dso;
		private int _nProjectHandle;
		private Guid _objectGuid;
		/// <summary>
		/// Clone of the settings used for the last successful browse; Next compares against it to
		/// skip browsing again when nothing changed.
		/// </summary>
		private IProviderSettings _lastSettings;
		/// <summary>
		/// Created on each successful browse and kept so that Finish can fill the object from it.
		/// </summary>
		private IBrowseControl _browseControl;
		#region constructor
		public InitializeDataSourceWizard()
		{
			InitializeComponent();
		}
		#endregion

		#region public methods
		internal void Initialize(DataSourceObject dso, IProvider provider, int nProjectHandle, Guid objectGuid)
		{
			_dso = dso;
			_provider = provider;
			if (provider is IProviderValidateSettings)
			{
				//make the add wizard bigger to show message-panel
				MinimumSize = new System.Drawing.Size
					(MinimumSize.Width, MinimumSize.Height + 60);
			}
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;

			_communicationPage.Title = Strings.CommunicationPageTitle;
			_browsePage.Title = Strings.BrowsePageTitle;

			IProviderSettingsControl settingsControl = provider.CreateSettingsControl();
			APEnvironment.DpiAdapter.AdaptControl(settingsControl.Control);
            // The object gets new settings here, replacing whatever it held, before the control is
            // bound to it through the host.
            IProviderSettings settings = provider.CreateSettings();
            _dso.ProviderSettings = settings;
			settingsControl.Initialize(new ObjectProviderSettingsControlHost(dso, nProjectHandle, objectGuid));
			settingsControl.Reload();
			settingsControl.Control.Dock = DockStyle.Fill;
			// Clearing first means a repeated Initialize leaves only the newest settings control
			// on the page.
			_communicationPage.Controls.Clear();
			_communicationPage.Controls.Add(settingsControl.Control);
		}
		#endregion

		#region WizardPages
		private void SelectPage(WizardPage wizardPage)
		{
			wizardControl.SelectedIndex = 
				wizardControl.WizardPages.IndexOf(wizardPage);
		}

		private WizardPage GetSelectedPage()
		{
			return wizardControl.WizardPages[wizardControl.SelectedIndex];
		}

		#endregion

		#region OnEventHandle
		protected override void OnBackClick(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SelectPage(_previousPage);
			UpdatePageSequence(false);
		}

		protected override void OnNextClick(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Navigation is cancelled by default; only a successful path from the communication
			// page clears it, so errors, or any other page, keep the wizard where it is.
			e.Cancel = true;
			if (GetSelectedPage() == _communicationPage)
			{
                bool isLastSettingsEqual = false;
                // Both settings objects are serialized with a binary archive writer and their byte
                // buffers compared, so an unchanged configuration reuses the existing browse page
                // without browsing again.
                if (_lastSettings != null)
                {
                    System.IO.MemoryStream buffer1 = new System.IO.MemoryStream();
                    IArchiveWriter writer1 = APEnvironment.CreateNewBinaryArchiveWriter();
                    writer1.Initialize(buffer1, System.Text.Encoding.Unicode);
                    writer1.Save(_lastSettings);
                    System.IO.MemoryStream buffer2 = new System.IO.MemoryStream();
                    IArchiveWriter writer2 = APEnvironment.CreateNewBinaryArchiveWriter();
                    writer2.Initialize(buffer2, System.Text.Encoding.Unicode);
                    writer2.Save(_dso.ProviderSettings);

                    var bytes1 = buffer1.GetBuffer();
                    var bytes2 = buffer2.GetBuffer();
                    if (ArrayHelper.Equals(bytes1, bytes2))
                    {
                        isLastSettingsEqual = true;
                    }
                }

				if (_lastSettings == null || !isLastSettingsEqual)
				{
                    // Browse.
					IDataModelInformation dataModel = null;
					IEnumerable<IAdditionalBrowseInfo> additionalBrowseInfos = null;
					IEnumerable<ITaskDescription> tasks = null;
					try
					{
						Cursor = Cursors.WaitCursor;
                        // Validate.
                        var settingValidator = _provider as IProviderValidateSettings;
						if (settingValidator != null)
						{
							// A false result from Validate means cancel. Errors are shown in the
							// subtitle either way, but only a cancelling result turns it red and
							// stops here; otherwise the browse still runs.
							bool cancel = !settingValidator.Validate(_dso.ProviderSettings, _nProjectHandle, _objectGuid, ProviderValidationType.FirstTime, out var errors);
							if (errors.Any())
							{
								string error = string.Empty;
								foreach (IProviderSettingError settingError in errors)
								{
									// Each message is followed by a newline, so two errors give
									// two lines.
									error += settingError.Message + Environment.NewLine;
								}
								_communicationPage.SubTitle = error;
								if (cancel)
								{
									wizardControl.SubTitleColor = Color.Red;
									return;
								}
							}
						}

						dataModel = PerformBrowse();
						additionalBrowseInfos = _provider.AdditionalBrowseInfo;
						var provider2 = _provider as IProvider2;
						if (provider2 != null)
						{
							tasks = provider2.Tasks;
						}
					}
					catch (AggregateException ex)
					{
						_communicationPage.SubTitle = string.Join(Environment.NewLine,
							ex.InnerExceptions.Select(x => x.Message));
						wizardControl.SubTitleColor = Color.Red;
						return;
					}
					catch (Exception exc)
					{
						_communicationPage.SubTitle = exc.Message;
						wizardControl.SubTitleColor = Color.Red;
						return;
					}
					finally
					{
						// The wait cursor is restored on every path, including the early returns
						// above.
						Cursor = Cursors.Default;
					}
					// A null model leaves the wizard on the first page without any message.
					if (dataModel == null)
					{
						return;
					}

					// A clone is kept rather than the live reference; otherwise the comparison
					// above would compare the object's settings with themselves.
					_lastSettings = (IProviderSettings)_dso.ProviderSettings.Clone();
                    IUndoManager undoMgr = APEnvironment.CreateUndoMgr();
                    _browseControl = APEnvironment.CreateBrowseControl();
                    _browseControl.Initialize(_dso, dataModel, additionalBrowseInfos, undoMgr, true);
					// Tasks are passed only when the control supports the second interface, and
					// tasks is still null if the provider is not an IProvider2.
					var browseControl2 = _browseControl as IBrowseControl2;
					if (browseControl2 != null)
						browseControl2.Initialize2(tasks);
					((Control)_browseControl).Dock = DockStyle.Fill;
					_browsePage.Controls.Clear();
					_browsePage.Controls.Add((Control)_browseControl);
				}
				SelectPage(_browsePage);
				e.Cancel = false;
			}
			// The early returns above skip this, so a red error subtitle stays visible; otherwise
			// the buttons are recomputed for the page now shown.
			UpdatePageSequence(false);
		}

		/// <summary>
		/// Providers with a lengthy browse run inside a progress window that hands them a progress
		/// callback, with a second delegate that returns null. All others are browsed directly
		/// within the click handler.
		/// </summary>
		private IDataModelInformation PerformBrowse()
		{
			var credentialsProvider = APEnvironment.TryCreateProviderCredentialsImpl();
			var providerWithLengthyBrowse = _provider as IProviderWithLengthyBrowse;
			if (providerWithLengthyBrowse != null)
			{
				return LengthyOperationWindow.ShowDialog(this,
					progressCallback => providerWithLengthyBrowse.Browse(_dso.ProviderSettings, credentialsProvider, _nProjectHandle, _objectGuid, progressCallback),
					_ => null);
			}

			return _provider.Browse(_dso.ProviderSettings, credentialsProvider, _nProjectHandle, _objectGuid);
		}

		/// <summary>
		/// From the browse page, the browse control first writes its selection into the object;
		/// from any other page the dialog closes with OK without filling it.
		/// </summary>
		protected override void OnFinishClick(object sender, EventArgs e)
		{
			if (GetSelectedPage() == _browsePage)
			{
				_browseControl.FillObject(_dso);
				DialogResult = DialogResult.OK;
			}
			else
			{
				DialogResult = DialogResult.OK;
			}
		}

		#endregion

		#region override methods
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The initial call forces the first page to be selected, whatever index the designer
			// set.
			UpdatePageSequence(true);
		}
		#endregion

		#region local methods
		/// <summary>
		/// Both pages are always visible, so the sequence is fixed: communication, then browse.
		/// </summary>
		private WizardPage[] CalculateVisibleWizardPages()
		{
			return new WizardPage[] { _communicationPage,_browsePage};
		}

		private void UpdatePageSequence(bool bInitialCall)
		{
			WizardPage[] pages = CalculateVisibleWizardPages();
			wizardControl.SubTitleColor = Color.Black;

			WizardPage selectedPage;
			if (bInitialCall)
			{
				SelectPage(pages[0]);
				selectedPage = pages[0];
			}
			else
			{
				selectedPage = GetSelectedPage();
			}

			// Resets the communication subtitle to its title text, clearing an error message left
			// from an earlier Next.
			if (selectedPage == _communicationPage)
			{
				selectedPage.SubTitle = Strings.CommunicationPageTitle;
			}

			// On the browse page nIndex is 1, so the previous page is the communication page and
			// next is null, which disables Next. On the first page the reverse holds.
			int nIndex = Array.IndexOf(pages, selectedPage);
			_previousPage = null;
			if (nIndex > 0)
			{
				_previousPage = pages[nIndex - 1];
			}

			_nextPage = null;
			if (nIndex < pages.Length - 1)
			{
				_nextPage = pages[nIndex + 1];
			}

			wizardControl.EnableBackButton = (_previousPage != null) ?
				WizardControl.Status.Enabled : WizardControl.Status.Disabled;
			wizardControl.EnableCancelButton = WizardControl.Status.Enabled;
			wizardControl.EnableCloseButton = WizardControl.Status.Disabled;
			// Finish stays enabled on both pages, so the wizard can also close from the first
			// page.
			wizardControl.EnableFinishButton = WizardControl.Status.Enabled;
			wizardControl.EnableHelpButton = WizardControl.Status.Disabled;
			wizardControl.EnableNextButton = (_nextPage != null) ?
				WizardControl.Status.Enabled : WizardControl.Status.Disabled;
			wizardControl.EnableUpdateButton = WizardControl.Status.Disabled;
		}
		#endregion
	}
}
