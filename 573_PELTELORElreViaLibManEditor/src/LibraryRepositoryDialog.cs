/*
 * Drives a modal form that lists library repositories in a combo box and shows their libraries in
 * a browser control, from which the user can install, uninstall, export, inspect details and
 * dependencies, and trust a library's certificate. The combo selection sets the browser's
 * repository filter, and both combo and browser selection changes lead to UpdateControlStates,
 * which enables buttons from the selected repository and the number of selected libraries. Install
 * and uninstall bracket their work in compound operations on the library manager. Install also
 * opens an undo compound action when a primary project is open. OnLoad initializes the browser
 * before filling the combo and subscribes to certificate-trust events, which OnHandleDestroyed
 * unsubscribes. The public automation members check a disposed flag, and some route work through
 * the engine's primary thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Linq;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManEditor.BrowserControl;
using PELTELOR.ElreVia.LibManEditor.TestAutomation;
using PELTELOR.ElreVia.LibManEditor.AddManagedLibrary;
using PELTELOR.ElreVia.LibManEditor.TestAutomation.Repository;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.LibManEditor
{
	#region LibraryRepositoryDialog

	/// <summary>
	/// Dialog for examining the installed libraries and the repositories, installing and uninstalling of libraries,
	/// editing the repository list and showing the details of a library.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_library_repository.htm")]
    [AssociatedOnlineHelpTopic("core.LibManObject.Installation.chm::/library_repository.htm")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes", Justification = "Will be fixed with FENVAVEL-91724")]
	public class LibraryRepositoryDialog : Form, ILibraryRepositoryProcessingLogicTestAutomationSupport, ILibraryRepositoryUserInteractions, ILibraryRepositoryPresentationLayerTestAutomationSupport
	{
		#region private fields

		/// <summary>
		/// Holds every repository from the library manager, followed by the single All entry, which
		/// means "no filter".
		/// </summary>
		private System.Windows.Forms.ComboBox _locationComboBox;
		private System.Windows.Forms.Button _editLocationsButton;
		private System.Windows.Forms.Button _installButton;
		private System.Windows.Forms.Button _uninstallButton;
		private System.Windows.Forms.Label _locationLabel;
		private System.Windows.Forms.Button _detailsButton;
		private System.Windows.Forms.Button _dependenciesButton;
		private System.Windows.Forms.Button _closeButton;
		private System.Windows.Forms.Label _locationPathLabel;
		private System.Windows.Forms.Label _divider2;
		private System.Windows.Forms.Label _divider;
		/// <summary>
		/// Shows the libraries and owns the library selection. Selected libraries come back as
		/// parallel arrays of libraries and their repositories.
		/// </summary>
		private LibraryBrowserControl _browser;
		private System.Windows.Forms.Button _libraryProfilesButton;
		private Button _findButton;
		private Button _exportButton;
		private Button _trustButton;
		private System.ComponentModel.Container components;
		#endregion

		/// <param name="disposing">true if called from <see cref="IDisposable.Dispose"/>; false if called from a destructor.</param>
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only on explicit disposal, and only if the container
			// exists.
			if( disposing )
				if (components != null) 
					components.Dispose();
			base.Dispose(disposing);
		}

		#region Form overrides

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The browser must be initialized before RefillLocations, because selecting a combo
			// item raises SelectedIndexChanged, which sets the browser's repository filter.
			_browser.Initialize(false, false, GUID_PERSISTENCYKEY, null, null);
			
			this.RefillLocations();
			this.UpdateControlStates();
			// Paired with the unsubscription in OnHandleDestroyed, so the security manager does
			// not keep calling into a destroyed dialog.
			APEnvironment.SecurityMgr.X509CertificateTrusted += this.OnX509CertificateTrusted;
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed (e);
			APEnvironment.SecurityMgr.X509CertificateTrusted -= this.OnX509CertificateTrusted;
		}
		
		#endregion

		#region UserInteractions
		/// <summary>
		/// Reacts to a changed trust status of a certificate.
		/// </summary>
		private void OnX509CertificateTrusted(object sender, X509CertificateTrustEventArgs e)
		{
			// Hands the newly trusted certificate to the browser so it can refresh what it shows
			// for libraries using it.
			_browser.RaiseChanged(e.TrustedCertificate);
		}
		
		/// <summary>
		/// Refills the combo box that lists the repositories and the 'All' selection.
		/// </summary>
		private void RefillLocations()
		{
			// Remembers the current selection before the items are cleared. On the first fill it
			// is null, so the first item gets selected instead.
			IManagedLibraryRepository reposToSelect = _locationComboBox.SelectedItem as IManagedLibraryRepository;
			try
			{
				_locationComboBox.BeginUpdate();
				_locationComboBox.Items.Clear();
				IManagedLibraryRepository[] rgRepos = APEnvironment.ManagedLibraryMgr.GetAllRepositories();
				Debug.Assert(rgRepos != null);
				foreach (IManagedLibraryRepository repo in rgRepos)
				{
					_locationComboBox.Items.Add(repo);
				}
				// The All entry is appended last, so index 0 is a real repository whenever one
				// exists.
				_locationComboBox.Items.Add(AllManagedLibrariesRepository.Singleton);
			}
			finally
			{
				_locationComboBox.EndUpdate();
				// Runs in finally, so a selection is re-applied even if filling the list throws.
				// For example, with items [A, B, All] and B selected before the refill, B is
				// selected again.
				if (reposToSelect == null && _locationComboBox.Items.Count > 0)
				{
					reposToSelect = (IManagedLibraryRepository) _locationComboBox.Items[0];
				}

				if (reposToSelect != null)
				{
					_locationComboBox.SelectedItem = reposToSelect;
				}
			}
		}
		
		/// <summary>
		/// Enables/disables the buttons depending on the state of the selection.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S1541:Methods and properties should not be too complex", Justification = "Will be fixed with FENVAVEL-91724")]
		private void UpdateControlStates()
		{
			IManagedLibraryRepository selectedRepos = this.SelectedRepository;
			IManagedLibrary[] rgLibs;
			IManagedLibraryRepository[] rgRepos;
			this.GetSelectedLibraries(out rgLibs, out rgRepos);
			
			// True only when a concrete repository is selected, that is, neither nothing nor the
			// All entry.
			bool bAndAllRepoSelected = (selectedRepos != null && selectedRepos != AllManagedLibrariesRepository.Singleton);

			bool bIsVirtualRepository = bAndAllRepoSelected && selectedRepos is IVirtualManagedLibraryRepository;
			// A real, non-virtual repository. Only then may libraries be installed into it or
			// removed from it.
			bool bSinngleRepository = bAndAllRepoSelected  && (bIsVirtualRepository == false);
			
			// only allow install when a repository is selected
			_installButton.Enabled = bSinngleRepository;
			//only allow uninstall when a repository is selected and at least one library is selected
			_uninstallButton.Enabled = bSinngleRepository && rgLibs.Length > 0; 
			
			// Worked cases: All selected with one library gives details, dependencies and export
			// enabled but install and uninstall disabled. A virtual repository with one library
			// disables export as well.
			_exportButton.Enabled = rgLibs.Length == 1 && bIsVirtualRepository == false;
			_detailsButton.Enabled = rgLibs.Length == 1;
			// Offered only for exactly one library whose certificate the shared helper reports as
			// untrusted and self-signed.
			_trustButton.Enabled = (1 == rgLibs.Length && Common.UsesUntrustedSelfSignedCertificate(rgLibs[0]));
			//only allowed when a single library is selected
			_dependenciesButton.Enabled = rgLibs.Length == 1;			
		
			if (bSinngleRepository && bIsVirtualRepository == false)
			{
				//normalize path to ensure we only see the directory and not any special information from a virtual file system
				_locationPathLabel.Text = "(" + Common.NormalizePath(selectedRepos.RootFolder) + ")";
			}
			else
			{
				_locationPathLabel.Text = string.Empty;
			}
			
			// Only ever hides the button; nothing here makes it visible again.
			if (APEnvironment.ManagedLibraryMgr.LibraryProfileMgr == null)
				_libraryProfilesButton.Visible = false;
		}
		
		/// <summary>
		/// The currently selected repository or null.
		/// </summary>
		private IManagedLibraryRepository SelectedRepository
		{
			get
			{
				// Null when nothing is selected. The All entry is returned like any repository, so
				// callers compare against the singleton themselves.
				return _locationComboBox.SelectedItem as IManagedLibraryRepository;
			}
			set
			{
				_locationComboBox.SelectedItem = value;
				// When value is null or the combo ends up without a selection, the first item is
				// chosen, so a repository removed elsewhere falls back to index 0.
				if (_locationComboBox.SelectedItem == null && _locationComboBox.Items.Count > 0)
				{
					_locationComboBox.SelectedIndex = 0;
				}
			}
		}
		
		/// <summary>
		/// Returns the selected libraries and their repositories.
		/// </summary>
		private void GetSelectedLibraries(out IManagedLibrary[] libraries, out IManagedLibraryRepository[] repositories)
		{
			// Index i of libraries belongs to index i of repositories; the uninstall and export
			// code assert equal lengths.
			_browser.GetSelectedLibraries(out libraries, out repositories);
		}
		
		/// <summary>
		/// Displays the details dialog for the selected library.
		/// </summary>
		private void DisplayDetails()
		{
			IManagedLibrary[] rgLibs;
			IManagedLibraryRepository[] rgRepos;
			this.GetSelectedLibraries(out rgLibs, out rgRepos);

			// The Details button is enabled only for exactly one library, which is what makes
			// indexing [0] valid.
			Debug.Assert(rgLibs.Length == 1 && rgRepos.Length == 1);

			ModalDialogManager.Instance.CreateManagedManagedLibraryDetailsDialog(delegate(ManagedLibraryDetailsDialog dialog)
				{
					IManagedLibraryRepository libOriginRepo = null;
					// Looks the library up by display name in the manager. If found, that instance
					// and its origin repository are shown; otherwise the selected library and its
					// repository are used.
					IManagedLibrary lib = APEnvironment.ManagedLibraryMgr.FindLibrary(rgLibs[0].DisplayName, out libOriginRepo);
					if (lib == null)
					{
						lib = rgLibs[0];
						libOriginRepo = rgRepos[0];
					}
					dialog.Initialize(lib, libOriginRepo, Guid.Empty);
					dialog.ShowDialog(this);
				});
		}

		private void TrustCertificate()
		{
			IManagedLibrary[] rgLibs;
			IManagedLibraryRepository[] rgRepos;
			this.GetSelectedLibraries(out rgLibs, out rgRepos);

			Debug.Assert(rgLibs.Length == 1 && rgRepos.Length == 1);

			// Does nothing unless the library supports verification, verifies successfully and
			// carries a certificate. Trusting may raise the trust event handled in
			// OnX509CertificateTrusted.
			if (rgLibs[0] is IManagedLibrary6 library && library.SupportsVerification && library.IsVerified() && library.Certificate != null)
				APEnvironment.SecurityMgr.TrustCertificate(library.Certificate);
		}
		
		/// <summary>
		/// Displays the dependencies dialog for the selected library.
		/// </summary>
		private void DisplayDependencies()
		{
			IManagedLibrary[] rgLibs;
			IManagedLibraryRepository[] rgRepos;
			this.GetSelectedLibraries(out rgLibs, out rgRepos);

			Debug.Assert(rgLibs.Length == 1 && rgRepos.Length == 1);

			// With no dependencies, an information message from the resources is shown instead of
			// an empty dialog.
			if (rgLibs[0].Dependencies.Length > 0)
			{
				ManagedLibraryDependenciesDialog dlg = new ManagedLibraryDependenciesDialog();
				dlg.Initialize(rgLibs[0]);
				dlg.ShowDialog(this);
			}
			else
			{
				string stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoDependencies");
				APEnvironment.Engine.MessageService.Information(stMessage);
			}
		}

		private IManagedLibrary ConvertAndInstallLibrary(IManagedLibraryRepository repos, string stPath, Guid converterFactoryGuid)
		{
			try
			{
				var libraryUiServices = LibraryUIServices.Singleton as ILibraryUIServices;
				return libraryUiServices.ConvertAndInstallLibrary(this, repos, stPath, converterFactoryGuid);
			}
			catch(Exception ex)
			{
				// Any failure ends in null, which makes the caller record nothing. An error is
				// shown only when the exception carries a non-empty message.
				if (ex.Message != null && ex.Message != string.Empty)
				{
					APEnvironment.Engine.MessageService.Error(ex.Message);
				}
			}
			return null;
		}
	
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryRepositoryDialog));
			_browser = new LibraryBrowserControl();
			_editLocationsButton = new System.Windows.Forms.Button();
			_locationComboBox = new System.Windows.Forms.ComboBox();
			_installButton = new System.Windows.Forms.Button();
			_uninstallButton = new System.Windows.Forms.Button();
			_locationLabel = new System.Windows.Forms.Label();
			_detailsButton = new System.Windows.Forms.Button();
			_divider2 = new System.Windows.Forms.Label();
			_closeButton = new System.Windows.Forms.Button();
			_dependenciesButton = new System.Windows.Forms.Button();
			_divider = new System.Windows.Forms.Label();
			_locationPathLabel = new System.Windows.Forms.Label();
			_libraryProfilesButton = new System.Windows.Forms.Button();
			_findButton = new System.Windows.Forms.Button();
			_exportButton = new System.Windows.Forms.Button();
			_trustButton = new System.Windows.Forms.Button();
			GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
			groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			resources.ApplyResources(groupBox1, "groupBox1");
			groupBox1.Controls.Add(_browser);
			groupBox1.Name = "groupBox1";
			groupBox1.TabStop = false;
			// 
			// _browser
			// 
			resources.ApplyResources(_browser, "_browser");
			_browser.Name = "_browser";
			_browser.SelectionChanged += this._browser_SelectionChanged;
			// 
			// _editLocationsButton
			// 
			resources.ApplyResources(_editLocationsButton, "_editLocationsButton");
			_editLocationsButton.Name = "_editLocationsButton";
			_editLocationsButton.Click += this.OnEditLocationsButtonClick;
			// 
			// _locationComboBox
			// 
			resources.ApplyResources(_locationComboBox, "_locationComboBox");
			_locationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			_locationComboBox.Name = "_locationComboBox";
			_locationComboBox.SelectedIndexChanged += this.OnLocationComboBoxSelectedIndexChanged;
			// 
			// _installButton
			// 
			resources.ApplyResources(_installButton, "_installButton");
			_installButton.Name = "_installButton";
			_installButton.Click += this.OnInstallButtonClick;
			// 
			// _uninstallButton
			// 
			resources.ApplyResources(_uninstallButton, "_uninstallButton");
			_uninstallButton.Name = "_uninstallButton";
			_uninstallButton.Click += this.OnUninstallButtonClick;
			// 
			// _locationLabel
			// 
			resources.ApplyResources(_locationLabel, "_locationLabel");
			_locationLabel.Name = "_locationLabel";
			// 
			// _detailsButton
			// 
			resources.ApplyResources(_detailsButton, "_detailsButton");
			_detailsButton.Name = "_detailsButton";
			_detailsButton.Click += this.OnDetailsButtonClick;
			// 
			// _divider2
			// 
			resources.ApplyResources(_divider2, "_divider2");
			_divider2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			_divider2.Name = "_divider2";
			// 
			// _closeButton
			// 
			resources.ApplyResources(_closeButton, "_closeButton");
			_closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			_closeButton.Name = "_closeButton";
			// 
			// _dependenciesButton
			// 
			resources.ApplyResources(_dependenciesButton, "_dependenciesButton");
			_dependenciesButton.Name = "_dependenciesButton";
			_dependenciesButton.Click += this.OnDependenciesButtonClick;
			// 
			// _divider
			// 
			resources.ApplyResources(_divider, "_divider");
			_divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			_divider.Name = "_divider";
			// 
			// _locationPathLabel
			// 
			resources.ApplyResources(_locationPathLabel, "_locationPathLabel");
			_locationPathLabel.Name = "_locationPathLabel";
			_locationPathLabel.Paint += this.OnLocationPathLabelPaint;
			// 
			// _libraryProfilesButton
			// 
			resources.ApplyResources(_libraryProfilesButton, "_libraryProfilesButton");
			_libraryProfilesButton.Name = "_libraryProfilesButton";
			_libraryProfilesButton.UseVisualStyleBackColor = true;
			_libraryProfilesButton.Click += this._libraryProfilesButton_Click;
			// 
			// _findButton
			// 
			resources.ApplyResources(_findButton, "_findButton");
			_findButton.Name = "_findButton";
			_findButton.Click += this._findButton_Click;
			// 
			// _exportButton
			// 
			resources.ApplyResources(_exportButton, "_exportButton");
			_exportButton.Name = "_exportButton";
			_exportButton.Click += this.OnExportButtonClick;
			// 
			// _trustButton
			// 
			resources.ApplyResources(_trustButton, "_trustButton");
			_trustButton.Name = "_trustButton";
			_trustButton.Click += this.OnTrustButtonClick;
			// 
			// LibraryRepositoryDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = _closeButton;
			this.Controls.Add(_trustButton);
			this.Controls.Add(_exportButton);
			this.Controls.Add(_findButton);
			this.Controls.Add(_libraryProfilesButton);
			this.Controls.Add(groupBox1);
			this.Controls.Add(_locationPathLabel);
			this.Controls.Add(_divider);
			this.Controls.Add(_dependenciesButton);
			this.Controls.Add(_closeButton);
			this.Controls.Add(_divider2);
			this.Controls.Add(_detailsButton);
			this.Controls.Add(_locationLabel);
			this.Controls.Add(_installButton);
			this.Controls.Add(_uninstallButton);
			this.Controls.Add(_locationComboBox);
			this.Controls.Add(_editLocationsButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LibraryRepositoryDialog";
			this.ShowInTaskbar = false;
			groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Event handling

		private void OnLocationComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
		{
			IManagedLibraryRepository selectedRepos = _locationComboBox.SelectedItem as IManagedLibraryRepository;
			if (selectedRepos == null || (selectedRepos == AllManagedLibrariesRepository.Singleton))
			{
				_browser.SetRepositoryFilter(null);
			}
			else
			{
				_browser.SetRepositoryFilter(selectedRepos);
			}
			this.UpdateControlStates();
		}

		private void OnInstallButtonClick(object sender, System.EventArgs e)
		{
			// Null or empty means the user chose nothing. Then nothing is installed and only the
			// browser is refocused.
			ILibraryToInstall[] librariesToInstall = APEnvironment.SelectLibraryToInstallProvider.SelectLibrariesToInstall(this);
			if (librariesToInstall != null && librariesToInstall.Length > 0)
			{
				// Parallel lists of successfully installed libraries and the repository each went
				// into, later used to select them in the browser.
				LList<IManagedLibrary> aInstalledLibs = new LList<IManagedLibrary>();
				LList<IManagedLibraryRepository> aRepositories = new LList<IManagedLibraryRepository>();
				
				//installation is not allowed into All group
				Debug.Assert((SelectedRepository != null) && (SelectedRepository != AllManagedLibrariesRepository.Singleton));

				IUndoManager undomgr = null;
				try
				{
					Cursor.Current = Cursors.WaitCursor;

					// The undo compound action is opened only when a primary project is open and
					// it has an undo manager, and only then closed in finally.
					if (APEnvironment.Engine.Projects.PrimaryProject != null) 
					{ //install library into project => switch undo to compound action
						undomgr = APEnvironment.ObjectMgr.GetUndoManager(APEnvironment.Engine.Projects.PrimaryProject.Handle);
						if (undomgr != null)
						{
							undomgr.BeginCompoundAction(string.Empty);
						}
					}
					// Ended in the finally block below, so begin and end stay paired even if an
					// install throws outside the per-file catch.
					APEnvironment.ManagedLibraryMgr.BeginCompoundOperation(this.SelectedRepository);
					
					// install selected libraries
					foreach (ILibraryToInstall libraryToInstall in librariesToInstall)
					{
						try
						{
							// A per-file try means one failing file reports "path:\r\nmessage" and
							// the remaining files are still installed.
							this.InstallLibrary(libraryToInstall.ConverterFactory, aInstalledLibs, aRepositories, libraryToInstall.LocalPath);
						}
						catch (Exception ex)
						{
							string stMessage = string.Format("{0}:\r\n{1}", libraryToInstall.LocalPath, ex.Message);
							APEnvironment.Engine.MessageService.Error(stMessage);
						}
					}
				}
				finally
				{
					APEnvironment.ManagedLibraryMgr.EndCompoundOperation(this.SelectedRepository);
					
					if (undomgr != null)
					{
						undomgr.EndCompoundAction();
					}
					
					// Selects whatever did install, including after partial failure.
					_browser.SetSelectedLibraries(aInstalledLibs.ToArray(), aRepositories.ToArray(), true);
					Cursor.Current = Cursors.Default;
				}
			}
			_browser.Focus();
		}
		
		private void InstallLibrary(Guid converterFactoryGuid, LList<IManagedLibrary> libraries, LList<IManagedLibraryRepository> repositories, string stFileName)
		{
			IManagedLibrary lib = null;
			// An empty converter GUID means a native library file that is installed directly. Any
			// other GUID converts the file first.
			if (converterFactoryGuid == Guid.Empty)
			{
				lib = APEnvironment.ManagedLibraryMgr.InstallLibrary(this.SelectedRepository, stFileName, true);
			}
			else
			{
				lib = ConvertAndInstallLibrary(this.SelectedRepository, stFileName, converterFactoryGuid);
			}

			// Null means the install or conversion produced no library, so nothing is recorded for
			// selection.
			if (lib != null)
			{
				libraries.Add(lib);
				repositories.Add(this.SelectedRepository);
				// Installing can change how an existing node should look, so its icon is
				// invalidated when the node is already in the tree.
				AbstractLibraryNode node = _browser.FindNode(lib);
				if (node != null)
				{
					node.InvalidateIcon();
				}
			}
		}
		
		/// <summary>
		/// Handles the event when the user wants to uninstall the selected library from the repository.
		/// </summary>
		private void OnUninstallButtonClick(object sender, System.EventArgs e)
		{
			this.UnInstallSelectedLibrary(true);
		}
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be fixed with FENVAVEL-91724")]
		private void UnInstallSelectedLibrary(bool bShowUserPrompt)
		{
			//uninstallation is not allowed from All
			Debug.Assert((SelectedRepository != null) && (SelectedRepository != AllManagedLibrariesRepository.Singleton));

			IManagedLibrary[] rgLibs;
			IManagedLibraryRepository[] rgRepos;
			_browser.GetSelectedLibraries(out rgLibs, out rgRepos);
			Debug.Assert(rgLibs.Length == rgRepos.Length);
			
			// The user is asked only when bShowUserPrompt is true; the automation entry passes
			// false. The prompt text is singular for one library and plural otherwise.
			if (bShowUserPrompt && APEnvironment.Engine.MessageService.Prompt(
				rgLibs.Length == 1 ? Strings.DeleteLibraryPrompt : Strings.DeleteLibrariesPrompt,
				PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
				return;

			// Begins one compound operation per entry, duplicates included. For repositories [A,
			// A, B] that is Begin(A), Begin(A), Begin(B), matched by the same three End calls
			// below.
			foreach (IManagedLibraryRepository repo in rgRepos)
			{
				APEnvironment.ManagedLibraryMgr.BeginCompoundOperation(repo);
			}
				
			for (int i = 0; i < rgLibs.Length; i++)
			{
				IManagedLibrary libToRemove = rgLibs[i];
				IManagedLibraryRepository repository = rgRepos[i];
				try
				{
					// Errors are caught per library, so the loop always reaches the End calls and
					// later libraries are still removed.
					this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
					APEnvironment.ManagedLibraryMgr.UninstallLibrary(repository, libToRemove);
				}
				catch (Exception ex)
				{
					string stName;
					// Reading the name of a library whose removal failed may itself throw. Then an
					// empty name is used and the message has no name prefix.
					try
					{
						stName = libToRemove.DisplayName;
					}
					catch
					{
						stName = string.Empty;
					}
					string stMessage = ( stName.Length == 0 ) ? ex.Message : string.Format("{0}:\r\n{1}", stName, ex.Message);
					APEnvironment.Engine.MessageService.Error(stMessage);
				}
				finally
				{
					this.Cursor = System.Windows.Forms.Cursors.Default;               
				}
			}

			foreach (IManagedLibraryRepository repo in rgRepos)
			{
				APEnvironment.ManagedLibraryMgr.EndCompoundOperation(repo);
			}

			// Refreshes the browser after all removals and end calls have run.
			_browser.Update();
			_browser.Focus();
		}

		private void OnDetailsButtonClick(object sender, System.EventArgs e)
		{
			this.DisplayDetails();
		}

		private void OnDependenciesButtonClick(object sender, System.EventArgs e)
		{
			this.DisplayDependencies();
		}
		
		private void OnEditLocationsButtonClick(object sender, System.EventArgs e)
		{
			// Captured before the dialog, because the refill below may change the selection.
			IManagedLibraryRepository selectedRepos = this.SelectedRepository;
			ModalDialogManager.Instance.CreateManagedEditRepositoryLocationsDialog(delegate(EditRepositoryLocationsDialog dialog)
				{
					dialog.ShowDialog(this);
					this.RefillLocations();
					_browser.AddedOrRemovedLibraryRepository();
					// Goes through the setter, which falls back to the first item if the
					// repository was removed in the dialog.
					this.SelectedRepository = selectedRepos;
				});
		}
		
		private void _browser_SelectionChanged(object sender, EventArgs e)
		{
			this.UpdateControlStates();
		}

		private void _libraryProfilesButton_Click(object sender, EventArgs e)
		{
			LibraryProfilesDialog dialog = new LibraryProfilesDialog();

			dialog.ShowDialog(this);
		}

		private void _findButton_Click(object sender, EventArgs e)
		{
			// Returns library/repository pairs chosen in the find dialog; an empty result leaves
			// the current selection alone.
			var selectedLibraries = AddManagedLibraryDialog2.CreateAndShowFindDialog(this);
			if (selectedLibraries.Length > 0)
			{
				// Splits the pairs into the parallel arrays the browser expects, keeping their
				// order.
				var libraries = selectedLibraries.Select(lib => lib.Library).ToArray();
				var repositories = selectedLibraries.Select(lib => lib.Repo).ToArray();

				_browser.SetSelectedLibraries(libraries, repositories, true);
			}
		}

		#endregion

		private void OnLocationPathLabelPaint(object s, PaintEventArgs e)
		{
			Label label = (Label)s;
			using ( SolidBrush brush = new SolidBrush(label.BackColor) )
			{
				// Paint runs after the label has drawn its own text, so the client area is covered
				// with the back colour first. Then the text is redrawn with PathEllipsis, which
				// shortens the middle of a long path instead of clipping its end.
				e.Graphics.FillRectangle(brush, label.ClientRectangle);
			}
			TextRenderer.DrawText(e.Graphics, label.Text, label.Font, label.ClientRectangle, label.ForeColor, TextFormatFlags.PathEllipsis);
		}

		private void OnExportButtonClick(object sender, EventArgs e)
		{
			IManagedLibrary[] selectedLibraries;
			IManagedLibraryRepository[] selecteRepositories;
			_browser.GetSelectedLibraries(out selectedLibraries, out selecteRepositories);
			Debug.Assert(selectedLibraries.Length == selecteRepositories.Length);

			// The Export button is enabled only for exactly one library, so the first element is
			// that library.
			IManagedLibrary library = selectedLibraries.FirstOrDefault();
			Debug.Assert(library != null);
			LibraryUIServices.Singleton.ExportLibrary(this, library);
		}

		/// <summary>
		/// Key handed to the browser on initialization, under which it persists its state.
		/// </summary>
		private static readonly Guid GUID_PERSISTENCYKEY = new Guid("{8F340C70-313E-461c-839C-E3AFBA0E4902}");

		// Do not use this constructor directly. Use APEnvironment.LibraryManagerTestAutomationSupport.CreateManagedLibraryRepositoryDialog instead
		[Obsolete("Do not use this constructor directly. Use APEnvironment.LibraryManagerTestAutomationSupport.CreateManagedLibraryRepositoryDialog instead")]
		public LibraryRepositoryDialog()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Set from outside. Once true, CheckForDisposed makes the automation members throw.
		/// </summary>
		internal bool IsTestAutomationSupportDisposed { get; set; }

		#region ILibraryRepositoryProcessingLogicTestAutomationSupport implementation

		public void ShowEditRepositoryLocationsDialog()
		{
			this.CheckForDisposed();
			// Runs through the engine's primary-thread invoke because the dialog's controls belong
			// to the UI thread.
			APEnvironment.Engine.InvokeInPrimaryThread(new Action(this.ShowEditRepoLocationsDialog), new object[0], true);
		}

		public void RepositoryChanged(string stRepositoryName)
		{
			this.CheckForDisposed();
			// Matches by Name and takes the first hit; unknown names are ignored. Selecting an
			// item raises SelectedIndexChanged, which updates the filter and the buttons.
			IManagedLibraryRepository repository = _locationComboBox.Items.OfType<IManagedLibraryRepository>().FirstOrDefault(repo => repo.Name == stRepositoryName);
			if(repository != null)
				_locationComboBox.SelectedItem = repository;
		}

		public void ShowDetails()
		{
			this.CheckForDisposed();
			APEnvironment.Engine.InvokeInPrimaryThread(new Action(this.DisplayDetails), new object[0], true);
		}

		/// <summary>
		/// Selects library in the LibraryRepositoryDialog
		/// </summary>
		/// <param name="stTitle">Library title</param>
		/// <param name="stVersion">Library version</param>
		/// <returns>False if library was not unique or was not found</returns>
		public bool SelectLibrary(string stTitle, string stVersion)
		{
			this.CheckForDisposed();
			// Returns the browser's answer, which is false when the library is missing or not
			// unique.
			return _browser.SelectLibrary(stTitle, stVersion);
		}

		public void UninstallSelectedLibrary()
		{
			// Same path as the Uninstall button, but without asking the user.
			this.UnInstallSelectedLibrary(false);
		}

		public void CloseDialog()
		{
			this.CheckForDisposed();
			this.Close();
		}

		#endregion

		public bool IsEnabled(EEditorPosition eEditorPosition)
		{
			this.CheckForDisposed();
			// Reports button states so automation can check what a user could click. An unhandled
			// position asserts in debug builds and returns false.
			switch (eEditorPosition)
			{
				case EEditorPosition.Export:
					return _exportButton.Enabled;
				case EEditorPosition.Details:
					return _detailsButton.Enabled;
				case EEditorPosition.Uninstall:
					return _uninstallButton.Enabled;
				default:
					Debug.Assert(false, string.Format("Missing case {0} in LibraryRepositoryDialog.IsEnabled", eEditorPosition));
					return false;
			}
		}

		public bool ExistsLibrary(string stTitle, string stVersion)
		{
			return _browser.ExistsLibrary(stTitle, stVersion);
		}

		private void ShowEditRepoLocationsDialog()
		{
			// The click handler ignores sender and arguments, so passing nulls is enough.
			OnEditLocationsButtonClick(null, null);
		}

		private void CheckForDisposed()
		{
			if (this.IsTestAutomationSupportDisposed)
			{
				// Thrown for any automation member called after the support object was marked
				// disposed.
				throw new LibManAutotestException("ILibraryRepositoryProcessingLogicTestAutomationSupport has been already disposed");
			}
		}

		private void OnTrustButtonClick(object sender, EventArgs e)
		{
			this.TrustCertificate();
		}
	}

	#endregion
}
