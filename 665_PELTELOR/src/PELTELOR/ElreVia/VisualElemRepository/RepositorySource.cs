/*
 * Manages one repository source on disk and keeps three in-memory tiers of its profiles and
 * extensions. The tiers are preloaded instances from a structural read, created instances not yet
 * stored, and loaded RepositoryProfile objects with full content. GetVisualizationProfile searches
 * preloaded plus created instances before making and registering a new one. Update, duplication,
 * deletion and installs write through a FileSystemRepositorySourceWrapper made on demand by
 * AssureReposWrapper. Afterwards changed content is merged into the loaded tiers, created
 * instances that a loaded profile refers to move into the preloaded cache, and events are raised.
 * Read paths build their own ForReading wrappers and never touch the write wrapper field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.RepositoryElementsResolver;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Persists only the name, root folder and internal flag through the serialization attributes;
	/// every profile list below is an in-memory cache rebuilt from disk as needed.
	/// </summary>
	[TypeGuid("{4443F731-BA43-4A1B-A108-EC03941FE636}")]
	[StorageVersion("3.3.0.0")]
	public class RepositorySource : GenericObject2, IRepositorySource4
	{
		/// <summary>
		/// Name of the repository source.
		/// </summary>
		[DefaultSerialization("Name")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		[StorageVersion("3.3.0.0")]
		private string _stName;

		/// <summary>
		/// Root folder of the repository, referencing the physical folder where the repository resides.
		/// </summary>
		[DefaultSerialization("Location")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		[StorageVersion("3.3.0.0")]
		private string _stRootFolder;

		/// <summary>
		/// Determines whether the repository is an internal repository that cannot be changed.
		/// </summary>
		[DefaultSerialization("Internal")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		[StorageVersion("3.3.0.0")]
		private bool _bInternal;

		/// <summary>
		/// Profiles found by the last structural read, plus created instances committed later;
		/// PreloadedProfiles rebuilds it when it is empty or when the requested scope differs from
		/// _preLoadedProfilesSearchedAll.
		/// </summary>
		private List<VisualizationProfile> _preLoadedprofiles = new List<VisualizationProfile>();
		/// <summary>
		/// Scope flag of the structural read that filled _preLoadedprofiles, compared on every
		/// PreloadedProfiles call.
		/// </summary>
		private bool _preLoadedProfilesSearchedAll;
		/// <summary>
		/// Extensions from the structural read; filled only while the list is empty, with no scope
		/// flag.
		/// </summary>
		private List<VisualizationProfile> _preLoadedextensions = new List<VisualizationProfile>();
		/// <summary>
		/// Instances handed out by GetVisualizationProfile that match nothing cached;
		/// CommitOrDeleteCreatedProfiles moves each into the preloaded list if a loaded profile
		/// refers to the same object, and discards the rest.
		/// </summary>
		private List<VisualizationProfile> _createdProfiles = new List<VisualizationProfile>();
		private List<VisualizationProfile> _createdExtensions = new List<VisualizationProfile>();
		/// <summary>
		/// Fully read profiles; AssureProfileLoaded finds entries by reference to their
		/// VisualizationProfile, so instance identity across the tiers matters.
		/// </summary>
		private List<RepositoryProfile> _loadedProfiles = new List<RepositoryProfile>();
		private List<RepositoryProfile> _loadedExtensions = new List<RepositoryProfile>();

		/// <summary>
		/// Holds only the result of the latest AvailableHtml5Controls read and is overwritten on
		/// each access.
		/// </summary>
		private RepositoryContent _loadedHtml5Controls;

		/// <summary>
		/// Write wrapper shared by one operation; Update, the duplicate methods, DeleteProfile and
		/// Destroy set it back to null in a finally block.
		/// </summary>
		private FileSystemRepositorySourceWrapper _reposWrapper;
		/// <summary>
		/// Replaced by a new wrapper on every HTML5 install or uninstall.
		/// </summary>
		private Htlm5ControlsFileSystemRepositorySourceWrapper _html5ReposWrapper;

		internal event RepositoryElementEventHandler ElementInstalled;
		internal event RepositoryElementEventHandler ElementUninstalled;
		internal event RepositorySourceUpdatedEventHandler Updated;
		internal event RepositorySourceEventHandler Loaded;
		internal event VisualizationProfileEventHandler ProfileAdded;
		internal event VisualizationProfileEventHandler ProfileRemoved;
		internal event RepositoryProfileLoadedEventHandler ProfileLoaded;
		internal delegate void RepositoryProfileLoadedEventHandler(RepositoryProfile profile);

		/// <summary>
		/// The name is validated here and again by the Name setter; the setter's internal check
		/// passes because _bInternal is still false on a new instance.
		/// </summary>
		public RepositorySource(string stName)
		{
			if (!Utilities.IsValidIdentifier(stName))
			{
				throw new VisualElementRepositoryInvalidNameException(stName);
			}

			this.Name = stName;
		}

		/// <summary>
		/// Leaves the name and root folder null until they are set.
		/// </summary>
		public RepositorySource()
		{
		}

		#region IRepositorySource Members

		public string Name
		{
			get
			{
				return _stName;
			}
			set
			{
				// Checks run as null, then identifier syntax, then the internal flag, so an
				// invalid name on an internal source reports the name error first.
				if (value == null)
				{
					throw new ArgumentNullException("RepositoryName");
				}

				if (!Utilities.IsValidIdentifier(value))
				{
					throw new VisualElementRepositoryInvalidNameException(value);
				}

				if (this.Internal == true)
				{
					throw new VisualElementNoEditInternalRepository();
				}

				_stName = value;
			}
		}

		/// <summary>
		/// Returns real content only when a primary project is open and the active profile belongs
		/// to this source; any other case yields empty content for this source.
		/// </summary>
		public IRepositoryContent Content
		{
			get
			{
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					VisualizationProfile p = VisualProfileManager.Singleton._ActiveProfile;
					if (p != null && p.ContainingSource == this)
						return p.RepositoryProfileInternal.Content;

				}
				return RepositoryContent.GetEmpty(this);
			}
		}

		public string RootFolder
		{
			get
			{
				return _stRootFolder;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("LocationUrl");
				}

				// The folder must exist when it is assigned; it is not rechecked later.
				if (!Directory.Exists(value))
				{
					throw new VisualElementRepositoryInvalidLocationException(value);
				}

				if (this.Internal == true)
				{
					throw new VisualElementNoEditInternalRepository();
				}

				_stRootFolder = value;
			}
		}

		/// <summary>
		/// The setter has no guard, while the Name and RootFolder setters read this flag to reject
		/// edits.
		/// </summary>
		public bool Internal
		{
			get
			{
				return _bInternal;
			}
			set
			{
				_bInternal = value;
			}
		}

		/// <summary>
		/// Gets a list of all available visualization profiles in the repository source.
		/// </summary>
		public IRepositoryProfile[] AvailableProfiles
		{
			get
			{
				// Every preloaded profile is fully loaded first so _loadedProfiles contains them;
				// callers get a copy of the array, not the list.
				AssureAllProfilesCompletelyLoaded();

				IRepositoryProfile[] availProfs = _loadedProfiles.ToArray();
				return availProfs;
			}
		}

		/// <summary>
		/// Gets a list of all available visualization extensions in the repository source.
		/// </summary>
		public IRepositoryProfile[] AvailableExtensions
		{
			get
			{
				AssureAllExtensionsCompletelyLoaded();

				IRepositoryProfile[] availExtensions = _loadedExtensions.ToArray();
				return availExtensions;
			}
		}

		public IRepositoryContent2 AvailableHtml5Controls
		{
			get
			{
				// Reads the HTML5 controls from disk on every access through a fresh reading
				// wrapper.
				Htlm5ControlsFileSystemRepositorySourceWrapper reposWrapper = Htlm5ControlsFileSystemRepositorySourceWrapper.ForReading(this);
				
				_loadedHtml5Controls = reposWrapper.LoadHtml5Controls();
				
				return _loadedHtml5Controls;
			}
		}

		/// <summary>
		/// Returns a string representing this instance.
		/// </summary>
		public override string ToString()
		{
			return this.Name;
		}
		#endregion

		/// <summary>
		/// Returns the visualization profile with the specified name.
		/// </summary>
		internal VisualizationProfile GetVisualizationProfile(string stName)
		{
			// Plain profile lookup: only the name is validated and company and version stay empty.
			return GetVisualizationProfile(stName, false, String.Empty, String.Empty, false);
		}

		/// <summary>
		/// Returns the visualization extension with the specified name, company and version.
		/// </summary>
		internal VisualizationProfile GetVisualizationProfile(string stName, bool bProfileExtracted,
			string stCompany, string stVersion)
		{
			// Extension lookup; the bProfileExtracted argument is forwarded as given.
			return GetVisualizationProfile(stName, bProfileExtracted, stCompany, stVersion, true);
		}

		/// <summary>
		/// Returns the visualization profile with the specified name, which has just been extracted
		/// to a temporary profile location. This is used for assuring compatibility by import/export.
		/// </summary>
		internal VisualizationProfile GetVisualizationProfileAfterExtracting(string stName)
		{
			// Skips the cache search, so a new instance is always created and registered as
			// created.
			return GetVisualizationProfile(stName, true, String.Empty, String.Empty, false);
		}

		/// <summary>
		/// Extensions validate company, name and version; profiles validate only the name, and each
		/// check throws on a bad part.
		/// </summary>
		private VisualizationProfile GetVisualizationProfile(string stName, bool bProfileExtracted,
			string stCompany, string stVersion, bool bExtension)
		{
			if (bExtension)
			{
				Utilities.CheckProfileNameAndThrow(stCompany, bExtension, (int)Utilities.ProfileVersionPart.eCompany);
				Utilities.CheckProfileNameAndThrow(stName, bExtension, (int)Utilities.ProfileVersionPart.eName);
				Utilities.CheckProfileNameAndThrow(stVersion, bExtension, (int)Utilities.ProfileVersionPart.eVersion);
			}
			else
				Utilities.CheckProfileNameAndThrow(stName, bExtension, (int)Utilities.ProfileVersionPart.eName);

			// An extracted profile must not reuse a cached instance, so the search is skipped and
			// a new instance is created.
			if (!bProfileExtracted)
			{
				// first, see whether this profile already exists and can be returned without creating and instance of it
				IEnumerable<VisualizationProfile> preloadedProfiles = bExtension ? PreloadedExtensions() : PreloadedProfiles(false);

				// Created instances are appended after the preloaded ones, so a stored instance
				// with the same key is found first.
				if (bExtension)
				{
					if (_createdExtensions.Count > 0)
					{
						List<VisualizationProfile> temp = new List<VisualizationProfile>();
						temp.AddRange(preloadedProfiles);
						temp.AddRange(_createdExtensions);
						preloadedProfiles = temp;
					}
				}
				else
				{
					if (_createdProfiles.Count > 0)
					{
						List<VisualizationProfile> temp = new List<VisualizationProfile>();
						temp.AddRange(preloadedProfiles);
						temp.AddRange(_createdProfiles);
						preloadedProfiles = temp;
					}
				}
				foreach (VisualizationProfile prf in preloadedProfiles)
				{
					// The matching rule is chosen per cached item by its type, not by bExtension.
					// Extensions match their display name case-insensitively. For example name
					// "X", version "1.0" and company "C" give "X, 1.0 (C)".
					if (prf is IVisualizationExtension)
					{
						if (!(stName + ", " + stVersion + " (" + stCompany + ")").Equals(((IVisualizationExtension)prf).DisplayName, StringComparison.OrdinalIgnoreCase))
							continue;
						return prf;
					}
					else
					{
						if (!stName.Equals(prf.Name, StringComparison.OrdinalIgnoreCase))
							continue;
						return prf;
					}
				}
			}
			// Registering the new instance means a second lookup before commit returns this same
			// object instead of another new one.
			VisualizationProfile ret = bExtension ? new VisualizationExtension(stCompany, stName, stVersion, this) :
				new VisualizationProfile(stName, this);
			if (bExtension)
				_createdExtensions.Add(ret);
			else
				_createdProfiles.Add(ret);

			return ret;
		}

		/// <summary>
		/// Asks a profile-level reading wrapper whether a boot project is available for the profile
		/// behind the given loaded profile.
		/// </summary>
		internal bool BootProjectReady(RepositoryProfile preLoadedProfile)
		{
			FileSystemRepositorySourceProfileWrapper wrapper =
				FileSystemRepositorySourceProfileWrapper.ForReading(this, preLoadedProfile._Profile);

			return wrapper.BootprojectAvailable;
		}

		internal void Update(PercentageLongRunningCallback callback, RepositoryProfile forcedUpdateProfile, 
			string stLibraryPlaceholderPath)
		{
			// Legacy profiles are read-only, so the update is refused before any wrapper is
			// created.
			if (forcedUpdateProfile != null)
			{
				CheckLegacyProfile(forcedUpdateProfile.Profile);
			}

			AssureReposWrapper();
			try
			{
				// An install made with bUpdateNow false leaves the write wrapper in place, and
				// AssureReposWrapper reuses it here, so this update runs on that same instance.
				RepositoryProfile[] changedProfiles = _reposWrapper.Update(callback, forcedUpdateProfile, 
					stLibraryPlaceholderPath);

				// Merging must come before the commit, because the commit keeps only created
				// instances that a loaded profile already refers to.
				MergeChangedProfiles(changedProfiles);

				CommitOrDeleteCreatedProfiles();

				// The event reads the installed and uninstalled lists from the same wrapper that
				// ran the update, before the finally block drops it.
				RaiseUpdated(new RepositorySourceUpdatedEventArgs(
					this, _reposWrapper.InstalledElements, _reposWrapper.UninstalledElements));
			}
			catch
			{
				// On failure only created profiles are discarded; created extensions stay
				// registered; the exception is rethrown unchanged.
				_createdProfiles.Clear();
				throw;
			}
			finally
			{
				_reposWrapper = null;
			}
		}

		/// <summary>
		/// A created instance counts as stored only when some loaded profile's _Profile is the very
		/// same object. For example, with created A and B and loaded profiles referring to A, A
		/// moves into the preloaded cache, B is dropped, and one ProfileAdded is raised for A.
		/// Events are raised only after both lists are processed, so listeners see consistent
		/// caches.
		/// </summary>
		internal void CommitOrDeleteCreatedProfiles()
		{
			List<VisualizationProfile> createdAndStored = new List<VisualizationProfile>();

			foreach (RepositoryProfile loadedPrf in _loadedProfiles)
			{
				foreach (VisualizationProfile newPrf in _createdProfiles)
				{
					if (loadedPrf._Profile == newPrf)
					{
						_preLoadedprofiles.Add(newPrf);
						createdAndStored.Add(newPrf);
					}
				}
			}
			_createdProfiles.Clear();

			foreach (RepositoryProfile loadedPrf in _loadedExtensions)
			{
				foreach (VisualizationProfile newPrf in _createdExtensions)
				{
					if (loadedPrf._Profile == newPrf)
					{
						_preLoadedextensions.Add(newPrf);
						createdAndStored.Add(newPrf);
					}
				}
			}
			_createdExtensions.Clear();

			foreach (VisualizationProfile prf in createdAndStored)
				RaiseProfileAdded(prf);
		}

		#region Internal Functionality

		/// <summary>
		/// Each changed profile is matched with IsEqual(…, true) against both loaded tiers, taking
		/// the first match in each. Its content is replaced and NewlyCreated is cleared. A changed
		/// profile with no loaded counterpart is ignored.
		/// </summary>
		private void MergeChangedProfiles(RepositoryProfile[] changedProfiles)
		{
			// The assert exists only in debug builds; in release a null array makes the foreach
			// throw NullReferenceException.
			Debug.Assert(changedProfiles != null);

			foreach (RepositoryProfile changedPrf in changedProfiles)
			{
				foreach (RepositoryProfile loadedPrf in _loadedProfiles)
				{
					if (loadedPrf._Profile.IsEqual(changedPrf._Profile, true))
					{
						loadedPrf._Content = changedPrf._Content;
						loadedPrf._Profile.NewlyCreated = false;
						break;
					}
				}
				foreach (RepositoryProfile loadedPrf in _loadedExtensions)
				{
					if (loadedPrf._Profile.IsEqual(changedPrf._Profile, true))
					{
						loadedPrf._Content = changedPrf._Content;
						loadedPrf._Profile.NewlyCreated = false;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Duplicates a visualization profile by the given name.
		/// </summary>
		internal void DuplicateProfile(VisualizationProfile profileSource, VisualizationProfile profileDest)
		{
			if (profileSource == null)
			{
				throw new ArgumentNullException("profileSource");
			}
			if (profileDest == null)
			{
				throw new ArgumentNullException("profileDest");
			}

			// The destination is loaded before the commit because the commit keeps only created
			// instances that a loaded profile refers to.
			AssureReposWrapper();
			try
			{
				// Profiles are duplicated by source name, while DuplicateExtension passes the
				// source object itself.
				_reposWrapper.DuplicateProfile(profileSource.Name, profileDest);
				profileDest.AssureProfileLoaded(true);

				CommitOrDeleteCreatedProfiles();
			}
			finally
			{
				_reposWrapper = null;
			}
		}

		/// <summary>
		/// Duplicates a visualization extension by the given name.
		/// </summary>
		internal void DuplicateExtension(VisualizationProfile profileSource, VisualizationProfile profileDest)
		{
			if (profileSource == null)
			{
				throw new ArgumentNullException("profileSource");
			}
			if (profileDest == null)
			{
				throw new ArgumentNullException("profileDest");
			}

			AssureReposWrapper();
			try
			{
				_reposWrapper.DuplicateExtension(profileSource, profileDest);
				profileDest.AssureProfileLoaded(true);

				CommitOrDeleteCreatedProfiles();
			}
			finally
			{
				_reposWrapper = null;
			}
		}

		/// <summary>
		/// Deletes the given profile from the repository source.
		/// </summary>
		/// <param name="profileToDelete"> The profile that is to be deleted from the repository.</param>
		internal void DeleteProfile(VisualizationProfile profileToDelete, bool bExtension)
		{
			if (profileToDelete == null)
			{
				throw new ArgumentNullException("profileToDelete");
			}

			AssureReposWrapper();
			try
			{
				// The disk deletion runs first; if it throws, the caches are left untouched.
				_reposWrapper.DeleteProfile(profileToDelete, bExtension);

				// With bExtension true the cast throws InvalidCastException for an object that is
				// not a VisualizationExtension.
				if (bExtension)
					RemoveExtension((VisualizationExtension)profileToDelete);
				else
					RemoveProfileByName(profileToDelete.Name);
			}
			finally
			{
				_reposWrapper = null;
			}
		}

		/// <summary>
		/// Removes the profile with the given name.
		/// </summary>
		private void RemoveProfileByName(string stName)
		{
			// ProfileRemoved is raised only when the name is found in the preloaded or created
			// list. The preloaded instance is preferred for the event. If neither list has it, the
			// loaded list is left as it is.
			Debug.Assert(stName != null);

			VisualizationProfile removedProfile = _preLoadedprofiles.Find(
				delegate(VisualizationProfile prf)
				{
					return prf.Name.Equals(stName, StringComparison.OrdinalIgnoreCase);
				}
			);

			if (removedProfile == null)
			{
				removedProfile = _createdProfiles.Find(
				delegate(VisualizationProfile prf)
				{
					return prf.Name.Equals(stName, StringComparison.OrdinalIgnoreCase);
				}
			);
			}

			if (removedProfile != null)
			{
				_loadedProfiles.RemoveAll(
					delegate(RepositoryProfile prf)
					{
						return prf.Profile.Name.Equals(stName, StringComparison.OrdinalIgnoreCase);
					}
				);
				_preLoadedprofiles.RemoveAll(
					delegate(VisualizationProfile prf)
					{
						return prf.Name.Equals(stName, StringComparison.OrdinalIgnoreCase);
					}
				);
				_createdProfiles.RemoveAll(
					delegate(VisualizationProfile prf)
					{
						return prf.Name.Equals(stName, StringComparison.OrdinalIgnoreCase);
					}
				);

				RaiseProfileRemoved(removedProfile);
			}
		}

		private void RemoveExtension(VisualizationExtension extension)
		{
			// Same scheme as RemoveProfileByName, but it matches by extension display name,
			// case-insensitively, across all three extension tiers.
			Debug.Assert(extension != null);

			VisualizationProfile removedProfile = _preLoadedextensions.Find(
				delegate(VisualizationProfile prf)
				{
					return ((IVisualizationExtension)prf).DisplayName.Equals(extension.DisplayName, StringComparison.OrdinalIgnoreCase);
				}
			);

			if (removedProfile == null)
			{
				removedProfile = _createdExtensions.Find(
				delegate(VisualizationProfile prf)
				{
					return ((IVisualizationExtension)prf).DisplayName.Equals(extension.DisplayName, StringComparison.OrdinalIgnoreCase);
				}
			);
			}

			if (removedProfile != null)
			{
				_loadedExtensions.RemoveAll(
					delegate(RepositoryProfile prf)
					{
						return ((IVisualizationExtension)prf.Profile).DisplayName.Equals(extension.DisplayName, StringComparison.OrdinalIgnoreCase);
					}
				);
				_preLoadedextensions.RemoveAll(
					delegate(VisualizationProfile prf)
					{
						return ((IVisualizationExtension)prf).DisplayName.Equals(extension.DisplayName, StringComparison.OrdinalIgnoreCase);
					}
				);
				_createdExtensions.RemoveAll(
					delegate(VisualizationProfile prf)
					{
						return ((IVisualizationExtension)prf).DisplayName.Equals(extension.DisplayName, StringComparison.OrdinalIgnoreCase);
					}
				);

				RaiseProfileRemoved(removedProfile);
			}
		}

		/// <summary>
		/// Retrieves the profile with the given name, this one preloaded completely.
		/// </summary>
		/// <param name="stName">Name of the profile to find.</param>
		/// <returns>Profile with the fully loaded content, if found; null otherwise. </returns>
		internal RepositoryProfile FindProfileByName(string stName, bool searchAllProfiles = false)
		{
			// Returns the first case-insensitive name match in the preloaded list, fully loaded,
			// or null. Created profiles are not searched. A searchAllProfiles value that differs
			// from the last call rebuilds the cache first.
			Debug.Assert(stName != null);

			// find and preload the visualization profile
			foreach (VisualizationProfile prf in PreloadedProfiles(searchAllProfiles))
			{
				if (prf.Name.Equals(stName, StringComparison.OrdinalIgnoreCase))
					return prf.AssureProfileLoaded(false);
			}

			return null;
		}

		/// <summary>
		/// Retrieves the visualization extension with the given name, this one preloaded completely.
		/// </summary>
		/// <param name="stName">Display Name of the extension to find.</param>
		/// <returns>extension with the fully loaded content, if found; null otherwise. </returns>
		internal RepositoryProfile FindExtensionByName(string stName)
		{
			// Matches the display name, not the plain name, and created extensions are not
			// searched.
			Debug.Assert(stName != null);

			// find and preload the visualization profile
			foreach (VisualizationExtension prf in PreloadedExtensions())
			{
				if (prf.DisplayName.Equals(stName, StringComparison.OrdinalIgnoreCase))
					return prf.AssureProfileLoaded(false);
			}

			return null;
		}
		
		#region Install and uninstall profiles

		internal IVisualElementIdentification InstallHtml5Element(string stElementPath)
		{
			// Each call replaces the HTML5 wrapper field with a new wrapper bound to this source.
			_html5ReposWrapper = new Htlm5ControlsFileSystemRepositorySourceWrapper(this);
			return _html5ReposWrapper.InstallElement(stElementPath);
		}

		internal IVisualElementIdentification InstallElement(string stLibDisplayName, VisualizationProfile profile, 
			string stMainElementLibrary, ISignature signElement, string[] stsLibsToLoad, bool bUpdateNow, 
			string stLibraryPlaceholderPath)
		{
			// Steps run in order: legacy check, write wrapper, device availability, install,
			// Installed event, then an optional update. The event fires before any update merges
			// new content.
			CheckLegacyProfile(profile);

			AssureReposWrapper();

			// The converter device must be available at the placeholder path before the wrapper
			// installs anything.
			VisuConverterDevice.AssureDeviceIsAvailable(stLibraryPlaceholderPath);

			IVisualElementIdentification installedId =
				_reposWrapper.InstallElement(stLibDisplayName, profile, signElement, stMainElementLibrary, stsLibsToLoad);

			RaiseInstalled(new RepositoryElementEventArgsWithProfile(
				this, installedId, profile));

			SimpleUpdate(bUpdateNow, stLibraryPlaceholderPath);

			return installedId;
		}

		internal void UninstallElement(IVisualElementIdentification identification, VisualizationProfile profile, 
			bool bUpdateNow, string stLibraryPlaceholderPath)
		{
			// Mirrors InstallElement, using the same order of checks, the event and the optional
			// update.
			CheckLegacyProfile(profile);

			AssureReposWrapper();

			VisuConverterDevice.AssureDeviceIsAvailable(stLibraryPlaceholderPath);

			_reposWrapper.UninstallElement(profile, identification);

			RaiseUninstalled(new RepositoryElementEventArgsWithProfile(
				this, identification, profile));

			SimpleUpdate(bUpdateNow, stLibraryPlaceholderPath);
		}

		internal void UninstallHtml5Element(IVisualElementIdentification identification)
		{
			_html5ReposWrapper = new Htlm5ControlsFileSystemRepositorySourceWrapper(this);
			_html5ReposWrapper.UninstallElement(identification);
		}

		private void CheckLegacyProfile(IVisualizationProfile profile)
		{
			// The assert is debug-only; in release a null profile passes, because the type test is
			// false for null.
			Debug.Assert(profile != null);

			if (profile is LegacyProfile)
			{
				throw new LegacyProfileReadonlyException();
			}
		}
		#endregion

		#endregion

		#region Internal/repository wrapper support

		/// <summary>
		/// Destroys the repository object underlying this source.
		/// </summary>
		internal void Destroy()
		{
			// The wrapper is dropped even if DestroyRepository throws.
			AssureReposWrapper();
			try
			{
				_reposWrapper.DestroyRepository();
			}
			finally
			{
				_reposWrapper = null;
			}
		}
		#endregion

		/// <summary>
		/// Only profiles are fully loaded here; extensions are not.
		/// </summary>
		internal void AssureLoaded()
		{
			AssureAllProfilesCompletelyLoaded();
		}

		internal void ReplaceProfile(List<RepositoryProfile> list, RepositoryProfile ret)
		{
			// Replaces the first entry whose profile name matches exactly, since
			// string.Equals(string) is ordinal and case-sensitive, unlike the other lookups. Null
			// entries are skipped, and nothing is added when there is no match.
			for (int i = 0; i < list.Count; i++)
			{
				RepositoryProfile rp = list[i];
				if (rp == null)
					continue;
				if (rp.Profile.Name.Equals(ret.Profile.Name))
				{
					list[i] = ret;
					return;
				}
			}
		}

		internal RepositoryProfile LoadVisuProfileInformation(VisualizationProfile profileToLoad)
		{
			// Always reads from disk with profile information. The cached entry is replaced when
			// one exists; otherwise the result is returned without being cached.
			RepositoryProfile ret = FileSystemRepositorySourceWrapper.ForReading(this).ReadProfile(profileToLoad, true);
			if (profileToLoad is IVisualizationExtension)
				ReplaceProfile(_loadedExtensions, ret);
			else
				ReplaceProfile(_loadedProfiles, ret);
			return ret;
		}

		internal RepositoryProfile AssureProfileLoaded(VisualizationProfile profileToLoad,
				bool bLoadVisuProfileInformation)
		{
			// VisuProfile already loaded?
			if (profileToLoad is IVisualizationExtension)
			{
				// Extensions match only by reference to the same instance.
				foreach (RepositoryProfile seekedPrf in _loadedExtensions)
				{
					if (seekedPrf.Profile == profileToLoad)
					{
						return seekedPrf;
					}
				}
			}
			else
			{
				foreach (RepositoryProfile seekedPrf in _loadedProfiles)
				{
					if (seekedPrf.Profile == profileToLoad)
					{
						return seekedPrf;
					}
					else if (profileToLoad.CompatibilityProfile && seekedPrf._Profile.IsEqual(profileToLoad))
					{
						return seekedPrf;
					}
				}
			}

			// profile not loaded yet, load it now
			RepositoryProfile loadedProfile = FileSystemRepositorySourceWrapper.ForReading(this).ReadProfile(profileToLoad, bLoadVisuProfileInformation);

			// profile loaded, add it to our list of loaded profiles
			if (profileToLoad is IVisualizationExtension)
				_loadedExtensions.Add(loadedProfile);
			else
				_loadedProfiles.Add(loadedProfile);

			if (ProfileLoaded != null)
				ProfileLoaded(loadedProfile);

			return loadedProfile;
		}


		/// <summary>
		/// Gets a list of all preloaded visualization profiles of the repository.
		/// Do not use for searching/assuring a specific profile, as the profile list may not be complete.
		/// </summary>
		internal VisualizationProfile[] PreloadedProfiles(bool searchAllProfiles = false)
		{
			// The cache is rebuilt when empty or when asked with a different scope than last time;
			// instances already cached are kept on a rebuild.
			if (_preLoadedprofiles.Count == 0 || _preLoadedProfilesSearchedAll != searchAllProfiles)
			{
				// The old instances are kept by case-insensitive name, so objects already
				// referenced by loaded profiles or callers stay the same after a rebuild. For
				// example, a cache holding A that is rebuilt with all profiles returning A and B
				// keeps the old A object and adds a new B. Names no longer on disk drop out.
				List<VisualizationProfile> previous = new List<VisualizationProfile>(_preLoadedprofiles);
				_preLoadedprofiles.Clear();

				FileSystemRepositorySourceWrapper wrapper =
					FileSystemRepositorySourceWrapper.ForReading(this);
				wrapper.ReadStructural(searchAllProfiles);

				foreach (VisualizationProfile prf in wrapper.PreLoadedProfiles)
				{
					VisualizationProfile existing = previous.Find(
						delegate(VisualizationProfile p)
						{
							return p.Name.Equals(prf.Name, StringComparison.OrdinalIgnoreCase);
						}
					);
					_preLoadedprofiles.Add(existing ?? prf);
				}
				// Recording the scope prevents rereading the disk until the scope changes or the
				// cache empties.
				_preLoadedProfilesSearchedAll = searchAllProfiles;
			}

			return _preLoadedprofiles.ToArray();
		}

		internal VisualizationProfile[] PreloadedAndCreatingProfiles()
		{
			// Preloaded profiles come first and created ones after, with no duplicate filtering.
			List<VisualizationProfile> preLoAndCrea = new List<VisualizationProfile>();

			preLoAndCrea.AddRange(PreloadedProfiles());
			preLoAndCrea.AddRange(_createdProfiles);

			return preLoAndCrea.ToArray();
		}

		/// <summary>
		/// Gets a list of all visualization extensions that are present in the repository.
		/// Do not use for searching/assuring a specific profile, as the profile list may not be complete.
		/// </summary>
		internal VisualizationProfile[] PreloadedExtensions()
		{
			// The cache is filled only while empty, so once the last cached extension is removed
			// the next call rereads the disk.
			if (_preLoadedextensions.Count == 0)
			{
				FileSystemRepositorySourceWrapper wrapper =
					FileSystemRepositorySourceWrapper.ForReading(this);
				wrapper.ReadStructuralExtension();

				_preLoadedextensions.AddRange(wrapper.PreLoadedExtensions);
			}

			return _preLoadedextensions.ToArray();
		}

		internal VisualizationProfile[] PreloadedAndCreatingExtensions()
		{
			List<VisualizationProfile> preLoAndCrea = new List<VisualizationProfile>();

			preLoAndCrea.AddRange(PreloadedExtensions());
			preLoAndCrea.AddRange(_createdExtensions);

			return preLoAndCrea.ToArray();
		}

		/// <summary>
		/// Gets a list of all loaded visualization profiles in the repository source.
		/// </summary>
		internal RepositoryProfile[] _AvailableProfiles
		{
			get
			{
				// Goes through AvailableProfiles, so every preloaded profile is fully loaded
				// first. In release builds an entry that is not a RepositoryProfile would be added
				// as null.
				List<RepositoryProfile> availableProfiles = new List<RepositoryProfile>();

				foreach (IRepositoryProfile prf in this.AvailableProfiles)
				{
					RepositoryProfile profile = prf as RepositoryProfile;
					Debug.Assert(profile != null);

					availableProfiles.Add(profile);
				}

				return availableProfiles.ToArray();
			}
		}

		private void AssureReposWrapper()
		{
			// An existing wrapper is reused, which is how an Update after an install without
			// bUpdateNow runs on the install's wrapper.
			if (_reposWrapper == null)
			{
				_reposWrapper = new FileSystemRepositorySourceWrapper(this);
			}
		}

		#region Events raisers
		private void SimpleUpdate(bool bUpdateNow, string stLibraryPlaceholderPath)
		{
			// When run, the update passes no callback and no forced profile.
			if (bUpdateNow)
			{
				Update(null, null, stLibraryPlaceholderPath);
			}
		}

		private void RaiseInstalled(RepositoryElementEventArgs e)
		{
			if (ElementInstalled != null)
			{
				ElementInstalled(this, e);
			}
		}

		private void RaiseUninstalled(RepositoryElementEventArgs e)
		{
			if (ElementUninstalled != null)
			{
				ElementUninstalled(this, e);
			}
		}

		private void RaiseUpdated(RepositorySourceUpdatedEventArgs e)
		{
			if (Updated != null)
			{
				Updated(this, e);
			}
		}

		private void RaiseLoaded()
		{
			if (Loaded != null)
			{
				Loaded(this, new RepositorySourceEventArgs(this));
			}
		}

		private void RaiseProfileAdded(VisualizationProfile newProfile)
		{
			Debug.Assert(newProfile != null);

			if (ProfileAdded != null)
			{
				ProfileAdded(this, new VisualizationProfileEventArgs(newProfile));
			}
		}

		private void RaiseProfileRemoved(VisualizationProfile oldProfile)
		{
			Debug.Assert(oldProfile != null);

			if (ProfileRemoved != null)
			{
				ProfileRemoved(this, new VisualizationProfileEventArgs(oldProfile));
			}
		}
		#endregion

		internal RepositoryProfile PreLoadProfile(VisualizationProfile visualizationProfile)
        {
			// Reads a pre-profile through a profile-level wrapper without adding the result to any
			// cache.
			return FileSystemRepositorySourceProfileWrapper.ForReading(this, visualizationProfile).LoadPreProfile();
        }

		private void AssureAllProfilesCompletelyLoaded()
		{
			// Uses the default scope, so after a search across all profiles this call rebuilds the
			// preloaded cache with the narrower scope.
			foreach (VisualizationProfile prf in PreloadedProfiles())
			{
				prf.AssureProfileLoaded(false);
			}
		}

		private void AssureAllExtensionsCompletelyLoaded()
		{
			// Each extension found by the structural read is fully loaded into _loadedExtensions.
			foreach (VisualizationProfile prf in PreloadedExtensions())
			{
				prf.AssureProfileLoaded(false);
			}
		}

	}
}
