namespace PELTELOR.ElreVia.VisualElemRepository {
	using System;
	using System.IO;
	using System.Xml;
	using System.Linq;
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.Collections;
	using System.Collections.Generic;
	
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.LibManObject;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.Core.Components;

	using PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter;
	using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
	using PELTELOR.ElreVia.VisualElemRepository.Profiles;

	using PELTELOR.ElreVia.Core.LanguageModel;
#region VisualElementRepository
	/// <summary>
	/// Implementation of the IVisualElementRepository interface
	/// </summary>
	/// <remarks>
	/// GUID is <c>FA774521-2853-4E29-BC6E-922D12C87D4C</c>
	/// </remarks>
	[TypeGuid("{FA774521-2853-4E29-BC6E-922D12C87D4C}")]
	[SystemInterface("PELTELOR.ElreVia.VisualElemRepository.IVisualElementRepository")]
	public class VisualElementRepository : IVisualElementRepository11, IVisualElementRepository10, IVisualElementRepository9, IVisualElementRepository8, IVisualElementRepository7, IVisualElementRepository6, IVisualElementRepository5, IVisualElementRepository4, IVisualElementRepository3, IVisualElementRepository2, IVisualElementRepository, IGenericInterfaceExtensionProvider, ISystemInstanceRequiresInitialization {
		#region fields
#pragma warning disable CS0649
		/// <summary>Profile name check type: company</summary>
		private const int CHECKPROFILE_COMPANY = 0;
		/// <summary>Profile name check type: extension</summary>
		private const int CHECKPROFILE_EXTENSION = 1;
		/// <summary>Profile name check type: version</summary>
		private const int CHECKPROFILE_VERSION = 2;
		/// <summary>Profile name check type: profile</summary>
		private const int CHECKPROFILE_PROFILE = 1;
		/// <summary>The collection of repository sources</summary>
		private RepositorySourceCollection _repSrcColl;
		/// <summary>Counts the nested updateactions</summary>
		/// <remarks>> 0 until outer update is Ended</remarks>
		private int _nUpdateCount = 0;
		/// <summary>list of sources that must be updated when last EndUpdate occurs</summary>
		Hashtable _htChangedRepositorySources = new Hashtable();
		/// <summary>
		/// The library displayname to use for the replacement for the <see cref="Constants.LibraryPlaceholder"/> 
		/// </summary>
		private string _stLibraryPlaceholderPath = null;

		/// <summary>bad elements but implement repository interfaces</summary>
		private RepositoryElementsCache _Elementscache;
		/// <summary>bad elements but implement repository interfaces</summary>
		private RepositoryInputsCache _InputsCache;
		/// <summary>
		/// The long running callback. This member is filled during an Update of the repository
		/// only, otherwise it's null
		/// </summary>
		private PercentageLongRunningCallback _currentCallback = null;

		/// <summary>
		/// Set after the first primary project switch so that the repository sources are checked
		/// only once.
		/// </summary>
		private bool _bConsistencyAfterPrimaryProjectSwitchChecked = false;

		/// <summary>
		/// Collection of interface extensions that hold all methods that are available always, independent from the
		/// actual visualization profile
		/// </summary>
		private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

		/// <summary>The profile that is loaded currently</summary>
		private RepositoryProfile _currentlyLoadedProfile;
#pragma warning restore CS0649
		#endregion fields
		#region constructor
		/// <summary>
		/// Creates an instanceof VisualElementRepository
		/// </summary>
		public VisualElementRepository() {
			// Default Caches:
			this._Elementscache = new RepositoryElementsCache(this);
			this._InputsCache = new RepositoryInputsCache(this);

			// create profile independent interface extension
			this._baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
		}
		#endregion constructor

		#region IVisualElementRepository Members
		/// <summary>
		/// Look the visual repository sourcelist for this repository source path
		/// </summary>
		/// <param name="stName">the repositorysource name</param>
		/// <returns>the repositorysource interface if inside the list, null if not</returns>
		private IRepositorySource2 FindVisualRepositorySource(string stName) {
			// Exact, case-sensitive name comparison. A matching source that is not an
			// IRepositorySource2 also yields null.
			foreach (IRepositorySource repository in this.Sources) {				
				if (repository.Name == stName) {
					return repository as IRepositorySource2;
				}
			}
			return null;
		}

		/// <summary>
		/// Initialization
		/// </summary>
		public void OnAllSystemInstancesAvailable() {
			// to make sure that the view window is open, wait for the engine Initialized event:
			((IEngine9)APEnvironment.Engine).Initialized += OnEngineInitialized;
			// creating control parameters has to be done after everything is consitent:
			APEnvironment.Engine.ConsoleReady += OnEngineConsoleReady;

			// Catch the event when switch the primary project
			// when switch to another Primaryproject, all cache need to be refresh
			// It is a dirty but valid solution (because cached will have 
			// been created in the scope of other primary project that probably
			// will be disposed when switch to a new one).
			APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += OnBeforePrimaryProjectSwitched;
			// catch the profile change, the caches need to be refreshed
			VisualProfileManager.Singleton.BeforeActiveProfileChanging += OnBeforeActiveProfileChanging;
			// catch the extensions change, the caches need to be refreshed
			VisualProfileManager.Singleton.BeforeActiveExtensionsChanging += OnBeforeActiveExtensionsChanging;			
			// catch the profile information change, the caches need to be refreshed
			VisualProfileManager.Singleton.ActiveProfileInformationLoaded += OnVisuProfileLoaded;
		}

		private void OnEngineConsoleReady() {
			TrgrExtHTMLControlInstIfReq();
		}

		/// <summary>
		/// Uninstall a visual element
		/// First the element will be removed from the visu library
		/// Second the RepositoryProfileFile is updated (relevant for install and uninstall)
		/// Third all Html files who use this element will be deleted from the repository source
		/// But the Unilib resource itself will be left in the project
		/// </summary>
		/// <param name="repository">the repository source</param>
		/// <param name="profile">The visualization profile</param>
		/// <param name="identification">the unique identification: see <see cref="IVisualElementIdentification"/></param> 
		public void UninstallElement(IRepositorySource repository, IVisualizationProfile profile, IVisualElementIdentification identification) {
			this.UninstallElement(repository, profile, identification, null);
		}
		private void DoUninstallElement(IRepositorySource repository, IVisualizationProfile profile, IVisualElementIdentification identification, string stLibraryPlaceholderPath) {
			if (repository == null) throw new ArgumentNullException("repository");
			if (!(repository is RepositorySource)) throw new ArgumentException("wrong type", "repository");
			if (profile == null) throw new ArgumentNullException("profile");
			if (!(profile is VisualizationProfile)) throw new ArgumentException("wrong type", "profile");

			// empty memory member that may be used by UpdateChangedRepositorySources after last EndUpdate: important for codebisectruntests
			if (!this.InstallNow) {
				// Only remembered in deferred mode, for the source update after the last
				// EndUpdate. If several calls fall into one bracket, the last caller's path is the
				// one used.
				_stLibraryPlaceholderPath = stLibraryPlaceholderPath;
			}

			RepositorySource src = (RepositorySource)repository;
			VisualizationProfile prof = (VisualizationProfile)profile;
		
			// inform
			RepositoryElementUninstallingEventArgs e = new RepositoryElementUninstallingEventArgs(src, identification);
			RaiseElementUninstalling(e);
			// A handler can veto by setting CancelException. It is thrown before anything is
			// changed in the source.
			if (e.CancelException != null) throw e.CancelException;
		
			// The InstallNow flag tells the source whether to apply the change at once or wait for
			// the deferred update.
			src.UninstallElement(identification, prof, this.InstallNow, stLibraryPlaceholderPath);
			if (!this.InstallNow) {
				// Stored with a null value as a set entry. The real source update happens in
				// UpdateChangedRepositorySources after the last EndUpdate.
				this._htChangedRepositorySources[src] = null;
			}

			// If installing with update and the last one is uninstalled, the converter device was created while installing it and has to be deleted again. 
			if (InstallNow) {
				// Only in immediate mode. In deferred mode the device is removed once, after the
				// last EndUpdate.
				VisuConverterDevice.UninstallDevice();
			}
		}
		/// <summary>
		/// Uninstall an element from the system repository or the repository source on the given path.
		/// </summary>
		/// <param name="repository">an instance of a repository source</param>
		/// <param name="identification">an instance which is able to identify the element to install.</param>
		///<remarks>
		/// Do no longer use this method, use <code>UninstallElement(IRepositorySource repository, IVisualizationProfile profile, IVisualElementIdentification identification)</code> instead
		///
		/// When Update is called while no automatic installation of profiles refers to the install dir of an outer profile,
		/// an inner/fallback profile may take its place. This would lead to an update of the wrong repository or profile.
		/// The profile to operate on has to be given explicitly.
		/// 
		/// <note type="caller" tag="XRef">
		/// Use always <see cref="IProjectInstaller"/> for Add or Update operations as combined operation. Immediate
		/// <see cref="IVisualElementRepository"/> actions are not allowed during build, as well as the implemenation of 
		/// <see cref="IProjectInstaller"/>
		/// </note>
		///</remarks>
		[Obsolete("Use IVisualElementRepository2.UninstallElement(IRepositorySource, IVisualizationProfile, IVisualElementIdentification) instead")]
		public void UninstallElement(IRepositorySource repository, IVisualElementIdentification identification) {
			throw new InvalidOperationException("This method id no longer supported: Call UninstallElement(IRepositorySource repository, IVisualizationProfile profile, IVisualElementIdentification identification)");
		}

		/// <summary>
		/// Properties <see cref="IVisualElementRepository.Sources"/>.
		/// </summary>
		/// <value>all Visual Element Repository Sources</value>
		public IRepositorySourceCollection Sources {
			get { return this._repSrcColl; }
		}

		#endregion IVisualElementRepository Members


		/// <summary>
		/// Checks the element to install.
		/// </summary>
		/// <param name="stLibrary">The library that contains the element</param>
		/// <param name="stElementPouName">Name of the element pou.</param>
		/// <param name="placeholdersToDefine">Set the library placeholders to resolve</param>
		/// <param name="signElement">The remembered/output signature</param>
		/// <param name="stElementName">Name of the element name.</param>
		/// <exception cref="VisualElementRepositoryElementNotFoundException"/>
		/// <exception cref="VisualElementRepositoryNoVisuElementException"/>
		private static void CheckElementToInstall(string stLibrary, string stElementPouName, LibraryPlaceholderDefinitions placeholdersToDefine, out ISignature signElement, out string stElementName) {
			try {
				// Placeholders are defined and the library resolver is enabled only when
				// definitions are given. The finally below disables the resolver only in that same
				// case.
				if (placeholdersToDefine != null) {
					VisuRepositoryInstallationResolver.Singleton.DefinePlaceholders(placeholdersToDefine);
					VisuLibraryResolver.EnableDuringInstallation();
				}

				// 1. check visualization element existence
				signElement = Utilities.FindSignatureInLibrary(stLibrary, stElementPouName);
				if (signElement == null) {
					throw new VisualElementRepositoryElementNotFoundException();
				}
				VisualElementSignatureWrapper signwrapper = new VisualElementSignatureWrapper(signElement);
				// For Debugging ---Virtual Drive Letter D-does not work on some Versions of Win98-------------
				if (s_bDebug) {
					using (AuthFileStream fsDump = new AuthFileStream(@"D:\elementsinfo.txt", FileMode.OpenOrCreate))
					using (StreamWriter stw = new StreamWriter(fsDump)) {
						stw.Write(signwrapper.Dump());
					}
				}
				// Check for VisualBaseElement inheritance
				if (!signwrapper.Valid) {
					throw new VisualElementRepositoryNoVisuElementException();
				}
				// Ok, now we know for sure that the signature contains data about the
				// visualization element
				// So get the stored ElementName
				stElementName = signwrapper.ElementName;
			} finally {
				// unload the library because the Aboutdialog and Profile Update would cache an old library
				if (placeholdersToDefine!=null) { 
					VisuLibraryResolver.DisableDuringInstallation();
				}
				// Always runs, so failed resolutions from this check do not stick to later
				// installs.
				VisuRepositoryInstallationResolver.Singleton.ResetFailedResolutions();
			}
		}

		/// <summary>
		/// Gets the visuextension
		/// </summary>
		/// <param name="src">The source.</param>
		/// <param name="stVisualizationProfile">The visualization profile.</param>
		/// <param name="stElementPouName">Name of the element pou.</param>
		/// <param name="stElementName">Name of the element.</param>
		/// <param name="stCompany">The company.</param>
		/// <param name="stExtension">The extension.</param>
		/// <param name="stVersion">The version.</param>
		/// <exception cref="ExtensionElementInProfileException"/>
		private VisualizationProfile GetVisuExtension(RepositorySource src, string stVisualizationProfile, string stElementPouName, string stElementName, string stCompany, string stExtension, string stVersion) {
			System.Diagnostics.Debug.Assert(src != null);
			// if this is an extension, get that, this will increment the number of usages 
			// making sure that it is not deleted even if all elements that were previously
			// in it are uninstalled
			VisualizationProfile extension = src.GetVisualizationProfile(stExtension, false, stCompany, stVersion);
			VisualizationProfile profile = src.GetVisualizationProfile(stVisualizationProfile);
			// bug 17627: Install & LoadRepositoryProfileFile(of the extension) overwrite/delete existing entries of the profile that shall be linked, 
			// store this information in the extension to avoid mess up the profile. It is used in ApplyFilenameAttributes() during LoadProfileFile().
			((IVisualizationExtension)extension).ProfilePathToLink = 
				profile.RepositoryProfile.Content.ContentAssembly.Substring(0, profile.RepositoryProfile.Content.ContentAssembly.Length - 4);
			// use repository profile's isequal:
			foreach (IVisualElementIdentification elementId in profile.RepositoryProfile.Content.Elements) {
				if (elementId.TypeName.Equals(stElementPouName)) {
					throw new ExtensionElementInProfileException(stVisualizationProfile, stElementName, ((IVisualizationExtension)extension).DisplayName, src);
				}
			}
			return extension;
		}

		/// <summary>
		/// Installs the HMTL5 element.
		/// </summary>
		/// <param name="repository">The repository.</param>
		/// <param name="stElementName">Name of the element.</param>
		/// <param name="stCompany">The company.</param>
		/// <param name="stVersion">The version.</param>
		/// <param name="stElementPath">The element path.</param>
		private void DoInstallHtml5Element(IRepositorySource repository, string stElementName, string stCompany, string stVersion, string stElementPath) {
			if (repository == null) throw new ArgumentNullException("repository");
			if (!(repository is RepositorySource)) throw new ArgumentException("wrong type", "repository");

			// parameter checking
			CheckProfileName(stCompany, "stCompany", true, CHECKPROFILE_COMPANY);
			CheckProfileName(stElementName, "stElementName", true, CHECKPROFILE_EXTENSION);
			CheckProfileName(stVersion, "stVersion", true, CHECKPROFILE_VERSION);

			// In immediate mode a fresh helper is used and undone in the finally below. In
			// deferred mode the shared lazy helper collects all loads and is undone only by
			// UpdateChangedRepositorySources.
			LoadingStuffHelper loadhelper = InstallNow ? new LoadingStuffHelper() : _loadHelper.Value;
			try {
				RepositorySource src = (RepositorySource)repository;

				RepositoryElementInstallingEventArgs e = new RepositoryElementInstallingEventArgs(repository, stElementName, (ISignature)null);
				RaiseElementInstalling(e);
				if (e.CancelException != null) throw e.CancelException;

				// The VisuInputs system library is loaded before the control is installed. A
				// display name with a wildcard is used, so any version matches.
				loadhelper.AssurePrimaryProject();
				IManagedLibrary inputslib = Utilities.FindLibraryByDisplayName("VisuInputs, * (System)");
				loadhelper.AssureLibraryLoaded(inputslib, true);
				loadhelper.FinishLoadAllProjects(null);
				src.InstallHtml5Element(stElementPath);
				if (!InstallNow) {
					_htChangedRepositorySources[src] = null;
				}
			} finally {
				if (InstallNow) {
					loadhelper.UndoAll();
				}
			}
		}

		private void DoInstallElement(IRepositorySource repository, IVisualInstallationContext installationContext, LibraryPlaceholderDefinitions optPlaceholderDefinitions, LibraryPlaceholderDefinitions placeholdersMain, bool bExtension) {
			if (repository == null) throw new ArgumentNullException("repository");
			if (!(repository is RepositorySource)) throw new ArgumentException("wrong type", "repository");
			if (installationContext == null) throw new ArgumentNullException("installationContext");
			if (installationContext.MainLibrary == null) throw new MainLibraryNotDeterminedException();

			// empty memory member that may be used by UpdateChangedRepositorySources after last EndUpdate: important for codebisectruntests
			if (!this.InstallNow){
				// Same rule as for uninstall: in deferred mode the path of the last call in the
				// bracket is used by the final source update.
				_stLibraryPlaceholderPath = installationContext.LibraryPlaceholderPath;
			}

			// parameter checking
			string stExtension, stVersion, stCompany;
			CheckProfileNames(installationContext, bExtension, out stExtension, out stVersion, out stCompany);
			
			// Same helper rule as for HTML5 installs: a private helper when installing at once,
			// the shared one inside an update bracket.
			LoadingStuffHelper loadhelper = InstallNow ?  new LoadingStuffHelper() : _loadHelper.Value;
			string stVisualElementName = string.Empty;
			ISignature signElementPou = null;

			// This section is needed when using VisuLibraryResolverAttribute and this placeholder is only defined for the
			// profile in question. After resolving and installing the visu element is finished, so may be after switching
			// to another main library (and user console message in case of failed resolution)
			try { // 1. ------------------------------
				RepositorySource src = (RepositorySource)repository;

				VisualizationProfile profile = null;
				if (!bExtension) {
					// to figure out the compatible library display names we NEED to load the profile file. It's too bad (codebisect runtest) that it is not already loaded since it would be 
					// a shame to get a object not set exception propably masking a better error message (visuelementcannotload...) We'll do it on demand when resolving
					profile = src.GetVisualizationProfile(installationContext.ProfileName);
					System.Diagnostics.Debug.Assert(profile != null);
				}
				// Profile is null for extensions at this point. Their profile is only looked up
				// after the element check.
				LibraryPlaceholderDefinitions placeholdersToDefine = new LibraryPlaceholderDefinitions(installationContext.MainLibrary, profile);

				// Installation library for which the placeholders where resolved to determine the public interface.
				if (optPlaceholderDefinitions != null && !bExtension) {
					placeholdersToDefine.Merge(optPlaceholderDefinitions);
				}

				// The placeholders are active only inside this scope: for loading the library with
				// its dependencies and checking the element.
				using (new DuringInstallationHelper(placeholdersToDefine)) 
				{ // 2. ------------------------
					loadhelper.AssureLibraryLoadedWithDependencies(installationContext.Library, true, placeholdersToDefine, placeholdersMain);
					loadhelper.FinishLoadAllProjects(null);
					// now check for element existence and compatibility
					CheckElementToInstall(installationContext.Library, installationContext.ElementPouName, placeholdersToDefine, out signElementPou, out stVisualElementName);
				
					RepositoryElementInstallingEventArgs e = new RepositoryElementInstallingEventArgs(repository, stVisualElementName, signElementPou);
					RaiseElementInstalling(e);
					if (e.CancelException != null) throw e.CancelException;

					// The extension is fetched only after the element check, because its exception
					// message needs the element name that the check returns.
					if (bExtension) {
						System.Diagnostics.Debug.Assert(profile == null);
						// profile is needed to determine libraries to install (.compiled-library) and to determine the auto assign visu library, so retrieve this now.
						// calling with true for incrementing the number of usages
						profile = GetVisuExtension(src, installationContext.ProfileName, installationContext.ElementPouName, stVisualElementName, stCompany, stExtension, stVersion);
						System.Diagnostics.Debug.Assert(profile != null);
					}
					string[] alstDependantLibs = null;
					// The dependent libraries are read from the library already loaded above, so
					// this must stay after the loading.
					alstDependantLibs = LibrariesInformationUtil.GetDependantLibrariesFromLoadedLib(installationContext.Library);
					System.Diagnostics.Debug.Assert(alstDependantLibs != null);
					src.InstallElement(installationContext.Library, profile, installationContext.MainLibrary, signElementPou, alstDependantLibs, this.InstallNow, installationContext.LibraryPlaceholderPath);
				} 
				if (!InstallNow) {
					_htChangedRepositorySources[src] = null;
				}
			} finally {
				// In deferred mode neither the loaded libraries nor the converter device are
				// touched here. Both are cleaned up once, after the last EndUpdate.
				if (InstallNow) {
					loadhelper.UndoAll();
					// For now, a new device configurator is created after installing a visu element. Hence the device created by visu converter has to be deleted again.
					// the check for whether the ui activation exists in UninstallDevice prevents us from closing the device to early if there is another visu element in update mode. This is done by the last EndUpdate.
					VisuConverterDevice.UninstallDevice();
				}
			}
		}

		/// <summary>
		/// For extensions, company, extension and version must all be set and valid. For profiles
		/// only the profile name is checked, and the three out values stay null.
		/// </summary>
		private void CheckProfileNames(IVisualInstallationContext installationContext, bool bExtension, out string stExtension, out string stVersion, out string stCompany) {
			stCompany = null;
			stExtension = null;
			stVersion = null;
			if (bExtension) {
				IVisualExtensionInstallationContext extinstallationContext = installationContext as IVisualExtensionInstallationContext;
				// An extension install needs an extension installation context. A plain profile
				// context is rejected.
				if (extinstallationContext == null)
					throw new ArgumentException("wrongtype", "installationContext");
				stCompany = extinstallationContext.Company;
				stExtension = extinstallationContext.Extension;
				stVersion = extinstallationContext.Version;
				CheckProfileName(stCompany, "stCompany", bExtension, CHECKPROFILE_COMPANY);
				CheckProfileName(stExtension, "stExtension", bExtension, CHECKPROFILE_EXTENSION);
				CheckProfileName(stVersion, "stVersion", bExtension, CHECKPROFILE_VERSION);
			} else {
				CheckProfileName(installationContext.ProfileName, "stVisualizationProfile", bExtension, CHECKPROFILE_PROFILE);
			}
		}

		/// <summary>
		/// Install a visual element into a profile.
		/// </summary>
		/// <param name="repository">an instance of a repository source</param> 
		/// <param name="stVisualizationProfile">the profile name</param>
		/// <param name="stLibrary">the visualization library containing the element to install</param>
		/// <param name="stMainLibrary">the main library the visualization library depends on</param>
		/// <param name="stElementPouName">the source pou name of the element to install</param>
		///<remarks>
		///When Update is called while no automatic installation of profiles refers to the install dir of an outer profile,
		///an inner/fallback profile may take its place. This would lead to an update of the wrong repository or profile.
		///The profile to operate on has to be given explicitly.
		/// 
		/// <note type="caller" tag="XRef">
		/// Use always <see cref="IProjectInstaller"/> for Add or Update operations as combined operation. Immediate
		/// <see cref="IVisualElementRepository"/> actions are not allowed during build, as well as the implemenation of 
		/// <see cref="IProjectInstaller"/>
		/// </note>
		///</remarks>
		public void InstallElement(IRepositorySource repository, string stVisualizationProfile, string stLibrary, string stMainLibrary, string stElementPouName) {
			InstallElement(repository, stVisualizationProfile, stLibrary, stMainLibrary, stElementPouName, null);
		}

		/// <summary>
		/// Install a visual element from the system repository or the repository source on the given path.
		/// </summary>
		/// <param name="repository">an instance of a repository source</param>
		/// <param name="stLibrary">a real name of a library</param>
		/// <param name="stElementPouName">the pou name in the library</param>
		///<remarks>
		/// Use InstallElement(IRepositorySource repository, IVisualizationProfile profile, string stLibrary, string stMainLibrary, string stElementPouName) instead
		///
		///When Update is called while no automatic installation of profiles refers to the install dir of an outer profile,
		///an inner/fallback profile may take its place. This would lead to an update of the wrong repository or profile.
		///The profile to operate on has to be given explicitly.
		///
		/// <note type="caller" tag="XRef">
		/// Use always <see cref="IProjectInstaller"/> for Add or Update operations as combined operation. Immediate
		/// <see cref="IVisualElementRepository"/> actions are not allowed during build, as well as the implemenation of 
		/// <see cref="IProjectInstaller"/>
		/// </note>
		///</remarks>
		[Obsolete("Use IVisualElementRepository2.InstallElement(IRepositorySource, string, string, string, string) instead")]
		public void InstallElement(IRepositorySource repository, string stLibrary, string stElementPouName) {
			throw new InvalidOperationException("This method id no longer supported: Call InstallElement(IRepositorySource repository, IVisualizationProfile profile, string stLibrary, string stMainLibrary, string stElementPouName)");
		}

		/// <summary>
		/// Delete a profile
		/// </summary>
		/// <param name="repository">the repository source</param>
		/// <param name="stProfileName">the profile to delete</param>
		public void DeleteProfile(IRepositorySource repository, string stProfileName) {
			if (repository == null) throw new ArgumentNullException("repository");
			RepositorySource src = repository as RepositorySource;
			if (src == null) throw new ArgumentException("repository");

			CheckProfileName(stProfileName, "stProfileName", false, CHECKPROFILE_PROFILE);
		
			RepositoryProfile profile = src.FindProfileByName(stProfileName, false);
			if (profile == null) throw new ProfileNotAvailableException(stProfileName, src);
			// Deleting the active profile is blocked only while a primary project is open and an
			// active profile is set. Without a project, any profile can be deleted.
			if (APEnvironment.Engine.Projects.PrimaryProject != null && VisualProfileManager.Singleton.ActiveProfileNoAutomaticAssign != null && profile._Profile.IsEqual(VisualProfileManager.Singleton.ActiveProfile, true))
				throw new InvalidOperationException("Deleting the active profile is not allowed");
			// The second argument tells the source whether the profile being deleted is an
			// extension.
			src.DeleteProfile(profile._Profile, profile._Profile is IVisualizationExtension);
		}


		/// <summary>
		/// Update the dynamic array visualelements informations of the repository profile queued in IInstallationContext
		/// </summary>
		/// <remarks>Only used for save as integrital.</remarks>
		/// <param name="repository">the repository source</param>
		/// <param name="stProfileName">the profile name</param>
		/// <param name="info">the IDynamicArrayInformation implementation</param>
		public void UpdateDynamicArrayInformation(IRepositorySource repository, string stProfileName, IDynamicArrayInformation info) {
			// nothing to do here but left in for interface backwards compatibility...
		}

		/// <summary>
		/// Update the dynamic array visualelements informations of the repository profile queued in IInstallationContext
		/// </summary>
		/// <remarks>Only used for save as integrital.</remarks>
		/// <param name="repository">the repository source</param>
		/// <param name="info">the IDynamicArrayInformation implementation</param>
		[Obsolete("Use IVisualElementRepository2.UpdateDynamicArrayInformation(IRepositorySource, string, IDynamicArrayInformation) instead")]
		public void UpdateDynamicArrayInformation(IRepositorySource repository, IDynamicArrayInformation info) {
			throw new InvalidOperationException("This method id no longer supported: Call UpdateDynamicArrayInformation(IRepositorySource repository, string stProfileName, IDynamicArrayInformation info)");
		}

		/// <summary>
		/// Handles Updating  and UpdateEnd
		/// </summary>
		public void BeginUpdate() {
			this._nUpdateCount++;
		}
		/// <summary>
		/// Handles Updating  and UpdateEnd
		/// </summary>
		public void EndUpdate() {
			// Each EndUpdate must pair with an earlier BeginUpdate. Only the call that brings the
			// count back to zero runs the deferred source updates.
			this._nUpdateCount--;
			if (this._nUpdateCount == 0) {
				UpdateChangedRepositorySources(null);
			}
		}
		/// <summary>
		/// Handles Updating  and UpdateEnd
		/// </summary>
		public void EndUpdate(PercentageLongRunningCallback callback) {
			// Same pairing rule as the overload without a callback. This callback is kept only
			// while the deferred updates run.
			this._nUpdateCount--;
			if (this._nUpdateCount == 0) {
				UpdateChangedRepositorySources(callback);
			}
		}

		/// <summary>
		/// Gets all the installed Visual elements in the specified <paramref name="bInAllProfiles"/>.
		/// </summary>
		/// <param name="bInAllProfiles">true, all the visual elements in all profiles; false only in the active profile </param>
		/// <returns>the list of installed visual elements, see <see cref="IVisualElementIdentification4"/></returns>
		public IVisualElementIdentification4[] GetAllInstalledElements(bool bInAllProfiles) {
			// True collects the elements of every profile in every source. False returns only the
			// active profile, its active extensions and the HTML5 controls.
			if (bInAllProfiles) {
				List<IVisualElementIdentification4> lst = new List<IVisualElementIdentification4>();
				foreach (RepositorySource src in this._repSrcColl) {
					foreach (RepositoryProfile profile in src._AvailableProfiles) {
						foreach (VisualElementIdentification element in profile._Content.Elements) {
							lst.Add(element);
						}
					}
				}
				return lst.ToArray();
			} else {
				#pragma warning disable CS0618
				return Array.ConvertAll(AllInstalledElements, delegate(IVisualElementIdentification inElem) { return (IVisualElementIdentification4)inElem; } );
				#pragma warning restore CS0618
			}
		}
		
		/// <summary>
		/// Gets the active profile's installed visual elements which are contained within the current active profile
		/// and all loaded extensions.
		/// </summary>
		/// <value>array list of VisuElemIdentification structs</value>
		public IVisualElementIdentification[] AllInstalledElements {
			get {
				List<IVisualElementIdentification> lstElmentsAll = new List<IVisualElementIdentification>();
				// fill only when manager available, e.g. during shutdown it is not available anymore, do not create it
				if (VisualProfileManager.Singleton.AccessingGetActiveProfileAllowed) {
					RepositoryProfile profile = this.ActiveProfileIf;
					if (profile != null) {
						lstElmentsAll.AddRange(profile.Content.Elements);
					}
					RepositoryProfile[] extensions = this.ActiveExtensionsIf;
					// during profile loading exceptions this is null
					if (extensions != null) {
						foreach (RepositoryProfile extension in extensions) {
							lstElmentsAll.AddRange(extension.Content.Elements);
						}
					}
					IEnumerable<IRepositoryContent2> html5contents = this.ActiveHtml5ControlsIf;
					if (html5contents != null) {
						foreach (RepositoryContent html5cnt in html5contents) {
							lstElmentsAll.AddRange(html5cnt.Elements);
						}
					}
				}

				return lstElmentsAll.ToArray();
			}
		}
		
		/// <summary>
		/// Gets all installed elements for the specified type name.
		/// </summary>
		/// <param name="stTypeName">Name of the type.</param>
		/// <returns>The VisuElem found</returns>
		public IVisualElementIdentification FindInstalledElement(string stTypeName) {
			return this.FindInstalledElement(stTypeName, true);
		}
		
		/// <summary>
		/// Gets all installed elements for the specified type name <param name="stElementType"></param> and version constraint <param name="constraint"></param> 
		/// </summary>
		/// <returns>The <see cref="IVisualElementIdentification"/> element identification object found</returns>
		public IVisualElementIdentification FindInstalledElement(string stElementType, IVersionConstraint constraint) {
			// The version constraint is not evaluated. The lookup is by type name only.
			return FindInstalledElement(stElementType);
		}
		
		/// <summary>
		/// Gets all installed VisuElems for the specified type name.
		/// </summary>
		/// <param name="stTypeName">Name of the type.</param>
		/// <param name="bInActiveProfileOnly"><c>true</c> if in active profile only.</param>
		/// <returns></returns>
		public IVisualElementIdentification FindInstalledElement(string stTypeName, bool bInActiveProfileOnly) {
			// Only the active-profile lookup through the cache exists. False always throws.
			if (bInActiveProfileOnly) {
				return this._Elementscache[stTypeName];
			} else {
				throw new NotImplementedException("This usage of the method is not yet implemented");
			}
		}

		/// <summary>
		/// Gets the active profile's installed properties which are contained within the current active profile
		/// </summary>
		/// <param name="bInAllProfiles">true, all the inputs in all profiles; false only in the active profile </param>
		/// <returns>the list of installed input properties, see <see cref="IVisualElementInputInformation3"/></returns>
		public IVisualElementInputInformation3[] GetAllInstalledInputs(bool bInAllProfiles) {
			if (bInAllProfiles) {
				List<IVisualElementInputInformation3> lst = new List<IVisualElementInputInformation3>();
				foreach (RepositorySource src in this._repSrcColl) {
					foreach (RepositoryProfile profile in src._AvailableProfiles) {
						foreach (VisualElementInputInformation input in profile._Content.Inputs) {
							lst.Add(input);
						}
					}
				}
				return lst.ToArray();
			} else {
				#pragma warning disable CS0618
				return Array.ConvertAll(AllInstalledInputs, delegate(IVisualElementInputInformation inInput) { return (IVisualElementInputInformation3)inInput; } );
                #pragma warning restore CS0618
            }
        }

		/// <summary>
		/// Gets the active profile's installed properties which are contained within the current active profile
		/// </summary>
		/// <value>Array list of VisualElementInputInformation structs</value>
		public IVisualElementInputInformation[] AllInstalledInputs {
			get {
				List<IVisualElementInputInformation> lstInputAll = new List<IVisualElementInputInformation>();
				// fill only when manager available, e.g. during shutdown it is not available anymore
				if (VisualProfileManager.Singleton.AccessingGetActiveProfileAllowed) {
					// retrieving active profile will fill profile manager if needed
					RepositoryProfile profile = this.ActiveProfileIf;
					// Unlike elements, inputs come only from the active profile, not from
					// extensions or HTML5 controls.
					if (profile != null) {
						lstInputAll.AddRange(profile.Content.Inputs);
					}
				}
				return lstInputAll.ToArray();
			}
		}

		/// <summary>
		/// Gets all installed elements for the specified type name.
		/// </summary>
		/// <param name="stTypeName">Name of the type.</param>
		/// <returns>The VisualElementInputInformation found</returns>
		public IVisualElementInputInformation FindInstalledInput(string stTypeName) {
			return this.FindInstalledInput(stTypeName, true);
		}

		/// <summary>
		/// Gets all installed VisualElmeInputs for the specified input <paramref name="stTypeName"/>.
		/// </summary>
		/// <param name="stTypeName">Name of the type.</param>
		/// <param name="bInActiveProfileOnly"><c>true</c> if in active profile only.</param>
		/// <returns>the search result <see cref="IVisualElementInputInformation"/>: element input object or null if not found </returns>
		public IVisualElementInputInformation FindInstalledInput(string stTypeName, bool bInActiveProfileOnly) {
			if (bInActiveProfileOnly) {
				return _InputsCache[stTypeName];
			} else {
				throw new NotImplementedException("This usage of the method is not yet implemented");
			}
		}

		/// <summary>
		/// Gets all installed input information for the specified input name <paramref name="stInputName"/> and version constraint <param name="constraint"></param> 
		/// </summary>
		/// <param name="stInputName">The input name</param>
		/// <returns>the search result <see cref="IVisualElementInputInformation"/>: input information object or null if no element is associated</returns>
		public IVisualElementInputInformation FindInstalledInput(string stInputName, IVersionConstraint constraint) {
			// The version constraint is not evaluated. The lookup is by input name only.
			return FindInstalledInput(stInputName);
		}

		/// <summary>
		/// Update the repository with all files located in the installation path.
		/// </summary>
		/// <param name="repository">an instance of a repository source</param>
		/// <param name="callback">given callback to report the current state during update or null</param>
		/// <remarks>
		/// Update with given callback is no longer supported, use Update(IRepositorySource repository, string stProfileName, PercentageLongRunningCallback callback) instead
		///
		/// When Update is called while no automatic installation of profiles refers to the install dir of an outer profile,
		///an inner/fallback profile may take its place. This would lead to an update of the wrong repository or profile.
		///The profile to operate on has to be given explicitly.
		///
		/// <note type="caller" tag="XRef">
		/// Use always <see cref="IProjectInstaller"/> for Add or Update operations as combined operation. Immediate
		/// <see cref="IVisualElementRepository"/> actions are not allowed during build, as well as the implemenation of 
		/// <see cref="IProjectInstaller"/>
		/// </note>
		/// </remarks>
		[Obsolete("Use IVisualElementRepository2.Update(IRepositorySource, string, string) instead")]
		public void Update(IRepositorySource repository, PercentageLongRunningCallback callback) {
			throw new InvalidOperationException("This method id no longer supported: Call Update(IRepositorySource repository, string stProfileName, PercentageLongRunningCallback callback)");
		}

		/// <summary>
		/// Update the repository with all files located in the installation path.
		/// </summary>
		/// <param name="repository">an instance of a repository source</param>
		/// <param name="stProfileName">the name of the profile to update</param>
		/// <param name="callback">given callback or null</param>
		///<remarks>
		/// When Update is called while no automatic installation of profiles refers to the install dir of an outer profile,
		///an inner/fallback profile may take its place. This would lead to an update of the wrong repository or profile.
		///The profile to operate on has to be given explicitly.
		///
		/// <note type="caller" tag="XRef">
		/// Use always <see cref="IProjectInstaller"/> for Add or Update operations as combined operation. Immediate
		/// <see cref="IVisualElementRepository"/> actions are not allowed during build, as well as the implemenation of 
		/// <see cref="IProjectInstaller"/>
		/// </note>
		///</remarks>
		public void Update(IRepositorySource repository, string stProfileName, PercentageLongRunningCallback callback) {
			this.DoUpdate(repository, stProfileName, callback, null);
		}
		private void DoUpdate(IRepositorySource repository, string stProfileName, PercentageLongRunningCallback callback, string stLibraryPlaceholderPath) {
			CheckProfileName(stProfileName, "stProfileName", false, CHECKPROFILE_PROFILE);
			UpdateEx(repository, stProfileName, false, callback, false, string.Empty, stLibraryPlaceholderPath);
		}

		/// <summary>
		/// Checks the consistency of the files, which are located under the defined installation path.
		/// </summary>
		/// <param name="stRootfolder">The root folder.</param>
		/// <param name="stReposName">Name of the repos.</param>
		/// <param name="messages">The messages.</param>
		/// <returns></returns>
		public bool CheckConsistency(string stRootfolder, string stReposName, out string[] messages) {
			return CheckConsistency(stRootfolder, stReposName, true, out messages);
		}

		/// <summary>
		/// Get visualization types map of installed visu elements/profile and visu elem inputs from the current active profile.
		/// </summary>
		public ICodegenerationTypesMap GetTypesMap() {
			CodegenerationTypesMap map = new CodegenerationTypesMap();
			RepositoryProfile profile = this.ActiveProfileIf;
			if (profile != null) {
				map.MergeWith(profile._Content.TypesMap);
			}
			return map;
		}
		
		/// <summary>
		/// Update the repository with all files located in the installation path.
		/// </summary>
		/// <param name="repository">the repository</param>
		/// <param name="stProfile">the profile</param>
		/// <param name="bWithDeclarations">if <c>true</c> then profile will be recreated from visu library 
		/// also updating the declarations in the profile file</param>
		/// <param name="callback">given callback or null</param>
		/// <param name="bExtension">whether <paramref name="stProfile"/> is an extension name. The extension profile will always be recreated</param>
		/// <param name="stExtensionToLink">The profile where the extension shall be injected.</param>
		/// <param name="stLibraryPlaceholderPath"></param>
		/// <remarks>will be obsolete with repository profile redesign when installing into an extension: <see cref="IVisualElementRepository.InstallElementInExtension"/></remarks>
		internal void UpdateEx(IRepositorySource repository, string stProfile, bool bWithDeclarations, PercentageLongRunningCallback callback, bool bExtension, string stExtensionToLink, string stLibraryPlaceholderPath) {
			RepositorySource src = repository as RepositorySource;
			if (src == null) throw new System.ArgumentException("wrong type", "src");
			// A null profile name ends the update silently, without an exception.
			if (stProfile == null) return;
			
			RepositoryProfile profile = bExtension ? src.FindExtensionByName(stProfile) : src.FindProfileByName(stProfile, false);
			if (profile == null) throw new ProfileNotAvailableException(stProfile, src);

			// The in-place source update is used only when declarations are not rebuilt and the
			// target is not an extension. Extensions are always recreated.
			if (!bWithDeclarations && !bExtension) {
				src.Update(callback, profile, stLibraryPlaceholderPath);
			} else {
				this.UpdateExRecreateProfile(repository, callback, bExtension, stExtensionToLink, stLibraryPlaceholderPath, src, profile);
			}
		}

		private void UpdateExRecreateProfile(IRepositorySource repository, PercentageLongRunningCallback callback, bool bExtension, string stExtensionToLink, string stLibraryPlaceholderPath, RepositorySource src, RepositoryProfile profile) {
			Exception exc = null;
			IVisualElementIdentification[] allElems = profile.Content.Elements;
			string stMainLibraryToUse = Utilities.GetMainLibraryDisplayNameFromProfile(profile.Profile);

			string stTempFolderForRollback = Path.Combine(Path.GetTempPath(), "VisualElemRepository");
			bool bRollback = false;
			// backup prior uninstall so no changes have to be done when the update fails
			CopyDirectoryRecursivelyAction uninstalledElementshelper = new CopyDirectoryRecursivelyAction(Path.GetDirectoryName(profile.Content.ContentAssembly), stTempFolderForRollback, false);
			// Copies in the opposite direction, from the temp folder back to the content folder.
			// It is only run (Redo) when the reinstall fails.
			CopyDirectoryRecursivelyAction backupHelper = new CopyDirectoryRecursivelyAction(stTempFolderForRollback, Path.GetDirectoryName(profile.Content.ContentAssembly), false);
			// Uninstall all elements from the repository, we'll reinstall the needed
			// ones from the visu library again (they might have changed so resolving their placeholders would fail otherwise)
			UpdateExUninstallElements(repository, profile, allElems, uninstalledElementshelper);
			// Taken before the reinstall loop because the uninstall step has already run and the
			// element list is a snapshot. For extensions it stays null.
			Dictionary<string, string> optLibPlaceholders = UpdateExDetermineLibPlaceholders(bExtension, allElems);
			// The reinstall runs inside its own update bracket, so every element is only queued.
			// The sources are updated by the EndUpdate in the finally.
			try {
				this.BeginUpdate();
				LibraryPlaceholderDefinitions mainLibPlaceholders = LibrariesInformationUtil.CreateVisuLibraryPlaceholderDefinitionsIf(stMainLibraryToUse);
				foreach (IVisualElementIdentification element in allElems) {
					if (bExtension) {
						// For an extension every element is reinstalled into the same extension,
						// which is linked to the profile given in stExtensionToLink.
						IVisualizationExtension ext = (IVisualizationExtension)profile.Profile;
						VisualExtensionInstallationContext visualExtensionInstallationContext =
							new VisualExtensionInstallationContext()
								{
									Company = ext.Company,
									Extension = ext.Name,
									Version = ext.Version,
									Library = element.InstallationLibrary,
									MainLibrary = stMainLibraryToUse,
									ElementPouName = element.TypeName,
									LibraryPlaceholderPath = stLibraryPlaceholderPath,
									ProfileName = stExtensionToLink
								};
						this.InstallElementInExtension(repository, visualExtensionInstallationContext, mainLibPlaceholders);
					} else {
						VisualProfileInstallationContext visualProfileInstallationContext =
							new VisualProfileInstallationContext()
								{
									ProfileName = profile.Profile.Name,
									Library = element.InstallationLibrary,
									MainLibrary = stMainLibraryToUse,
									// bug 17426: profile is retrieved anew from the visu library at install time (namely within updates), so original information is lost about placeholders!
									ElementPouName = element.TypeName,
									OptElementLibraryPlaceholderDefinitions = optLibPlaceholders,
									LibraryPlaceholderPath = stLibraryPlaceholderPath
								};
						this.InstallElement(repository, visualProfileInstallationContext, mainLibPlaceholders);
					}
				}
			} catch (Exception e) {
				// Any failure while reinstalling marks the profile for rollback. The exception is
				// kept and rethrown after the restore.
				bRollback = true;
				exc = e;
			} finally {
				try {
					// EndUpdate performs the real source update for all queued installs, so its
					// failure must also trigger the rollback.
					this.EndUpdate(callback);
				} catch (Exception e) {
					bRollback = true;
					exc = e;
				} finally {
					// if the profile could not be updated properly, we rollback the prior copied uninstallation of elements (redo both copy actions).
					if (bRollback) {
						// The order matters. First the backup is copied back over the content
						// folder, then the backup copy is undone, and last the profile information
						// is reloaded from the restored files, before the original exception is
						// rethrown.
						backupHelper.Redo();
						uninstalledElementshelper.Undo();
						src.GetVisualizationProfile(profile.Profile.Name).LoadVisuProfileInformation();
						throw exc;
					} else{
						// On success only the temporary backup copy is reversed. The reinstalled
						// content stays.
						uninstalledElementshelper.Undo();
					}
				}
			}
		}

		private static Dictionary<string, string> UpdateExDetermineLibPlaceholders(bool bExtension, IVisualElementIdentification[] allElems)
		{
			Dictionary<string,string> optLibPlaceholders = null;
			if (!bExtension) {
				optLibPlaceholders = new Dictionary<string, string>();
				foreach (IVisualElementIdentification element in allElems) {
					// Issue: With the introduction of the VisuLibrayResolver() attribute a visulibrary is explicit stored within the repository profile file
					// since the actual value is resolved after the profile has been loaded. During an update this information is lost since the definitions
					// in the profile cannot be deferred (code generator crash in NoSupportedInstallationMethodObject ctor if a part was null. 
					// The resolved explit versioned library cannot reused since we don`t know which other library has been resolved earlier. 
					// So this mechanism provides this information in combination with the version independent library references 
					optLibPlaceholders[LibrariesInformationUtil.VisuLibraryPlaceholderName(element.InstallationLibrary)] = element.InstallationLibrary;
				}
			}
			return optLibPlaceholders;
		}

		/// <summary>
		/// Backs up first, then uninstalls every element inside one update bracket. The real source
		/// update runs in the finally once all uninstalls are queued.
		/// </summary>
		private void UpdateExUninstallElements(IRepositorySource repository, RepositoryProfile profile, IVisualElementIdentification[] allElems, CopyDirectoryRecursivelyAction copyActionToTempFolder) {
			try {
				// Backup all content for a rollback if Update of profile fails
				copyActionToTempFolder.Redo();
				// Uninstall all content
				this.BeginUpdate();
				foreach (IVisualElementIdentification element in allElems) {
					this.UninstallElement(repository, profile.Profile, element);
				}
			} finally {
				this.EndUpdate();
			}
		}

		#region Events
		/// <summary>
		/// Contents of the installed html5 repository has changed.
		/// </summary>
		public event RepositoryElementEventHandler Html5ControlsChanged;

		/// <summary>
		/// Occurs when an element is installing.
		/// </summary>
		public event RepositoryElementInstallingEventHandler ElementInstalling {
			// CombineUnique keeps a handler only once, even if it subscribes twice. The weak
			// delegate does not keep subscribers alive.
			add { this._ehElemInstalling = WeakMulticastDelegate.CombineUnique(this._ehElemInstalling, value); }
			remove { this._ehElemInstalling = WeakMulticastDelegate.Remove(this._ehElemInstalling, value); }
		}

		/// <summary>
		/// Occurs when an element was installed.
		/// </summary>
		public event RepositoryElementEventHandler ElementInstalled {
			add { this._ehElemInstalled = WeakMulticastDelegate.CombineUnique(this._ehElemInstalled, value); }
			remove { this._ehElemInstalled = WeakMulticastDelegate.Remove(this._ehElemInstalled, value); }
		}

		/// <summary>
		/// Occurs when an element will be uninstalled.
		/// </summary>
		public event RepositoryElementUninstallingEventHandler ElementUninstalling {
			add { this._ehElemUninstalling = WeakMulticastDelegate.CombineUnique(this._ehElemUninstalling, value); }
			remove { this._ehElemUninstalling = WeakMulticastDelegate.Remove(this._ehElemUninstalling, value); }
		}

		/// <summary>
		/// Occurs when an element is uninstalled.
		/// </summary>
		public event RepositoryElementEventHandler ElementUninstalled {
			add { this._ehElemUninstalled = WeakMulticastDelegate.CombineUnique(this._ehElemUninstalled, value); }
			remove { this._ehElemUninstalled = WeakMulticastDelegate.Remove(this._ehElemUninstalled, value); }
		}

		/// <summary>
		/// Occurs when a <see cref="IRepositorySource"/> is added.
		/// </summary>
		public event RepositorySourceAddingEventHandler RepositorySourceAdding {
			add { this._ehRepSourceAdding = WeakMulticastDelegate.CombineUnique(this._ehRepSourceAdding, value); }
			remove { this._ehRepSourceAdding = WeakMulticastDelegate.Remove(this._ehRepSourceAdding, value); }
		}

		/// <summary>
		/// Occurs when a <see cref="IRepositorySource"/> is added.
		/// </summary>
		public event RepositorySourceEventHandler RepositorySourceAdded {
			add { this._ehRepSourceAdded = WeakMulticastDelegate.CombineUnique(this._ehRepSourceAdded, value); }
			remove { this._ehRepSourceAdded = WeakMulticastDelegate.Remove(this._ehRepSourceAdded, value); }
		}

		/// <summary>
		/// Occurs when a <see cref="IRepositorySource"/> is removed.
		/// </summary>
		public event RepositorySourceEventHandler RepositorySourceRemoved {
			add { this._ehRepSourceRemoved = WeakMulticastDelegate.CombineUnique(this._ehRepSourceRemoved, value); }
			remove { this._ehRepSourceRemoved = WeakMulticastDelegate.Remove(this._ehRepSourceRemoved, value); }
		}

		/// <summary>
		/// Occurs when a <see cref="IRepositorySource"/> will be removed.
		/// </summary>
		public event RepositorySourceRemovingEventHandler RepositorySourceRemoving {
			add { this._ehRepSourceRemoving = WeakMulticastDelegate.CombineUnique(this._ehRepSourceRemoving, value); }
			remove { this._ehRepSourceRemoving = WeakMulticastDelegate.Remove(this._ehRepSourceRemoving, value); }
		}

		/// <summary>
		/// Occurs when a <see cref="IRepositorySource"/> is moving.
		/// </summary>
		public event RepositorySourceMovingEventHandler RepositorySourceMoving {
			add { this._ehRepSourceMoving = WeakMulticastDelegate.CombineUnique(this._ehRepSourceMoving, value); }
			remove { this._ehRepSourceMoving = WeakMulticastDelegate.Remove(this._ehRepSourceMoving, value); }
		}

		/// <summary>
		/// Occurs when a <see cref="IRepositorySource"/> is moved.
		/// </summary>
		public event RepositorySourceMovedEventHandler RepositorySourceMoved {
			add { this._ehRepSourceMoved = WeakMulticastDelegate.CombineUnique(this._ehRepSourceMoved, value); }
			remove { this._ehRepSourceMoved = WeakMulticastDelegate.Remove(this._ehRepSourceMoved, value); }
		}

		/// <summary>
		/// Occurs when a <see cref="IRepositorySource"/> is updated.
		/// </summary>
		public event RepositorySourceUpdatedEventHandler RepositorySourceUpdated {
			add { this._ehRepSourceUpdated = WeakMulticastDelegate.CombineUnique(this._ehRepSourceUpdated, value); }
			remove { this._ehRepSourceUpdated = WeakMulticastDelegate.Remove(this._ehRepSourceUpdated, value); }
		}

		/// <summary>
		/// Occurs when a <see cref="IRepositorySource"/> is loaded.
		/// </summary>
		public event RepositorySourceEventHandler RepositorySourceLoaded {
			add { this._ehRepSourceLoaded = WeakMulticastDelegate.CombineUnique(this._ehRepSourceLoaded, value); }
			remove { this._ehRepSourceLoaded = WeakMulticastDelegate.Remove(this._ehRepSourceLoaded, value); }
		}

		/// <summary>
		/// Raises the ElementInstalling event.
		/// </summary>
		/// <param name="e">The <see cref="RepositoryElementInstallingEventArgs"/> instance containing the event data.</param>
		private void RaiseElementInstalling(RepositoryElementInstallingEventArgs e) {
			if (this._ehElemInstalling != null) {
				// Handlers are called through the weak delegate with this repository as the
				// sender.
				this._ehElemInstalling.Invoke(new object[] { this, e });
			}
		}

		/// <summary>
		/// Called when [element installed].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="RepositoryElementEventArgs"/> instance containing the event data.</param>
		private void OnElementInstalled(object sender, RepositoryElementEventArgs e) {
			if (this._ehElemInstalled != null) {
				this._ehElemInstalled.Invoke(new object[] { sender, e });
			}
		}

		/// <summary>
		/// Raises the ElementUninstalling event.
		/// </summary>
		/// <param name="e">The <see cref="RepositoryElementUninstallingEventArgs"/> instance containing the event data.</param>
		private void RaiseElementUninstalling(RepositoryElementUninstallingEventArgs e) {
			if (this._ehElemUninstalling != null) {
				this._ehElemUninstalling.Invoke(new object[] { this, e });
			}
		}

		/// <summary>
		/// Called when [element uninstalled].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="RepositoryElementEventArgs"/> instance containing the event data.</param>
		private void OnElementUninstalled(object sender, RepositoryElementEventArgs e) {
			if (this._ehElemUninstalled != null) {
				this._ehElemUninstalled.Invoke(new object[] { sender, e });
			}
		}

		/// <summary>
		/// Called when [repository source adding].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="RepositorySourceAddingEventArgs"/> instance containing the event data.</param>
		private void OnRepositorySourceAdding(object sender, RepositorySourceAddingEventArgs e) {
			if (this._ehRepSourceAdding != null) {
				this._ehRepSourceAdding.Invoke(new object[] { sender, e });
			}
		}

		/// <summary>
		/// Called when [repository source removing].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="RepositorySourceRemovingEventArgs"/> instance containing the event data.</param>
		private void OnRepositorySourceRemoving(object sender, RepositorySourceRemovingEventArgs e) {
			if (this._ehRepSourceRemoving != null) {
				this._ehRepSourceRemoving.Invoke(new object[] { sender, e });
			}
		}

		/// <summary>
		/// Called when [repository source added].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="RepositorySourceEventArgs"/> instance containing the event data.</param>
		private void OnRepositorySourceAdded(object sender, RepositorySourceEventArgs e) {
			// The order matters. First subscribe to the new source, then store the options (which
			// runs the consistency check), then rebuild the profile manager from scratch so the
			// new source's profiles take their place in source order.
			this.AttachToRepositorySource((RepositorySource)e.RepositorySource);
			this.StoreOptions(); // repository source added is the only possibility user can lead to change profile structure, difference to others: unlink 
			this.ClearProfileManager();
			this.RefillProfileManager(false);
			if (this._ehRepSourceAdded != null) {
				this._ehRepSourceAdded.Invoke(new object[] { sender, e });
			}
		}

		/// <summary>
		/// Called when [repository source removed].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="RepositorySourceEventArgs"/> instance containing the event data.</param>
		private void OnRepositorySourceRemoved(object sender, RepositorySourceEventArgs e) {
			// The source is unsubscribed before the manager is rebuilt, so its events no longer
			// reach this repository.
			this.DetachFromRepositorySource((RepositorySource)e.RepositorySource);
			this.StoreOptions(); // repository source added is the only possibility user can lead to change profile structure, difference to others: unlink 
			this.ClearProfileManager();
			this.RefillProfileManager(false);
			if (this._ehRepSourceRemoved != null) {
				this._ehRepSourceRemoved.Invoke(new object[] { sender, e });
			}
		}

		/// <summary>
		/// Called when [repository source moving].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="RepositorySourceMovingEventArgs"/> instance containing the event data.</param>
		private void OnRepositorySourceMoving(object sender, RepositorySourceMovingEventArgs e) {
			if (this._ehRepSourceMoving != null) {
				this._ehRepSourceMoving.Invoke(new object[] { sender, e });
			}
		}
		/// <summary>
		/// Called when [repository source moved].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="RepositorySourceMovedEventArgs"/> instance containing the event data.</param>
		private void OnRepositorySourceMoved(object sender, RepositorySourceMovedEventArgs e) {
			// A move only changes the order that is stored. The profile manager is not rebuilt
			// here.
			StoreOptions();

			if (this._ehRepSourceMoved != null) {
				this._ehRepSourceMoved.Invoke(new object[] { sender, e });
			}
		}

		/// <summary>
		/// Called when [repository source updated].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="RepositorySourceUpdatedEventArgs"/> instance containing the event data.</param>
		private void OnRepositorySourceUpdated(object sender, RepositorySourceUpdatedEventArgs e) {

			RepositoryProfile profile = null;
			if (APEnvironment.Engine.Projects.PrimaryProject != null) {
				// currentlyLoadedProfile is the profile being updated, but we must also check if a dependant profile was updated.
				IVisualizationProfile activeProfile = VisualProfileManager.Singleton.ActiveProfileNoAutomaticAssign;
				if (activeProfile != null) {
					// Sized for installed plus uninstalled elements, the only two lists scanned.
					List<IVisualElementIdentification> allElements = new List<IVisualElementIdentification>(e.InstalledElements.Length + e.UninstalledElements.Length);
					allElements.AddRange(e.InstalledElements);
					allElements.AddRange(e.UninstalledElements);
					foreach (IVisualElementIdentification4 element in allElements) {
						// see whether the updated profile is the active profile
						if (element.InstallationProfile.Profile == activeProfile) {
							profile = (RepositoryProfile)element.InstallationProfile;
							break;
						}
					}
				}
			}
			// Otherwise take the profile that is loaded currently: the profile being updated
			if (profile == null && this._currentlyLoadedProfile != null && e.Repository == this._currentlyLoadedProfile._Profile.ContainingSource) {
				profile = this._currentlyLoadedProfile;
			}

			if (this._ehRepSourceUpdated != null) {
				this._ehRepSourceUpdated.Invoke(new object[] { sender, e });
			}
		}
		
		/// <summary>
		/// Called when [repository source loaded].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="RepositorySourceEventArgs"/> instance containing the event data.</param>
		private void OnRepositorySourceLoaded(object sender, RepositorySourceEventArgs e) {
			if (this._ehRepSourceLoaded != null) {
				this._ehRepSourceLoaded.Invoke(new object[] { sender, e });
			}
		}
		#endregion Events
		#region Privates
		#region recent profile data
		/// <summary>
		/// the currently active profile (or null if no profile)
		/// </summary>
		private RepositoryProfile ActiveProfileIf {
			get {
				// test if profile (primary project available), during shutdown it is not / no need to fill the profile manager
				// this would lead to crash when accessing ContainingSource during filling...
				if (VisualProfileManager.Singleton.ActiveProfile != null) {
					// ActiveProfile being set implies the internal profile and its repository
					// profile exist. The asserts document this for debug builds.
					Debug.Assert(VisualProfileManager.Singleton._ActiveProfile != null);    // since we retrieved the conttaining profile
					Debug.Assert(VisualProfileManager.Singleton._ActiveProfile.RepositoryProfileInternal != null);       // therwise containing profile is null
					return VisualProfileManager.Singleton._ActiveProfile.RepositoryProfileInternal;
				} else {
					return null;
				}
			}
		}

		/// <summary>
		/// the currently active for the active profile (or null if none exist)
		/// </summary>
		/// <value></value>
		private RepositoryProfile[] ActiveExtensionsIf {
			get {
				if (VisualProfileManager.Singleton.ActiveExtensions != null) {
					IVisualizationProfile[] activeExtensions = VisualProfileManager.Singleton.ActiveExtensions;
					// make conversion
					List<RepositoryProfile> lstExtensions = new List<RepositoryProfile>();
					// Each active extension is cast to VisualizationProfile, so the manager must
					// hold only that type.
					foreach (VisualizationProfile ext in activeExtensions) {
						lstExtensions.Add(ext.RepositoryProfileInternal);
					}
					return lstExtensions.ToArray();
				} else {
					return null;
				}
			}
		}


		/// <summary>
		/// the currently active Html5Controls (or null if none exist)
		/// </summary>
		/// <value></value>
		private IEnumerable<IRepositoryContent2> ActiveHtml5ControlsIf {
			get {
				IEnumerable<IRepositoryContent2> activeHtml5Controls = VisualProfileManager.Singleton.AvailableHtml5Controls;
				return activeHtml5Controls;
			}
		}
		#endregion
		#region cache changes
		/// <summary>
		/// Called by the profile manager when the profile is changing.
		/// </summary>
		/// <param name="sender">The <see cref="VisualProfileManager"/> singleton</param>
		/// <param name="e">Sender change arguments</param>
		private void OnBeforeActiveProfileChanging(object sender, VisualizationProfileChangingEventArgs e) {
			// Every change of profile, extensions, project or loaded profile information drops the
			// element and input caches, so the next lookup rebuilds them from the new state.
			this.InvalidateCaches();
		}

		/// <summary>
		/// Called by the profile manager when the profile is changing.
		/// </summary>
		/// <param name="sender">The <see cref="VisualProfileManager"/> singleton</param>
		/// <param name="e">Sender change arguments</param>
		private void OnBeforeActiveExtensionsChanging(object sender, VisualizationExtensionsChangingEventArgs e) {
			this.InvalidateCaches();
		}
		/// <summary>
		/// called by the svs system
		/// </summary>
		/// <param name="oldProject">The project being closed</param>
		/// <param name="newProject">The project being activated</param>
		private void OnBeforePrimaryProjectSwitched(IProject oldProject, IProject newProject) {
			this.InvalidateCaches();
		}

		/// <summary>
		/// Called when [visu profile loaded].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="VisualizationProfileEventArgs"/> instance containing the event data.</param>
		private void OnVisuProfileLoaded(object sender, VisualizationProfileEventArgs e) {
			this.InvalidateCaches();
		}

		private void InvalidateCaches() {
			this._Elementscache.Invalidate();
			this._InputsCache.Invalidate();
		}

		#endregion cache changes
		/// <summary>
		/// So far nothing initialized, the virtual machine may not have been loaded, for this we need the finished engine
		/// </summary>
		private void OnEngineInitialized() {
			// Unsubscribed first so Initialize runs only once, even if the engine raises
			// Initialized again.
			((IEngine9)APEnvironment.Engine).Initialized -= this.OnEngineInitialized;
			this.Initialize();
		}
		/// <summary>
		/// create a instance of the options
		/// </summary>
		private void Initialize() {
			// init with empty profile (none available with the configured sources)
			try {
				// A failure here is not thrown. It is shown as an error once the UI is ready, and
				// the repository continues with whatever collection InitReadFromOptions set.
				this.InitReadFromOptions();
				FillProfileManager();
			} catch (Exception e) {
				// Error during repository Init
				new UIReadyDelayedErrorMessage(
					string.Format(PELTELOR.ElreVia.VisualElemRepository.Strings.ExceptionDuringRepositoryInit, e.Message));
			}

			// Outside the try, so the consistency check on the first project switch is wired up
			// even when initialization failed.
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += this.OnPrimaryProjectSwitched;
		}


		/// <summary>
		/// Fill the <see cref="VisualProfileManager"/> but consider what is already present for several calls, no matter when (latest at 1st PrimaryProjectSwitched)
		/// </summary>
		private void FillProfileManager() {
			this.RefillProfileManager(false);
		}

		private void ClearProfileManager() {
			// Removes every profile, extension and HTML5 entry. Callers refill the manager right
			// afterwards.
			VisualProfileManager.Singleton.Clear();
		}

		private void RefillProfileManager(bool bUpdate) {
			Debug.Assert(VisualProfileManager.Singleton != null, "MemberVisualProfileManager==null");

			// 1. remember what we got available
			Dictionary<string, object> inProfileManagerDefinedProfiles = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			Dictionary<string, object> inProfileManagerDefinedExtensions = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			// With bUpdate false nothing already in the manager is recorded, so every preloaded
			// profile is added. Callers clear the manager first.
			if (bUpdate) {
				foreach (IVisualizationProfile p in VisualProfileManager.Singleton.AvailableProfiles) {
					if (!inProfileManagerDefinedProfiles.ContainsKey(p.Name)) inProfileManagerDefinedProfiles.Add(p.Name, null);
				}
				foreach (IVisualizationExtension ext in VisualProfileManager.Singleton.AvailableExtensions) {
					if (!inProfileManagerDefinedExtensions.ContainsKey(ext.DisplayName)) inProfileManagerDefinedExtensions.Add(ext.DisplayName, null);
				}
			}

			// 2. update with those preloaded by the repository system from yet complete spectrum of profiles

			foreach (RepositorySource src in this._repSrcColl) {
				foreach (VisualizationProfile p in src.PreloadedProfiles(false)) {
					// Skips names that are already present. Together with the loop order over
					// _repSrcColl, this makes an earlier source shadow later ones.
					if (inProfileManagerDefinedProfiles.TryGetValue(p.Name, out _)) {
						continue;
					}

					VisualProfileManager.Singleton.AddProfile(p);
					inProfileManagerDefinedProfiles.Add(p.Name, null);
				}

				foreach (VisualizationExtension ext in src.PreloadedExtensions()) {
					if (inProfileManagerDefinedExtensions.TryGetValue(ext.DisplayName, out _)) {
						continue;
					}

					VisualProfileManager.Singleton.AddExtension(ext);
					inProfileManagerDefinedExtensions.Add(ext.DisplayName, null);
				}
			}
			// The HTML5 controls and the caches are always rebuilt after profiles and extensions
			// are refilled.
			RefillHtml5Controls();
		}


		/// <summary>
		/// Triggers the extension html5control installation if the according switch was given as command line argument 
		/// </summary>
		private void TrgrExtHTMLControlInstIfReq() {
			PELTELOR.ElreVia.Utilities.CommandLine commandLine = new PELTELOR.ElreVia.Utilities.CommandLine();
			foreach (var item in commandLine.Switches) {
				if (item == "installHTML5Element") {
					// Exactly two subjects are required: the repository name first and the control
					// file path second.
					if (commandLine.Subjects.Length != 2) {
						APEnvironment.MessageService.Error(Strings.InstallHtml5Error, "InstallHtml5ElementError", "--installHTML5Element requires two parameters.");
						Environment.ExitCode = 1;
					} else {
						string stRepoName = commandLine.Subjects[0];
						string stElementPath = commandLine.Subjects[1];
						// Parsing sits outside the try, so a file that cannot be parsed is not
						// turned into an exit code here.
						Html5ControlDataModel html5Datamodel = Html5ControlParser.ParseFileToDataModel(stElementPath, false);
						string stElementName = html5Datamodel.Name;
						try {
							// An unknown repository name yields null, which makes
							// DoInstallHtml5Element throw. The catch below then reports it and
							// sets exit code 1.
							IRepositorySource2 src = this.FindVisualRepositorySource(stRepoName);
							this.DoInstallHtml5Element(src, stElementName, html5Datamodel.Company, html5Datamodel.VersionString, stElementPath);
							Environment.ExitCode = 0;
						} catch (Exception e) {
							string stInstallError = Strings.InstallHtml5Error;
							stInstallError = String.Format(stInstallError, stElementName, e.Message);
							APEnvironment.MessageService.Error(stInstallError, "InstallHtml5ElementError", stInstallError);
							Environment.ExitCode = 1;
						}


					}
					// The application always shuts down and exits once the switch is found,
					// whether or not the install succeeded. Exit code 0 means success and 1 means
					// failure.
					APEnvironment.Engine.Shutdown();
					Environment.Exit(Environment.ExitCode);
				}
			}
		}

		/// <summary>
		/// Re-fills the html5 controls.
		/// </summary>
		public void RefillHtml5Controls() {
			// The old caches are invalidated before being replaced, because users may still hold
			// them.
			this.InvalidateCaches();
			// Default Caches:
			this._Elementscache = new RepositoryElementsCache(this);
			this._InputsCache = new RepositoryInputsCache(this);

			// The HTML5 repository list is rebuilt from scratch in source order. Sources without
			// HTML5 controls add nothing.
			VisualProfileManager.Singleton.ClearHtml5Repository();
			// update controls available since they come from the html5 repository, 
			// if the user adds, removes or updates repositories, this must be refetched.
			foreach (RepositorySource src in this._repSrcColl) {
				IRepositoryContent2 html5Controls = src.AvailableHtml5Controls;
				if (html5Controls != null) {
					VisualProfileManager.Singleton.AddHtml5Repository(html5Controls);
				}
			}

			// Raised with null event arguments, so handlers must not rely on them.
			this.Html5ControlsChanged?.Invoke(this, null);
		}

		/// <summary>
		/// Inits the default sources.
		/// </summary>
		private void InitReadFromOptions() {
			try {
				// Unsubscribes from the old collection before it is replaced, so its events no
				// longer reach this instance.
				this.DetachFromSourcesCollection();
				this._repSrcColl = OptionsHelper.LoadRepositorySources();
				// With no stored sources, or an empty list, the default collection with the system
				// repository is used.
				if (this._repSrcColl == null || this._repSrcColl.Count == 0) {
					this._repSrcColl = RepositorySourceCollection.SourcesWithSystemRepository;
				}
				// first installation of VisuElemRepository or update of VisuElemRepository plugin packages:
				_repSrcColl.AssureSystemRepository();
			} catch (Exception e) {
				// unreadable or unwritable? stop safe before construct error
				System.Diagnostics.Debug.WriteLine(e.ToString());
				// If the options cannot be read, an empty collection is used so the rest of the
				// class still has a non-null collection to attach to.
				this._repSrcColl = new RepositorySourceCollection();
			}
			// Runs in every case, including after an exception, so handlers always hang on the
			// collection now in use.
			this.AttachToSourcesCollection();
		}

		/// <summary>
		/// Checks the consitency of the repository sources.
		/// </summary>
		private void CheckRepositorySources() {
			// One summary information message is added only if at least one source reported a
			// problem.
			bool bCorrectionsMade = false;
			foreach (RepositorySource src in this._repSrcColl) {
				string[] messages;
				// Passes false for mentionUnknownNewVersions, unlike the public overload, so
				// unknown new versions are not reported during this check.
				CheckConsistency(src.RootFolder, src.Name, false, out messages);
				foreach (string message in messages) {
					bCorrectionsMade = true;
					APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, 
						new VisualElementRepositoryMessage(message, Severity.Error));
				}
			}
			if (bCorrectionsMade) {
				APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, 
					new VisualElementRepositoryMessage(Strings.ConsistencyCheck_Proposal, Severity.Information));
			}
		}
		
		/// <summary>
		/// Consistency check of the given source directory including all levels of the filesystem tree <param name="stRootfolder"></param>.
		/// </summary>
		/// <param name="stReposName">Name of the repository, which has to be checked.</param>
		/// <param name="stRootfolder">source directory.</param>
		/// <param name="mentionUnknownNewVersions">true to add unknown versions to the messages list; false to not</param>
		/// <param name="messages">information about changing during the check.</param>
		/// <returns>true if consistent; false if inconsistency fixed().</returns>
		private bool CheckConsistency(string stRootfolder, string stReposName, bool mentionUnknownNewVersions, out string[] messages) {
			if (stRootfolder == null) throw new ArgumentNullException("stRootfolder");
			if (stReposName == null) throw new ArgumentNullException("stReposName");
			
			return FileSystemRepositorySourceWrapper.CheckConsistency(stRootfolder, stReposName, mentionUnknownNewVersions, out messages);
		}

		/// <summary>
		/// Attaches to sources collection.
		/// </summary>
		private void AttachToSourcesCollection() {
			Debug.Assert(this._repSrcColl != null);
			this._repSrcColl.RepositorySourceAdding += this.OnRepositorySourceAdding;
			this._repSrcColl.RepositorySourceAdded += this.OnRepositorySourceAdded;
			this._repSrcColl.RepositorySourceRemoving += this.OnRepositorySourceRemoving;
			this._repSrcColl.RepositorySourceRemoved += this.OnRepositorySourceRemoved;
			this._repSrcColl.RepositorySourceMoving += this.OnRepositorySourceMoving;
			this._repSrcColl.RepositorySourceMoved += this.OnRepositorySourceMoved;
			foreach (RepositorySource src in this._repSrcColl) {
				this.AttachToRepositorySource(src);
			}
		}

		/// <summary>
		/// Detaches from sources collection.
		/// </summary>
		private void DetachFromSourcesCollection() {
			if (this._repSrcColl != null) {
				this._repSrcColl.RepositorySourceAdding -= this.OnRepositorySourceAdding;
				this._repSrcColl.RepositorySourceAdded -= this.OnRepositorySourceAdded;
				this._repSrcColl.RepositorySourceRemoving -= this.OnRepositorySourceRemoving;
				this._repSrcColl.RepositorySourceRemoved -= this.OnRepositorySourceRemoved;
				this._repSrcColl.RepositorySourceMoving -= this.OnRepositorySourceMoving;
				this._repSrcColl.RepositorySourceMoved -= this.OnRepositorySourceMoved;
				foreach (RepositorySource src in this._repSrcColl) {
					this.DetachFromRepositorySource(src);
				}
			}
		}

		/// <summary>
		/// Attaches to repository source.
		/// </summary>
		/// <param name="src">The source.</param>
		private void AttachToRepositorySource(RepositorySource src) {
			src.ElementInstalled += this.OnElementInstalled;
			src.ElementUninstalled += this.OnElementUninstalled;
			src.Updated += this.OnRepositorySourceUpdated;
			src.Loaded += this.OnRepositorySourceLoaded;
			src.ProfileAdded += this.OnRepositorySourceProfileAdded;
			src.ProfileRemoved += this.OnRepositorySourceProfileRemoved;
		}

		/// <summary>
		/// Occurs when Source Profile removed from a repository Sorce.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="PELTELOR.ElreVia.VisualElemRepository.Profiles.VisualizationProfileEventArgs"/> instance containing the event data.</param>
		private void OnRepositorySourceProfileRemoved(object sender, VisualizationProfileEventArgs e) {
			IVisualizationProfile[] installedProfiles = null;
			if (e.Profile is IVisualizationExtension) {
				installedProfiles = VisualProfileManager.Singleton.AvailableExtensions;
			} else {
				installedProfiles = VisualProfileManager.Singleton.AvailableProfiles;
			}
			foreach (IVisualizationProfile p in installedProfiles) {
				// Names are compared case-insensitively, as in RefillProfileManager. Only the
				// entry that belongs to the sending source is removed.
				if (p.Name.Equals(e.Profile.Name, StringComparison.OrdinalIgnoreCase)) {
					if (p is VisualizationProfile && ((VisualizationProfile)p).ContainingSource == sender) {
						if (e.Profile is IVisualizationExtension) {
							VisualProfileManager.Singleton.RemoveExtension(p);
						} else {
							VisualProfileManager.Singleton.RemoveProfile(p);
						}
						break;
					}
				}
			}
			// The refill keeps the remaining entries and adds whatever the sources now preload, so
			// a profile from another source with the same name can take the removed one's place.
			this.RefillProfileManager(true);
		}

		/// <summary>
		/// Occurs when Source Profile added to a repository source.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="PELTELOR.ElreVia.VisualElemRepository.Profiles.VisualizationProfileEventArgs"/> instance containing the event data.</param>
		private void OnRepositorySourceProfileAdded(object sender, VisualizationProfileEventArgs e) {
			IVisualizationProfile[] installedProfiles = null;
			if (e.Profile is IVisualizationExtension) {
				installedProfiles = VisualProfileManager.Singleton.AvailableExtensions;
			} else {
				installedProfiles = VisualProfileManager.Singleton.AvailableProfiles;
			}
			foreach (IVisualizationProfile p in installedProfiles) {
				if (p.Name.Equals(e.Profile.Name, StringComparison.OrdinalIgnoreCase)) {
					if (p is VisualizationProfile && e.Profile is VisualizationProfile) {
						VisualizationProfile installedProfile = (VisualizationProfile)p;
						VisualizationProfile properProfile = (VisualizationProfile)e.Profile;

						// If the new profile came from a source which was deeper in the list, ignore the event:
						if (_repSrcColl.IndexOf(properProfile.ContainingSource) >= _repSrcColl.IndexOf(installedProfile.ContainingSource)) break;

						if (e.Profile is IVisualizationExtension) {
							VisualProfileManager.Singleton.RemoveExtension(p);
						} else {
							VisualProfileManager.Singleton.RemoveProfile(p);
						}
						break;
					}
				}
			}
			this.RefillProfileManager(true);
		}

		/// <summary>
		/// Detaches from repository source.
		/// </summary>
		/// <param name="src">The source.</param>
		private void DetachFromRepositorySource(RepositorySource src) {
			src.ElementInstalled -= this.OnElementInstalled;
			src.ElementUninstalled -= this.OnElementUninstalled;
			src.Updated -= this.OnRepositorySourceUpdated;
			src.Loaded -= this.OnRepositorySourceLoaded;
			src.ProfileAdded -= this.OnRepositorySourceProfileAdded;
			src.ProfileRemoved -= this.OnRepositorySourceProfileRemoved;
		}

		/// <summary>
		/// Stores the options.
		/// </summary>
		private void StoreOptions() {
			// Every store of the options first runs the consistency check and reports its
			// messages.
			this.CheckRepositorySources();
			OptionsHelper.StoreRepositorySources(this._repSrcColl);
		}

		/// <summary>
		/// yes if Update pending
		/// no if update in progress
		/// </summary>
		private bool InstallNow {
			// True only while no BeginUpdate is open. In that case every install or uninstall acts
			// on its source at once. While the count is above zero, changed sources are only
			// collected, and they are updated when the last EndUpdate runs.
			get { return this._nUpdateCount == 0; }
		}
		
		/// <summary>
		/// To update repository source.
		/// </summary>
		/// <param name="callback"></param>
		private void UpdateChangedRepositorySources(PercentageLongRunningCallback callback) {
			try {
				if (callback != null) {
					this._currentCallback = callback;
				}

				// The Hashtable is used as a set: only keys matter and every value is null. A
				// source changed several times inside one update bracket is therefore updated only
				// once here.
				foreach (RepositorySource src in this._htChangedRepositorySources.Keys) {
					src.Update(new PercentageLongRunningCallback(this.LongRunningCallback), null, this._stLibraryPlaceholderPath);
				}
			} finally {
				// These resets sit in finally so that a failing source update still leaves no
				// callback, placeholder path, pending sources or loaded libraries behind for the
				// next bracket.
				this._currentCallback = null;
				this._stLibraryPlaceholderPath = null;
				this._htChangedRepositorySources.Clear(); 
				// Undoes everything the shared helper loaded during deferred installs. Immediate
				// installs use their own helper and undo it themselves.
				this._loadHelper.Value.UndoAll();
				// For now, a new device configurator is created after installing a visu element. Hence the device created by visu elem generator and profile update has to be deleted again.
				VisuConverterDevice.UninstallDevice();
			}
		}

		/// <summary>
		/// Checks the profile name.
		/// </summary>
		/// <param name="stProfileName">Name of the visu element profile.</param>
		/// <param name="stArgName">Name of the argument name.</param>
		/// <param name="bExtension">if set to <c>true</c> [extension].</param>
		/// <param name="nType">Type of the n.</param>
		private void CheckProfileName(string stProfileName, string stArgName, bool bExtension, int nType) {
			if (stProfileName == null) {
				throw new System.ArgumentNullException(stArgName);
			}
			Utilities.CheckProfileNameAndThrow(stProfileName, bExtension, nType);
		}

		/// <summary>
		/// Finish load all sources.
		/// </summary>
		private void FinishLoadAllSources() {
			foreach (RepositorySource src in this._repSrcColl) {
				// Makes sure each source has finished loading, in collection order.
				src.AssureLoaded();
			}
		}
		/// <summary>
		/// Long running callback
		/// </summary>
		/// <param name="iPercentFinished">Percent done for last repositoryupdate in one LongRunningCallback</param>
		private void LongRunningCallback(int iPercentFinished) {
			if (this._currentCallback != null) {
				this._currentCallback(iPercentFinished / Math.Min(1, this._htChangedRepositorySources.Count));
			}
		}

		/// <summary>
		/// Called when [primary project switched].
		/// Wait for ApProject or EditorProject to be loaded to check repository sources inconsistencies.
		/// </summary>
		/// <param name="oldProject">The old project.</param>
		/// <param name="newProject">The new project.</param>
		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject) {
			// The consistency check runs only on the first primary project switch after
			// initialization.
			if (this._bConsistencyAfterPrimaryProjectSwitchChecked) return;
			this.CheckRepositorySources();
			this._bConsistencyAfterPrimaryProjectSwitchChecked = true;
		}
		#region IGenericInterfaceExtension
		/// <summary>
		/// Attaches to event.
		/// </summary>
		/// <param name="stEvent">The st event.</param>
		/// <param name="callback">The callback.</param>
		public void AttachToEvent(string stEvent, GenericEventDelegate callback) {
			// Events are handled only by the profile-independent provider. Without it, attaching
			// throws.
			if (this._baseGenericInterfaceExtensionProvider != null) {
				this._baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
			} else {
				throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Supported generic function names.
		/// </summary>
		private static class GenericMethodNames {
			public const string GetTypesMapNoParam = "GetTypesMapNoParam";
		}
		/// <summary>
		/// Calls the function.
		/// </summary>
		/// <param name="stFunction">The st function.</param>
		/// <param name="functionData">The function data.</param>
		/// <returns></returns>
		public XmlDocument CallFunction(string stFunction, XmlDocument functionData) {
			// GetTypesMapNoParam is the only generic function. IsFunctionAvailable must stay in
			// step with this list.
			if ((stFunction == GenericMethodNames.GetTypesMapNoParam)) {
				return GenericGetTypesMapNoParam(functionData);
			} else {
				throw new NotImplementedException(string.Format("The method {0} is not implemented", stFunction));
			}
		}

		/// <summary>
		/// Detaches from event.
		/// </summary>
		/// <param name="stEvent">The st event.</param>
		/// <param name="callback">The callback.</param>
		public void DetachFromEvent(string stEvent, GenericEventDelegate callback) {
			if (this._baseGenericInterfaceExtensionProvider != null) {
				this._baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
			} else {
				throw new NotImplementedException();
			}
		}
		/// <summary>
		/// Gets the type map.
		/// </summary>
		/// <param name="param">empty param.</param>
		/// <returns>A xml document containing the type map</returns>
		private XmlDocument GenericGetTypesMapNoParam(XmlDocument param) {
			CodegenerationTypesMap map = (CodegenerationTypesMap)this.GetTypesMap();
			XmlDocument doc = new XmlDocument();
			// append the root element
			doc.AppendChild(doc.CreateElement("returnValue"));

			// Each map entry becomes an "entry" element with "type" and "value" attributes under
			// the "returnValue" root.
			foreach (var item in map.InternalMap) {
				XmlElement eleTypeMap = doc.CreateElement("entry");
				XmlAttribute typeAttr = doc.CreateAttribute("type");
				typeAttr.Value = item.Key;
				eleTypeMap.Attributes.Append(typeAttr);
				typeAttr = doc.CreateAttribute("value");
				typeAttr.Value = item.Value;
				eleTypeMap.Attributes.Append(typeAttr);
				doc.DocumentElement.AppendChild(eleTypeMap);
			}
			return doc;
		}

		/// <summary>
		/// Indicates whether the function is available.
		/// </summary>
		/// <param name="stFunction">The st function.</param>
		/// <returns></returns>
		public bool IsFunctionAvailable(string stFunction) {
			if ((stFunction == GenericMethodNames.GetTypesMapNoParam)) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Raises the event.
		/// </summary>
		/// <param name="stEvent">The st event.</param>
		/// <param name="eventData">The event data.</param>
		public void RaiseEvent(string stEvent, XmlDocument eventData) {
			if (this._baseGenericInterfaceExtensionProvider != null) {
				this._baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
			} else {
				throw new NotImplementedException();
			}
		}

		/// <summary>Returns the status code</summary>
		public int GetStatusCode() {
			// A fixed value that does not depend on the repository's state.
			return 3373055;
		}
		#endregion // IGenericInterfaceExtension

		#region IVisualElementRepository2 Members
		/// <summary>
		/// Installs an element within an extension.
		/// </summary>
		/// <param name="repository">Repository containing the profile and extension with the
		/// installation libraries located in the directory specified within the visu libraries
		/// directory part ("DottedIOUnion" for instance.</param>
		/// <param name="installationContext">The installation context.</param>
		/// <remarks>
		/// The elements library contained within the directory specified in the resources
		/// tag directoryname attribute
		/// </remarks>
		internal void InstallElementInExtension(IRepositorySource repository, IVisualExtensionInstallationContext installationContext, LibraryPlaceholderDefinitions placeholdersMain) {
			// For profile placeholders which are defined within the profile 
			if (installationContext.MainLibrary == null) {
				RepositorySource src = repository as RepositorySource;
				VisualizationProfile profile = src != null ? src.GetVisualizationProfile(installationContext.ProfileName) : null;
				if (profile != null) {
					// The main library is filled in only to satisfy the API. Extension installs
					// ignore it.
					installationContext.MainLibrary = Utilities.GetMainLibraryDisplayNameFromProfile(profile); // needed for the API but ignored for extensions
				}
			}
			// Special case: optLibPlaceholders need not be passed when installing into extensions, relevent visu info will be extracted from profile
			this.DoInstallElement(repository, installationContext, null, placeholdersMain, true);
		}

		/// <summary>
		/// Installs an element within an extension.
		/// </summary>
		/// <param name="repository">Repository containing the profile and extension with the
		/// installation libraries located in the directory specified within the visu libraries
		/// directory part ("DottedIOUnion" for instance.</param>
		/// <param name="stProfileNameToLink"></param>
		/// <param name="stCompany">The resource.</param>
		/// <param name="stExtension">The extension's name.</param>
		/// <param name="stVersion">The extension's version.</param>
		/// <param name="stLibrary">The library to install.</param>
		/// <param name="stElementPouName">The element pou name.</param>
		/// <param name="stMainLibrary"></param>
		/// <remarks>
		/// The elements library contained within the directory specified in the resources
		/// tag directoryname attribute
		/// </remarks>
		public void InstallElementInExtension(IRepositorySource repository, string stProfileNameToLink, string stCompany, string stExtension, string stVersion, string stLibrary, string stMainLibrary, string stElementPouName) {
			VisualExtensionInstallationContext installationContext = 
				new VisualExtensionInstallationContext() 
				{
					ProfileName = stProfileNameToLink,
					ElementPouName = stElementPouName, Library = stLibrary,
					MainLibrary = stMainLibrary, Company = stCompany, Extension = stExtension,
					Version = stVersion
				};
			// Special case: optLibPlaceholders need not be passed when installing into extensions, relevent visu info will be extracted from profile
			this.InstallElementInExtension(repository, installationContext);
		}

		/// <summary>
		/// Uninstalls an element from an extension.
		/// </summary>
		public void UninstallElementFromExtension(IRepositorySource repository, IVisualizationExtension extension, IVisualElementIdentification identification) {
			throw new System.Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Updates an extension.
		/// </summary>
		/// <param name="repository">The repository.</param>
		/// <param name="stProfileToLink"></param>
		/// <param name="stExtensionName">The name of the extension.</param>
		/// <param name="callback">The callback called for every percentage of the update process.</param>
		public void UpdateExtension(IRepositorySource repository, string stProfileToLink, string stExtensionName, PercentageLongRunningCallback callback) {
			this.UpdateExtension(repository, stProfileToLink, stExtensionName, callback, null);
		}
		private void DoUpdateExtension(IRepositorySource repository, string stProfileToLink, string stExtensionName, PercentageLongRunningCallback callback, string stLibraryPlaceholderPath) {
			String[] names = stExtensionName.Split(new char[] { ',', '(', ')' });
			this.CheckProfileName(names[0].Trim(), "stExtensionName", true, CHECKPROFILE_EXTENSION);
			this.CheckProfileName(names[1].Trim(), "stExtensionName", true, CHECKPROFILE_VERSION);
			this.CheckProfileName(names[2].Trim(), "stExtensionName", true, CHECKPROFILE_COMPANY);
			UpdateEx(repository, stExtensionName, false, callback, true, stProfileToLink, stLibraryPlaceholderPath);
		}

		///<summary>
		/// Deletes an extension
		///</summary>
		public void DeleteExtension(IRepositorySource repository, string stExtensionName) {
			if (repository == null) throw new ArgumentNullException("repository");
			RepositorySource src = repository as RepositorySource;
			if (src == null) throw new ArgumentException("repository");
		
			RepositoryProfile profile = src.FindExtensionByName(stExtensionName);
			if (profile == null) throw new ProfileNotAvailableException(stExtensionName, src);
			// The same call deletes profiles and extensions. The type check selects extension
			// handling.
			src.DeleteProfile(profile._Profile, profile._Profile is IVisualizationExtension);
		}

		/// <summary>
		/// Determines the installation directory of an extension already installed.
		/// </summary>
		/// <param name="stRepository">Name of the repository.</param>
		/// <param name="stCompany">The extension's resource.</param>
		/// <param name="stExtension">The extension's name.</param>
		/// <param name="stVersion">The extension's version.</param>
		public string GetExtensionDirectory(string stRepository, string stCompany, string stExtension, string stVersion) {
			RepositorySource src = ArchiveCategoryUtils.GetSourceByName(stRepository) as RepositorySource;
			// An unknown repository name falls back to the system repository. Only when that is
			// missing too does the call throw.
			if (src == null)
				src = ArchiveCategoryUtils.GetSystemRepository() as RepositorySource;
			if (src == null)
				throw new ArgumentException("stRepository");

			string stExtensionPath = string.Empty;
			IRepositoryProfile profile = src.FindExtensionByName(ExtensionHelper.GetCompleteExtensionName(stCompany, stExtension, stVersion));
			if (profile != null) {
				IVisualizationExtension vis_ext = profile.Profile as IVisualizationExtension;
				if (vis_ext != null) {
					// Path layout: root\extensions\company\name\version. Returns an empty string
					// when the extension is not installed.
					stExtensionPath = Path.Combine(src.RootFolder, "extensions");
					stExtensionPath = Path.Combine(stExtensionPath, vis_ext.Company);
					stExtensionPath = Path.Combine(stExtensionPath, vis_ext.Name);
					stExtensionPath = Path.Combine(stExtensionPath, vis_ext.Version);
				}
			}
			return stExtensionPath;
		}

		/// <summary>
		/// Installs the extension, which has extracted to a temporary direcory.
		/// </summary>
		/// <param name="stRepository">The visual element repository in which the extension should be installed</param>
		/// <param name="stCompany">The extension's resource.</param>
		/// <param name="stExtension">The extension's name.</param>
		/// <param name="stVersion">The extension's version.</param>
		/// <param name="stTempFolder">The location, where the extension has been extracted to.</param>
		public void InstallExtensionFromPackage(string stRepository, string stCompany, string stExtension, string stVersion, string stTempFolder) {
			RepositorySource src = ArchiveCategoryUtils.GetSourceByName(stRepository) as RepositorySource;
			String stExtensionToCheck = ExtensionHelper.GetCompleteExtensionName(stCompany, stExtension, stVersion);

			if (src == null){
				src = ArchiveCategoryUtils.GetSystemRepository() as RepositorySource;
			}
			if (src == null)
				throw new ArgumentException("stRepository");

			// check if an extension with the given name already exists:
			IRepositoryProfile profile = src.FindExtensionByName(ExtensionHelper.GetCompleteExtensionName(stCompany, stExtension, stVersion));
			// An existing extension with the same full name is deleted first, so the copied
			// package replaces it completely.
			if (profile != null) {
				src.DeleteProfile((VisualizationProfile)profile.Profile, true);
			}
			string stExtensionPath = Path.Combine(src.RootFolder, "extensions");
			stExtensionPath = Path.Combine(stExtensionPath, stCompany);
			stExtensionPath = Path.Combine(stExtensionPath, stExtension);
			stExtensionPath = Path.Combine(stExtensionPath, stVersion);
			this.CopyDirectory(stTempFolder, stExtensionPath);

			List<string> messages = new List<string>();
			FileSystemRepositoryProfileConsistencyChecker checker = new FileSystemRepositoryProfileConsistencyChecker(src.Name, stExtensionToCheck, false, true);

			checker.CheckConsistency(stExtensionPath, messages, false);
			// If the check finds problems they are shown, and the extension is not registered. The
			// copied files stay in place.
			if (messages.Count > 0) {
				Utilities.ShowConsistencyMessageBox(messages);
				return;
			}

			src.GetVisualizationProfile(stExtension, true, stCompany, stVersion).AssureProfileLoaded(true);		// just to increase number of usages from 0 to 1
			src.CommitOrDeleteCreatedProfiles();	// will find the tagged extension and transfer it from prelimanry to permanent collection (decresases number of usages to 0 and fires an event)
		}

		/// <summary>
		/// Uninstalls the extension
		/// </summary>
		/// <param name="stRepository">The visual element repository in which the extension should be installed</param>
		/// <param name="stCompany">The extension's resource.</param>
		/// <param name="stExtension">The extension's name.</param>
		/// <param name="stVersion">The extension's version.</param>
		public void UninstallExtensionFromPackage(string stRepository, string stCompany, string stExtension, string stVersion) {
			RepositorySource src = ArchiveCategoryUtils.GetSourceByName(stRepository) as RepositorySource;

			if (src == null)
				src = ArchiveCategoryUtils.GetSystemRepository() as RepositorySource;
			if (src == null)
				throw new ArgumentException("stRepository");

			// check if an extension with the given name already exists:
			IRepositoryProfile profile = src.FindExtensionByName(stExtension + ", " + stVersion + " (" + stCompany + ")");
			if (profile != null) {
				src.DeleteProfile((VisualizationProfile)profile.Profile, true);
			}
		}

		/// <summary>
		/// Checks the public element interface.
		/// </summary>
		public CheckPublicElementInterfaceResult CheckPublicElementInterface(IRepositorySource repository, string stProfile, string stPrevProfile) {
			string stCurrentVisuElemBaseLibrary = string.Empty;
			string stPreviousVisuElemBaseLibrary = string.Empty;

			string stConversionCode = this.CreatePublicElementInterface(repository, stProfile, stPrevProfile, true, out stCurrentVisuElemBaseLibrary, out stPreviousVisuElemBaseLibrary);

			return VisualElementInterfaceUtilities.CheckPublicElementInterface(stCurrentVisuElemBaseLibrary, stPreviousVisuElemBaseLibrary, stConversionCode);
		}

		/// <summary>
		/// Creates the public element interface.
		/// Convert public element interface. Generates code for conversion
		/// </summary>
		/// <param name="repository"></param>
		/// <param name="stProfile"></param>
		/// <param name="stPrevProfile"></param>
		/// <returns></returns>
		public string CreatePublicElementInterface(IRepositorySource repository, string stProfile, string stPrevProfile) {
			string stCurrentVisuElemBaseLibrary = string.Empty;
			string stPreviousVisuElemBaseLibrary = string.Empty;
			return this.CreatePublicElementInterface(repository, stProfile, stPrevProfile, false, out stCurrentVisuElemBaseLibrary, out stPreviousVisuElemBaseLibrary);
		}

		/// <summary>
		/// Checks the profiles.
		/// </summary>
		public bool CheckProfile(IRepositorySource repository, string stProfile, out IEnumerable<IMessage> messages) {

			if (repository == null)
				throw new ArgumentNullException("repository");
			if (stProfile == null)
				throw new ArgumentNullException("stProfile");

			RepositorySource src = repository as RepositorySource;
			if (src == null) {
				throw new ArgumentException("repository is of an invalid type", "repository");
			}

			RepositoryProfile profile = src.FindProfileByName(stProfile, false);
			if (profile == null) {
				throw new ProfileNotAvailableException(stProfile, src);
			}

			// Need to determine objects in profile...
			LoadingStuffHelper loadhelper = new LoadingStuffHelper();

			List<IMessage> allMessages = new List<IMessage>();
			try {
				string stMainLibraryToUse = Utilities.GetMainLibraryDisplayNameFromProfile(profile.Profile);
				// A profile without a main library cannot have its placeholders defined, so the
				// check stops before loading anything.
				if (string.IsNullOrEmpty(stMainLibraryToUse)) {
					throw new ArgumentException("The given visualization profile is inconsisten", "profile");
				}
				LibraryPlaceholderDefinitions placeholdersToDefine = new LibraryPlaceholderDefinitions(stMainLibraryToUse, profile._Profile);
				using (new DuringInstallationHelper(placeholdersToDefine)) {
					loadhelper.AssurePrimaryProject();
					LibraryPlaceholderDefinitions placeholdersMain = LibrariesInformationUtil.CreateVisuLibraryPlaceholderDefinitionsIf(placeholdersToDefine.MainLibDisplayName);
					// The libraries of all elements and inputs are loaded before
					// FinishLoadAllProjects, so every signature can be resolved in the
					// localization checks below.
					foreach (string stLib in profile._Content.Elements.Select(e => e.InstallationLibrary)
						.Concat(profile._Content.Inputs.Select(i => i.InstallationLibrary))) {
						loadhelper.AssureLibraryLoadedWithDependencies(stLib, true, placeholdersToDefine, placeholdersMain);
					}
					loadhelper.FinishLoadAllProjects(null);
					foreach (var element in profile._Content.Elements) {
						this.CheckForLocalizationProblems(element.InstallationLibrary, element.TypeName, element.GenericElementTree, allMessages);
					}
					foreach (var input in profile._Content.Inputs) {
						this.CheckForLocalizationProblems(input.InstallationLibrary, input.TypeName, input.GenericInputTree, allMessages);
					}
				}
				// Messages are prefixed with their object where they support it, and only after
				// all checks are done.
				allMessages.ForEach(msg =>
				{
					IMessageCanAddObjectPrefix objMsg = msg as IMessageCanAddObjectPrefix;
					if (objMsg != null) {
						objMsg.PrefixIfPossible();
					}
				});
			} finally {
				// Always undone, so the libraries loaded for the check do not stay in the primary
				// project.
				loadhelper.UndoAll();
			}

			messages = allMessages;
			// True when the worst message is below Error, so warnings alone still pass.
			return Utilities.GetMostFatalSeverity(allMessages) < Severity.Error;
		}

		#endregion IVisualElementRepository2 Members
		#region IVisualElementRepository3 Members
		/// <summary>
		/// To return the predefined categories
		/// </summary>
		/// <remarks>
		/// Get the predefined propertyCatogories from the repository
		/// The data will be used in the about dialog
		/// </remarks>
		/// <value><see cref="IPredefinedPropertyCategories"/> implementation </value>
		public IPredefinedPropertyCategories PredefinedCategories {
			get {
				RepositoryProfile profile = this.ActiveProfileIf;
				if (profile == null)
					return new PredefinedPropertiesCategoriesMap();
				return profile._Content.CategoriesMap;
			}
		}
		#endregion IVisualElementRepository3 Members
		#region IVisualElementRepository4 Members
		/// <summary>
		/// Installs the element.
		/// </summary>
		/// <param name="repository">The repository.</param>
		/// <param name="installationContext">The installation context.</param>
		///<exception cref="VisualElementProfilesNotValidException"/>
		///<exception cref="MainLibraryNotDeterminedException"/>
		///<exception cref="VisualElementRepositoryNotFoundException"/>
		/// <exception cref="VisualElementRepositoryElementNotFoundException"/>
		///<exception cref="ExtensionElementInProfileException"/>
		///<exception cref="NotImplementedException"/>
		internal void InstallElement(IRepositorySource repository, IVisualProfileInstallationContext installationContext, LibraryPlaceholderDefinitions placeholdersMain) {
			LibraryPlaceholderDefinitions optPlaceholders = null;
			if (installationContext.OptElementLibraryPlaceholderDefinitions != null) {
				// AddIfNew keeps the first value for each key, so duplicate keys in the caller's
				// dictionary do not overwrite it.
				optPlaceholders = new LibraryPlaceholderDefinitions(installationContext.MainLibrary);
				foreach (KeyValuePair<string, string> item in installationContext.OptElementLibraryPlaceholderDefinitions) {
					optPlaceholders.AddIfNew(item.Key, item.Value);
				}
			}
			this.DoInstallElement(repository, installationContext, optPlaceholders, placeholdersMain, false);
		}

		/// <summary>
		/// Installs the element.
		/// </summary>
		/// <param name="repository">The repository.
		/// For a visu project the 'real' repository names are 'Component Repository' or 'System Repository'</param>
		/// <param name="stProfileName">Name of the visu profile </param>
		/// <param name="stLibrary">The library .</param>
		/// <param name="stMainLibrary">The st main library.</param>
		/// <param name="stElementPouName">Name of the visu element pou.</param>
		/// <param name="dictOptElementLibraryPlaceholderDefinitions">optional: mapping placeholders to their singleton library numbers if placeholders are allowed to resolve to multiple objects or the library must already be loaded into the component repository (source).</param> 
		///<exception cref="VisualElementProfilesNotValidException"/>
		///<exception cref="VisualElementRepositoryNotFoundException"/>
		/// <exception cref="VisualElementRepositoryElementNotFoundException"/>
		///<exception cref="ExtensionElementInProfileException"/>
		///<exception cref="NotImplementedException"/>
		public void InstallElement(IRepositorySource repository, string stProfileName, string stLibrary, string stMainLibrary, string stElementPouName, Dictionary<string, string> dictOptElementLibraryPlaceholderDefinitions) {
			VisualProfileInstallationContext installationContext = 
				new VisualProfileInstallationContext() 
				{
					ProfileName = stProfileName,
					Library = stLibrary,
					MainLibrary = stMainLibrary,
					ElementPouName = stElementPouName,
					OptElementLibraryPlaceholderDefinitions = dictOptElementLibraryPlaceholderDefinitions,
				};
			this.InstallElement(repository, installationContext);
		}

		public void InstallElement(IRepositorySource repository, IVisualProfileInstallationContext installationContext) {
			// No longer used in apps since profile has to be determined from last binding object of resource, which was stored in the options
			// internally, placeholdered libraries can now be referenced for the main library or for additonal libraries Issue bug 15167
			this.InstallElement(repository, installationContext, null);
		}
		#endregion IVisualElementRepository4 Members
		#region C Sharp Functionality
		private void CheckForLocalizationProblems(string stLibId, string stTypeSignature, ITypeNodeTree tnt, List<IMessage> lstMessages) {
			IPreCompileContext context;
			ISignature sign = Utilities.FindSignatureInLibrary(stLibId, stTypeSignature, out context);
			// A missing signature or context is reported as an error message and that item is
			// skipped, instead of throwing.
			if (context == null || sign == null) {
				lstMessages.Add(new VisualElementRepositoryMessage(string.Format(Strings.SignatureNotFound, stTypeSignature), Severity.Error));
				return;
			}
			LocalizationChecker checker = new LocalizationChecker(tnt, stLibId, sign, context);
			lstMessages.AddRange(checker.Check().GetResultingMessages());
		}

		/// <summary>
		/// Convert public element interface. Generates code for conversion
		/// Creates a string with a textual code
		/// Compares two profiles.
		/// </summary>
		public string CreatePublicElementInterface(IRepositorySource repository, string stProfile, string stPrevProfile, bool bOnlyComment, out string stVisuElemBaseLibrary, out string stPrevVisuElemBaseLibrary) {
			RepositorySource src = repository as RepositorySource;
			if (src == null) throw new System.ArgumentException("wrong type", "src");
			if (stProfile == null) throw new System.ArgumentException("stProfile");
			RepositoryProfile profile = src.FindProfileByName(stProfile, true);
			if (profile == null) throw new ProfileNotAvailableException(stProfile, src);
			RepositoryProfile profilePrevious = src.FindProfileByName(stPrevProfile, true);
			if (profilePrevious == null) throw new ProfileNotAvailableException(stPrevProfile, src);

			string stMainLibraryCurrent = Utilities.GetMainLibraryDisplayNameFromProfile(profile.Profile);
			
			// find visuelembase of repoprofile
			stVisuElemBaseLibrary = string.Empty;
			foreach (IVisualizationLibrary lib in profile.Profile.Libraries) {
				// Case-insensitive title match. If several libraries match, the last one wins. If
				// none matches, the name stays empty.
				if (lib.Title.Equals("visuelembase", System.StringComparison.InvariantCultureIgnoreCase)) {
					stVisuElemBaseLibrary = lib.Title + ", " + lib.Version + " (" + lib.Company + ")";
				}
			}

			// find visuelembase of savedprofile
			string stMainLibraryPrevious = Utilities.GetMainLibraryDisplayNameFromProfile(profilePrevious.Profile);
			stPrevVisuElemBaseLibrary = string.Empty;
			foreach (IVisualizationLibrary lib in profilePrevious.Profile.Libraries) {
				if (lib.Title.Equals("visuelembase", System.StringComparison.InvariantCultureIgnoreCase)) {
					stPrevVisuElemBaseLibrary = lib.Title + ", " + lib.Version + " (" + lib.Company + ")";
				}
			}
			
			// let's load all the libraries
			LoadingStuffHelper loadhelper = new LoadingStuffHelper();
			// Each profile gets its own placeholder definitions with its own main library.
			LibraryPlaceholderDefinitions placeholdersToDefineCurrent = new LibraryPlaceholderDefinitions(stMainLibraryCurrent, profile._Profile),
				placeholdersToDefinePrevious = new LibraryPlaceholderDefinitions(stMainLibraryPrevious, profilePrevious._Profile);

			// Separate scopes, so the current profile's placeholders do not apply while the
			// previous profile's base library is being loaded.
			using (new DuringInstallationHelper(placeholdersToDefineCurrent)) {
				loadhelper.AssureLibraryLoadedWithDependencies(stVisuElemBaseLibrary, true, placeholdersToDefineCurrent);
				loadhelper.FinishLoadAllProjects(null);
			}
			using (new DuringInstallationHelper(placeholdersToDefinePrevious)) {
				loadhelper.AssureLibraryLoadedWithDependencies(stPrevVisuElemBaseLibrary, true, placeholdersToDefinePrevious);
				loadhelper.FinishLoadAllProjects(null);
			}
			ConversionApplicationGenerator converter = new ConversionApplicationGenerator(null);
			return converter.CreatePublicElementInterface(stVisuElemBaseLibrary, stPrevVisuElemBaseLibrary, bOnlyComment);
		}

		/// <summary>
		/// Copies a Directory. Copies recursive sub dirs if any exist.
		/// stackoverflow.com/a/3822913
		/// </summary>
		/// <param name="stSource">Source directory</param>
		/// <param name="stDestination">Destination directory</param>
		/// <returns></returns>
		private bool CopyDirectory(string stSource, string stDestination) {
			bool bRes = true;
			// Empty arguments or a missing source folder return false without copying anything.
			if (string.IsNullOrEmpty(stSource) || string.IsNullOrEmpty(stDestination))
				return false;
			if (!Directory.Exists(stSource))
				return false;
			if (!Directory.Exists(stDestination))
				Directory.CreateDirectory(stDestination);

			// 1. copy all files:
			foreach (string file in Directory.GetFiles(stSource)) {
				string copied = Path.Combine(stDestination, Path.GetFileName(file));
				// Existing files at the destination are overwritten.
				AuthFile.Copy(file, copied, true);
			}

			// 2. call recursive for all dirs:
			foreach (string dir in Directory.GetDirectories(stSource)) {
				string copied = Path.Combine(stDestination, Path.GetFileName(dir));
				bRes = CopyDirectory(dir, copied);
			}
			return bRes;
		}
		#endregion
		#region IVisualElementRepository5 Members
		/// <summary>
		///Uninstall an element from an extension. Same as the previous version but now with an 
		///extra paramter LibraryPlaceholderPath.
		/// </summary>
		public void UninstallElementFromExtension(IRepositorySource repository, IVisualizationProfile3 profileToLink, IVisualizationExtension extension, IVisualElementIdentification identification) {
			UninstallElementFromExtension(repository, profileToLink, extension, identification, null);
		}
		#endregion IVisualElementRepository5 Members
		#region IVisualElementRepository6 Members

		public void DoUninstallElementFromExtension(IRepositorySource repository, IVisualizationProfile3 profileToLink, IVisualizationExtension extension, IVisualElementIdentification identification, string stLibraryPlaceholderPath) {
			if (repository == null) throw new ArgumentNullException("repository");
			if (!(repository is RepositorySource)) throw new ArgumentException("wrong type", "repository");
			if (profileToLink == null) throw new ArgumentNullException("profileToLink");
			if (extension == null) throw new ArgumentNullException("extension");
			if (identification == null) throw new ArgumentNullException("identification");
			RepositorySource src = (RepositorySource)repository;
			// get the extension, so that it is not deleted
			VisualizationProfile vsext = GetVisuExtension(src, profileToLink.Name, identification.TypeName, identification.Name, extension.Company, extension.Name, extension.Version); // will increment usages by 1
			// Uninstall the extension regardless whether there are any elements in it
			this.UninstallElement(repository, vsext, identification, stLibraryPlaceholderPath);
		}

		/// <summary>
		/// Installs the html5 element.
		/// </summary>
		/// <param name="repository">The repository.</param>
		/// <param name="stElementPath">The element path.</param>
		/// <returns></returns>
		public bool InstallHtml5Element(IRepositorySource repository, string stElementPath) {
			bool bSuccess = true;
			string stElementName = string.Empty;
			try {
				Html5ControlDataModel html5Datamodel = Html5ControlParser.ParseFileToDataModel(stElementPath, false);
				stElementName = html5Datamodel.Name;
				this.DoInstallHtml5Element(repository, stElementName, html5Datamodel.Company, html5Datamodel.VersionString, stElementPath);
			} catch (Exception e) { 
				string stInstallError = Strings.InstallHtml5Error;
				stInstallError = String.Format(stInstallError, stElementName, e.Message);
				APEnvironment.MessageService.Error(stInstallError, "InstallHtml5ElementError", stInstallError);
				bSuccess = false;
			}
			// update the repository
			this.RefillHtml5Controls();

			return bSuccess;
		}

		/// <summary>
		/// Uninstalls the element.
		/// </summary>
		/// <param name="repository">The repository.</param>
		/// <param name="identification">The element identification.</param>
		/// <returns></returns>
		public bool UninstallHtml5Element(IRepositorySource repository, IVisualElementIdentification identification) {
			if (repository == null) throw new ArgumentNullException("repository");
			if (!(repository is RepositorySource)) throw new ArgumentException("wrong type", "repository");
			bool bSuccess = true;

			RepositorySource repositorySource = (RepositorySource)repository;
			try {
				//remove from repository source
				repositorySource.UninstallHtml5Element(identification);

			} catch (Exception) {
				bSuccess = false;
			}

			//update the repository
			this.RefillHtml5Controls();

			return bSuccess;
		}

		#endregion

		#region IVisualElementRepository7 Members
		/// <summary>
		/// Installs a profile from package which has been extracted in a temp directory.
		/// </summary>
		/// <param name="stRepository">The visual element repository</param>
		/// <param name="stName">The profile's name</param>
		/// <param name="stTempFolder">The temp directory</param>
		public void InstallProfileFromPackage(string stRepository, string stName, string stTempFolder) {
			if (string.IsNullOrEmpty(stRepository))
				throw new ArgumentException("stRepository");
			if (string.IsNullOrEmpty(stName))
				throw new ArgumentException("stName");
			if (string.IsNullOrEmpty(stTempFolder))
				throw new ArgumentException("stTempFolder");

			RepositorySource src = ArchiveCategoryUtils.GetSourceByName(stRepository) as RepositorySource;
			if (src == null) {
				src = ArchiveCategoryUtils.GetSystemRepository() as RepositorySource;
			}
			if (src == null) {
				throw new ArgumentException("stRepository");
			}

			IRepositoryProfile profile = src.FindProfileByName(stName, false);
			if (profile != null) {
				src.DeleteProfile((VisualizationProfile)profile.Profile, false);
			}
			// Path layout: root\profiles\name. An existing profile with this name was deleted just
			// before.
			string stProfilePath = Path.Combine(src.RootFolder, "profiles");
			stProfilePath = Path.Combine(stProfilePath, stName);
			this.CopyDirectory(stTempFolder, stProfilePath);

			List<string> messages = new List<string>();
			FileSystemRepositoryProfileConsistencyChecker checker = new FileSystemRepositoryProfileConsistencyChecker(src.Name, stName, false, true);

			checker.CheckConsistency(stProfilePath, messages, false);
			// As with extensions: on problems the profile is not registered, and the copied files
			// remain.
			if (messages.Count > 0) {
				Utilities.ShowConsistencyMessageBox(messages);
				return;
			}
			src.GetVisualizationProfile(stName).AssureProfileLoaded(true);	// just to increase number of usages from 0 to 1
			src.CommitOrDeleteCreatedProfiles();	// will find the tagged extension and transfer it from prelimanry to permanent collection (decreases number of usages to 0 and fires an event)
		}

		/// <summary>
		/// Uninstalls a profile from a package
		/// </summary>
		/// <param name="stRepository">The visual element repository</param>
		/// <param name="stName">The profile's name</param>
		public void UninstallProfileFromPackage(string stRepository, string stName) {
			if (string.IsNullOrEmpty(stRepository))
				throw new ArgumentException("stRepository");
			if (string.IsNullOrEmpty(stName))
				throw new ArgumentException("stName");

			RepositorySource src = ArchiveCategoryUtils.GetSourceByName(stRepository) as RepositorySource;
			if (src == null) {
				src = ArchiveCategoryUtils.GetSystemRepository() as RepositorySource;
			}
			if (src == null) {
				throw new ArgumentException("stRepository");
			}

			IRepositoryProfile profile = src.FindProfileByName(stName, false);
			if (profile != null) {
				src.DeleteProfile((VisualizationProfile)profile.Profile, false);
			}
		}

		/// <summary>
		/// Returns directory into which a specified profile is being installed
		/// </summary>
		/// <param name="stRepository">The visual element repository</param>
		/// <param name="stName">The profile's name</param>
		/// <returns></returns>
		public string GetProfileDirectory(string stRepository, string stName) {
			if (string.IsNullOrEmpty(stRepository))
				throw new ArgumentException("stRepository");
			if (string.IsNullOrEmpty(stName))
				throw new ArgumentException("stName");

			RepositorySource src = ArchiveCategoryUtils.GetSourceByName(stRepository) as RepositorySource;
			if (src == null) {
				src = ArchiveCategoryUtils.GetSystemRepository() as RepositorySource;
			}
			if (src == null) {
				throw new ArgumentException("stRepository");
			}

			string stProfilePath = string.Empty;
			IRepositoryProfile profile = src.FindProfileByName(stName, false);
			if (profile != null) {
				IVisualizationProfile vis_ext = profile.Profile;
				if (vis_ext != null) {
					// Returns an empty string when no profile with this name exists in the source.
					stProfilePath = Path.Combine(src.RootFolder, "profiles");
					stProfilePath = Path.Combine(stProfilePath, vis_ext.Name);
				}
			}
			return stProfilePath;
		}
		#endregion

		public void UpdateExtension(IRepositorySource repository, string stProfileToLink, string stExtensionName, PercentageLongRunningCallback callback, string stLibraryPlaceholderPath) {
			this.DoUpdateExtension(repository, stProfileToLink, stExtensionName, callback, stLibraryPlaceholderPath);
		}

		#region IVisualElementRepository8 Members
		/// <summary>
		/// Installs an element within an extension by a VisualExtensionInstallationContext.
		/// </summary>
		/// <param name="repository">Repository containing the profile and extension with the
		/// installation libraries located in the directory specified within the visu libraries
		/// directory part ("DottedIOUnion" for instance.</param>
		/// <param name="installationContext">The installation context.</param>
		/// <remarks>
		/// The elements library contained within the directory specified in the resources
		/// tag directoryname attribute
		/// </remarks>
		public void InstallElementInExtension(IRepositorySource repository, IVisualExtensionInstallationContext installationContext) {
			InstallElementInExtension(repository, installationContext, null);
		}
		#endregion

		#region IVisualElementRepository9 Members
		/// <summary>
		/// Uninstall a visual element same as UninstallElement, but now with an 
		/// extra paramter LibraryPlaceholderPath.
		/// </summary>
		public void UninstallElement(IRepositorySource repository, IVisualizationProfile profile, IVisualElementIdentification identification, string stLibraryPlaceholderPath) {
			this.DoUninstallElement(repository, profile, identification, stLibraryPlaceholderPath);
		}
		#endregion

		#region IVisualElementRepository10 Members
		/// <summary>
		/// Update the repository with all files located in the installation path.
		/// </summary>
		/// <param name="repository">an instance of a repository source</param>
		/// <param name="stProfileName">the name of the profile to update</param>
		/// <param name="callback">given callback or null</param>
		/// <param name="stLibraryPlaceholderPath">The <see cref="Constants.LibraryPlaceholder"/> 
		///  replacement used to compose the installation library names so the library resolver will 
		///  succeed. This parameter is entirely for backwards compatibility and should eventually be omitted</param>
		///<remarks>
		/// When Update is called while no automatic installation of profiles refers to the install dir of an outer profile,
		///an inner/fallback profile may take its place. This would lead to an update of the wrong repository or profile.
		///The profile to operate on has to be given explicitly.
		///
		/// <note type="caller" tag="XRef">
		/// Use always <see cref="IProjectInstaller"/> for Add or Update operations as combined operation. Immediate
		/// <see cref="IVisualElementRepository"/> actions are not allowed during build, as well as the implemenation of 
		/// <see cref="IProjectInstaller"/>
		/// </note>
		///</remarks>
		public void Update(IRepositorySource repository, string stProfileName, PercentageLongRunningCallback callback, string stLibraryPlaceholderPath) {
			this.DoUpdate(repository, stProfileName, callback, stLibraryPlaceholderPath);
		}

		/// <summary>
		/// Uninstall an element from an extension with an extra parameter LibraryPlaceholderPath.
		/// </summary>
		public void UninstallElementFromExtension(IRepositorySource repository, IVisualizationProfile3 profileToLink, IVisualizationExtension extension, IVisualElementIdentification identification, string stLibraryPlaceholderPath) {
			this.DoUninstallElementFromExtension(repository, profileToLink, extension, identification, stLibraryPlaceholderPath);
		}
		#endregion

		#region IVisualElementRepository11 Members
		/// <summary>
		/// Find the matching installed visual element input.
		/// The version constraint is NOT yet supported
		/// </summary>
		/// <param name="repositoryContent">The Html5 repository content</param>
		/// <param name="stCompany">the company</param>
		/// <param name="stElementName">the name</param>
		/// <param name="stVersion">the version</param>
		/// <param name="bIgnoreVersionForCheck">ignoring version during checkif set to true</param>
		/// <returns> the match <see cref="IVisualElementIdentification"/>, null if none is found.</returns>
		public IVisualElementIdentification FindInstalledHtml5Control(IRepositoryContent repositoryContent, string stCompany, string stElementName, string stVersion, bool bIgnoreVersionForCheck = false) {			
			foreach (IVisualElementIdentification element in repositoryContent.Elements) {
				if (element is IHtml5VisualElementIdentification) {
					IHtml5VisualElementIdentification html5element = (element as IHtml5VisualElementIdentification);
					if((string.Compare(html5element.Company, stCompany, StringComparison.OrdinalIgnoreCase) == 0)
						&& (string.Compare(element.Name, stElementName, StringComparison.OrdinalIgnoreCase) == 0)
						&& (string.Compare(html5element.Version, stVersion, StringComparison.OrdinalIgnoreCase) == 0 | bIgnoreVersionForCheck)) {						
						return element;						
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Determines the installation directory of an Html5Control already installed.
		/// </summary>
		/// <param name="stRepository">Name of the repository.</param>
		/// <param name="stCompany">The control's company.</param>
		/// <param name="stControlName">The control's name.</param>
		/// <param name="stVersion">The control's version.</param>
		public string GetHtml5ControlDirectory(string stRepository, string stCompany, string stControlName, string stVersion) {
			RepositorySource src = ArchiveCategoryUtils.GetSourceByName(stRepository) as RepositorySource;
			if (src == null)
				src = ArchiveCategoryUtils.GetSystemRepository() as RepositorySource;
			if (src == null)
				throw new ArgumentException("stRepository");


			string stHtml5ControlPath = string.Empty;
			IRepositoryContent reposHtml5Content = ((IRepositorySource4)src).AvailableHtml5Controls;
			// get the installed html5 control from the found from the Html5Controls Repository
			if (reposHtml5Content != null) {
				IVisualElementIdentification element = this.FindInstalledHtml5Control(reposHtml5Content, stCompany, stControlName, stVersion, false);
				IHtml5VisualElementIdentification html5element = element as IHtml5VisualElementIdentification;
				if (html5element != null) {
					stHtml5ControlPath = Path.Combine(src.RootFolder, "html5controls");
					stHtml5ControlPath = Path.Combine(stHtml5ControlPath, html5element.Company);
					stHtml5ControlPath = Path.Combine(stHtml5ControlPath, element.Name);
					stHtml5ControlPath = Path.Combine(stHtml5ControlPath, html5element.Version);
				}
			}
			return stHtml5ControlPath;
		}

		public void InstallHtml5ControlFromPackage(string stRepository, string stCompany, string stControlName, string stVersion, string stTempFolder) {
			RepositorySource src = ArchiveCategoryUtils.GetSourceByName(stRepository) as RepositorySource;
			if (src == null) {
				src = ArchiveCategoryUtils.GetSystemRepository() as RepositorySource;
			}
			if (src == null)
				throw new ArgumentException("stRepository");

			IRepositorySource4 repos4 = src;
			IRepositoryContent reposHtml5Content = repos4.AvailableHtml5Controls;
			string stHtml5ControlPath = Path.Combine(src.RootFolder, "html5controls");
			stHtml5ControlPath = Path.Combine(stHtml5ControlPath, stCompany);
			stHtml5ControlPath = Path.Combine(stHtml5ControlPath, stControlName);
			// check if a control with the given name already exists. If so, delete all versions
			if (reposHtml5Content != null) {
				// The version is ignored here, so every installed version of this control is found
				// and removed before the new one is copied in.
				IVisualElementIdentification element = this.FindInstalledHtml5Control(reposHtml5Content, stCompany, stControlName, stVersion, true);
				while (element != null) {
					this.UninstallHtml5Element(repos4, element); // delete it from the "repository"
					// The content is read again after each uninstall. Otherwise the same element
					// would be found forever.
					reposHtml5Content = repos4.AvailableHtml5Controls; // update the contents of the repository
					element = this.FindInstalledHtml5Control(reposHtml5Content, stCompany, stControlName, stVersion, true);
				}
			}
			// finally install the new one
			stHtml5ControlPath = Path.Combine(stHtml5ControlPath, stVersion);
			this.CopyDirectory(stTempFolder, stHtml5ControlPath);
			String stCompleteHtml5ControlName = ExtensionHelper.GetCompleteExtensionName(stCompany, stControlName, stVersion);
			List<string> messages = new List<string>();
			FileSystemRepositoryProfileConsistencyChecker checker = new FileSystemRepositoryProfileConsistencyChecker(src.Name, stCompleteHtml5ControlName, false, true);

			checker.CheckConsistency(stHtml5ControlPath, messages, false);
			// Problems are only shown. The copied files stay and the controls are not refreshed
			// here.
			if (messages.Count > 0) {
				Utilities.ShowConsistencyMessageBox(messages);
			}
		}

		/// <summary>
		/// Uninstall the Html5Control
		/// </summary>
		/// <param name="stRepository"></param>
		/// <param name="stCompany"></param>
		/// <param name="stControlName"></param>
		/// <param name="stVersion"></param>
		public void UninstallHtml5ControlFromPackage(string stRepository, string stCompany, string stControlName, string stVersion) {
			RepositorySource src = ArchiveCategoryUtils.GetSourceByName(stRepository) as RepositorySource;
			if (src == null) {
				src = ArchiveCategoryUtils.GetSystemRepository() as RepositorySource;
			}
			if (src == null)
				throw new ArgumentException("stRepository");


			IRepositorySource4 repos4 = src;
			IRepositoryContent reposHtml5Content = repos4.AvailableHtml5Controls;
			// get the installed html5 control from the found from the Html5Controls Repository
			if (reposHtml5Content != null) {
				// Only the exact version is uninstalled, unlike the install path, which removes
				// every version.
				IVisualElementIdentification element = this.FindInstalledHtml5Control(reposHtml5Content, stCompany, stControlName, stVersion, false);
				if (element != null) {
					this.UninstallHtml5Element(repos4, element);
				}

			}

		}
		#endregion
		#region members
		/// <summary>
		/// A delayed erro message for readable parameter checking (this happens if the repository service is created before the visualobject types are registered or similar problems)
		/// </summary>
		class UIReadyDelayedErrorMessage {
			private string _stMsg;
			/// <summary>
			/// Keeps the last created message object alive until UIReady shows it. A newer message
			/// replaces the reference.
			/// </summary>
			private static UIReadyDelayedErrorMessage s_msg;
			public UIReadyDelayedErrorMessage(string st) {
				this._stMsg = st;
				APEnvironment.Engine.UIReady += this.ShowMessage;
				s_msg = this;
			}

			private void ShowMessage() {
				APEnvironment.MessageService.Error(_stMsg, "VisualElemRepository_UIReady_Error");
				// Unsubscribes after the first display, so each message is shown only once.
				APEnvironment.Engine.UIReady -= this.ShowMessage;
				s_msg = null;
			}
		}
		#endregion
		#region member
		/// <summary>Loading helper used during nested updates</summary>
		private Lazy<LoadingStuffHelper> _loadHelper = new Lazy<LoadingStuffHelper>();
		/// <summary>Report debug information to file</summary>
		private static bool s_bDebug = false;
		private WeakMulticastDelegate _ehElemInstalling;
		private WeakMulticastDelegate _ehElemInstalled;
		private WeakMulticastDelegate _ehElemUninstalling;
		private WeakMulticastDelegate _ehElemUninstalled;
		private WeakMulticastDelegate _ehRepSourceAdding;
		private WeakMulticastDelegate _ehRepSourceRemoving;
		private WeakMulticastDelegate _ehRepSourceAdded;
		private WeakMulticastDelegate _ehRepSourceRemoved;
		private WeakMulticastDelegate _ehRepSourceMoving;
		private WeakMulticastDelegate _ehRepSourceMoved;
		private WeakMulticastDelegate _ehRepSourceUpdated;
		private WeakMulticastDelegate _ehRepSourceLoaded;
		#endregion
		#endregion
	}
#endregion
}
