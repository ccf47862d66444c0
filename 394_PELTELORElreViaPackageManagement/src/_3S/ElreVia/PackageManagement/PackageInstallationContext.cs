using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Diagnostics;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.PackageManagement.Properties;
using Core = PELTELOR.ElreVia.Core;
using Properties = PELTELOR.ElreVia.PackageManagement.Properties;


namespace _3S.ElreVia.PackageManagement
{
	#region Interface IPackageInstallationContext...
	internal class PackageInstallationContext : IPackageInstallationContext10,
															IPackageInstallationContext9,
															IPackageInstallationContext8,
															IPackageInstallationContext7,
															IPackageInstallationContext6,
															IPackageInstallationContext5,
															IPackageInstallationContext4,
															IPackageInstallationContext3,
															IPackageInstallationContext2,
															IPackageInstallationContext
	{
		#region Constructor...
		/// <summary>
		/// Class constructor. Initializes the context
		/// - sets <paramref cref="Package"/> and <paramref cref="Mode"/> to the values passed in <paramref name="package"/> and
		/// <paramref name="mode"/> respectively
		/// - chooses the set of components that should be installed by default (as typical customers want it), e.g. all components
		/// which have <see cref="IComponent.SelectedByDefault"/> set to <c>true</c>
		/// - initializes the directories that were given by the package definition file as target directories (technology packages)
		/// </summary>
		/// <param name="package">The package that shall be installed with this context</param>
		/// <param name="mode">The configuration in which the package shall be installed - immediately or deferred</param>
		internal PackageInstallationContext(IPackage package, InstallationMode mode, bool bHideInUI, string stPackagePath = null, string stFileName = null, string stUserEnvironmentVariableFile = null)
		{
			if (package == null)
			{
				throw new ArgumentNullException("package");
			}

			_package = package;
			_mode = mode;
			_bHideInUI = bHideInUI;
			// The hash is taken from the path as given, before the path is reduced to its
			// directory. A read error does not throw; the hash then holds the error text.
			this.PackageHash = this.ComputeHash(stPackagePath);
			// A file path is reduced to its directory. A directory path, null, or an empty string
			// is kept as given.
			this.PackagePath = !string.IsNullOrEmpty(stPackagePath) && !DirectoryOperation.IsDirectory(stPackagePath)
				? LongPath.GetDirectoryName(stPackagePath)
				: stPackagePath;
			// The default selection must come after _package is set, because it walks the
			// package's components.
			this.SelectTypical();
			this.SetDefaultTargetDirectories();
			this.CachesToRebuild = null;

			// The full package path is kept only when the path names a .package file and no
			// separate file name was given.
			if(stFileName == null && stPackagePath != null && stPackagePath.EndsWith(".package"))
            {
				this.AbsolutPackagePath = stPackagePath;
			}

			// The file name is kept only if that file exists in the package directory. Otherwise
			// it is null.
			this.FileName = !string.IsNullOrEmpty(stFileName) && !string.IsNullOrEmpty(stPackagePath)
				&& LongPathFile.Exists(LongPath.Combine(this.PackagePath, stFileName))
				? stFileName
				: null;

			if (!String.IsNullOrWhiteSpace(stUserEnvironmentVariableFile))
			{
				InitUserEnvironmentVariables(stUserEnvironmentVariableFile);
			}
		}

		internal string AbsolutPackagePath { get; }

		private IPackage _package;
		private string _stCurrentTargetProfile;
		private string _stCurrentCallDataValue;
		private Dictionary<int, Object> _selectedComponentIds = new Dictionary<int,Object>();
		private Dictionary<string, Object> _selectedTargetProfiles = new Dictionary<string,Object>();
		private Dictionary<int, string> _targetDirectories = new Dictionary<int,string>();
		private readonly DateTime _dtTimestamp = DateTime.Now;
		private Queue<FinalizationQueueItem> _finalizationQueue = new Queue<FinalizationQueueItem>();

		/// <summary>
		/// Class constructor.
		/// </summary>
		internal PackageInstallationContext(IPackage package, bool bHideInUI, int[] selectedComponentIds, string[] selectedTargetProfiles, IDictionary<int, string> targetDirectories, DateTime dtTimestamp, string stInstallationKey, string stInstallationLog, string stPackagePath = null, string rootFolder = null)
		{
			#region Local functions
			void InitSelectedComponents()
			{
				foreach (var nComponentId in selectedComponentIds)
				{
					_selectedComponentIds[nComponentId] = null;
				}
			}

			void InitSelectedProfiles()
			{
				foreach (var stProfile in selectedTargetProfiles)
				{
					_selectedTargetProfiles[stProfile] = null;
				}
			}

			void InitTargetDirectories()
			{
				SetDefaultTargetDirectories();
				foreach (var idAndDirectory in targetDirectories)
				{
					_targetDirectories[idAndDirectory.Key] = idAndDirectory.Value;
				}
			}
			#endregion

			if (package == null)
			{
				throw new ArgumentNullException("package");
			}
			if (selectedComponentIds == null)
			{
				throw new ArgumentNullException("selectedComponentIds");
			}
			if (selectedTargetProfiles == null)
			{
				throw new ArgumentNullException("selectedTargetProfiles");
			}
			if (targetDirectories == null)
			{
				throw new ArgumentNullException("targetDirectories");
			}
			if (stInstallationKey == null)
			{
				throw new ArgumentNullException("stInstallationKey");
			}
			if (stInstallationLog == null)
			{
				throw new ArgumentNullException("stInstallationLog");
			}

			_package = package;
			_bHideInUI = bHideInUI;
			_dtTimestamp = dtTimestamp;
			_stInstallationKey = stInstallationKey;
			_stInstallationLog = stInstallationLog;
			this.PackagePath = this.PackagePath = !string.IsNullOrEmpty(stPackagePath) && !DirectoryOperation.IsDirectory(stPackagePath)
				? LongPath.GetDirectoryName(stPackagePath)
				: stPackagePath;

			// get package hash from current installation key
			using (var packageDatabase = new EffectivePackageDatabase(rootFolder))
			{
				var stInstallationKey2 = packageDatabase.GetInstallationKey(_package.Id, _package.Version);
				this.PackageHash = packageDatabase.GetHash(stInstallationKey2);
			}

			// Saved lists are copied as given, without a requirement check. Duplicate ids or
			// profiles collapse into one entry.
			InitSelectedComponents();
			InitSelectedProfiles();
			InitTargetDirectories();
			this.CachesToRebuild = null;
		}


		private string ComputeHash(string stPath)
		{
			// No path gives an empty hash rather than an error.
			if (string.IsNullOrEmpty(stPath))
			{
				return string.Empty;
			}

			try
			{
				using (var stream = LongPathFile.Open(stPath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					using (var sha1 = new SHA1Managed())
					{
						var abHash = sha1.ComputeHash(stream);

						var sbFileHash = new StringBuilder(abHash.Length * 2);
						foreach (var b in abHash)
						{
							// Two upper-case hex digits per byte. SHA-1 gives 20 bytes, so the
							// text has 40 characters.
							sbFileHash.Append(b.ToString("X2"));
						}

						return sbFileHash.ToString();
					}
				}
			}
			catch (Exception)
			{
				// Any failure is turned into the error text instead of an exception, so the
				// context can still be built.
				return Strings.ErrorDuringCreatingCheckSum;
			}
		}

		#endregion

		#region Additional methods...
		public IPackage Package
		{
			get { return _package; }
		}
		#endregion

		#region Interface IPackageInstallationContext...

		#region Component Management...
		/// <summary>
		/// This method returns <c>true</c> if a component is currently selected.
		/// </summary>
		/// <param name="nComponentId">The component ID</param>
		/// <returns>If the component is currently selected, <c>true</c> is returned. Otherwise <c>false</c> is returned</returns>
		public bool IsComponentSelected(int nComponentId)
		{
			return _selectedComponentIds.ContainsKey(nComponentId);
		}

		/// <summary>
		/// This function returns the value for a given component whether this component is selected by default.
		/// </summary>
		/// <param name="nComponentId">The component ID</param>
		/// <returns>A value indicating whether the component is selected by default</returns>
		private bool IsComponentSelectedByDefault(int nComponentId)
		{
			IComponent component = _package.FindComponent(nComponentId);
			Debug.Assert(component != null);
			return component.SelectedByDefault;
		}
		
		/// <summary>
		/// This method returns the list of selected component IDs.
		/// </summary>
		/// <returns>An array of COMPONENT IDs which are selected</returns>
		public int[] GetSelectedComponents()
		{
			// Returns a copy. Callers may change the selection while they loop over the result.
			return new List<int>(_selectedComponentIds.Keys).ToArray();
		}

		/// <summary>
		/// This method allows to select or deselect a component. The change is effective for all target profiles.
		/// </summary>
		/// <param name="nComponentId">The ID of the component</param>
		/// <param name="bSelect">If <c>true</c> the component is selected</param>
		/// <exception cref="ComponentRequirementNotFulfilledException">This exception is thrown if the component shall be deselected
		/// and required components are selected which are also selected exclusively by this component (such a component cannot be deselected).</exception>
		public void SelectComponent(int nComponentId, bool bSelect)
		{
			int[] selectedComponents = GetSelectedComponents();

			// The snapshot is taken before the change because a deselection cascades to child
			// components and cannot be undone one by one. If any requirement breaks, the whole
			// earlier selection is restored and the exception is rethrown, so the caller never
			// sees a half-deselected state.
			this._SelectComponent(nComponentId, bSelect ? SelectionState.SelectAlways : SelectionState.Deselect);

			// Only a deselection can break a requirement. Selecting always pulls in children and
			// required components through _SelectComponent, so no check is needed after it.
			if (!bSelect)
			{
				var exception = CheckComponentRequirementsFulfilled();

				if (exception != null)
				{
					// The rollback rebuilds the dictionary from the snapshot instead of re-adding
					// only the removed ids. A cascading deselect may have removed an unknown
					// number of descendants.
					_selectedComponentIds.Clear();
					foreach (var nNewCompId in selectedComponents)
					{
						_selectedComponentIds[nNewCompId] = null;
					}

					throw exception;
				}
			}
		}

		/// <summary>
		/// Marks a list of components as selected for installation
		/// </summary>
		/// <param name="componentIds">IDs of the components.</param>
		public void SetSelectedComponents(int[] componentIds)
		{
			if (componentIds == null)
			{
				throw new ArgumentNullException("componentIds");
			}

			// The old selection is copied before Clear. If the new set fails the requirement
			// check, the caller keeps exactly what was selected before and gets the exception.
			// Unlike SelectComponent, the ids given here are taken literally: children and
			// required components are not added, so an incomplete list is rejected rather than
			// completed. An empty array passes the check and leaves nothing selected.
			int[] selectedComponents = GetSelectedComponents();
			_selectedComponentIds.Clear();

			foreach (var nComponentId in componentIds)
			{
				_selectedComponentIds[nComponentId] = null;
			}

			// Returns the first broken pair it finds, in the order of GetComponentsRecursively.
			// Only one missing requirement is reported even if several exist.
			var exception = CheckComponentRequirementsFulfilled();
			if (exception != null)
			{
				_selectedComponentIds.Clear();
				foreach (var nNewCompId in selectedComponents)
				{
					_selectedComponentIds[nNewCompId] = null;
				}
				throw exception;
			}
		}
		
		/// <summary>
		/// This function checks whether currently all requirements of the selected components are fulfilled
		/// </summary>
		/// <returns>If all requirements are fulfilled <c>null</c> is returned. If some of the requirements are not fulfilled, the exception that
		/// can be throwed by <see cref="SelectComponent(int,bool)"/> is returned.</returns>
		private Exception CheckComponentRequirementsFulfilled()
		{
			// Walks every component of the package, not only the selected ones, but skips
			// unselected ones. A requirement counts as broken only when a selected component
			// requires an unselected one.
			foreach (IComponent component in _package.GetComponentsRecursively())
			{
				if (IsComponentSelected(component.Id))
				{
					if (component.RequiredComponents != null)
					{
						foreach (IComponent requiredComponent in component.RequiredComponents)
						{
							if (!IsComponentSelected(requiredComponent.Id))
							{
								return new ComponentRequirementNotFulfilledExceptionImpl(
									this,
									requiredComponent.Id,
									component.Id);
							}
						}
					}
				}
			}

			// expected result: no more unfulfilled requirements
			return null;
		}
		/// <summary>
		/// This function inner selects or deselects a component ID
		/// </summary>
		/// <param name="nComponentId">The components ID</param>
		/// <param name="state">The state which specifies the decision; Possible values are:
		/// <ul>
		/// <li><see cref="SelectionState.Deselect"/></li>
		/// <li><see cref="SelectionState.SelectAlways"/></li>
		/// <li><see cref="SelectionState.SelectIfSelectedByDefault"/></li>
		/// </ul></param>
		/// <exception cref="ArgumentException">If the component ID does not represent a component defined in the current package, this exception is trown.</exception>
		private void _SelectComponent(int nComponentId, SelectionState state)
		{
			IComponent component = _package.FindComponent(nComponentId);

			if (component == null)
			{
				// Unknown ids are rejected here rather than ignored. This guards every public
				// selection path, including the nested calls for children and required components.
				throw new ArgumentException("nComponentId");
			}

			switch (state)
			{
				case SelectionState.Deselect:
				{
					// The selection check acts as the recursion guard. A component that is already
					// deselected is not visited again, so cycles among children end. Deselecting
					// never touches required components, only children;
					// CheckComponentRequirementsFulfilled catches what that leaves behind.
					if (IsComponentSelected(nComponentId))
					{
						_selectedComponentIds.Remove(nComponentId);

						if (component.ChildComponents != null)
						{
							foreach (IComponent childComponent in component.ChildComponents)
							{
								_SelectComponent(childComponent.Id, SelectionState.Deselect);
							}
						}
					}
					break;
				}
				case SelectionState.SelectAlways:
				{
					// The guard also stops endless recursion when required components point back
					// to each other. The id is added before recursing, so a cycle finds it already
					// selected and returns.
					if (!IsComponentSelected(nComponentId))
					{
						_selectedComponentIds[nComponentId] = null;

						if (component.ChildComponents != null)
						{
							foreach (IComponent childComponent in component.ChildComponents)
							{
								_SelectComponent(childComponent.Id, SelectionState.SelectAlways);
							}
						}

						if (component.RequiredComponents != null)
						{
							foreach (IComponent requiredComponent in component.RequiredComponents)
							{
								_SelectComponent(requiredComponent.Id, SelectionState.SelectAlways);
							}
						}
					}
					break;
				}
				case SelectionState.SelectIfSelectedByDefault:
				{
					// The id must be added only when both conditions hold. Children are visited
					// with the same conditional state, so a child not selected by default stays
					// out even when its parent is in. Required components, however, are forced in
					// with SelectAlways, because a selected component must never lack them.
					if (!IsComponentSelected(nComponentId) && IsComponentSelectedByDefault(nComponentId))
					{
						// Hint: This statement needs to be inside the if-statement above. Otherwise,
						//       unwanted side effects could result - cf. #27126.
						_selectedComponentIds[nComponentId] = null;

						if (component.ChildComponents != null)
						{
							foreach (IComponent childComponent in component.ChildComponents)
							{
								_SelectComponent(childComponent.Id, SelectionState.SelectIfSelectedByDefault);
							}
						}

						if (component.RequiredComponents != null)
						{
							foreach (IComponent requiredComponent in component.RequiredComponents)
							{
								_SelectComponent(requiredComponent.Id, SelectionState.SelectAlways);
							}
						}
					}
					break;
				}
				default:
				{
					return;
				}
			}
		}


		/// <summary>
		/// This method automatically selects all components which should be selected according to the
		/// <c>Complete</c> installation mode.
		/// </summary>
		public void SelectComplete()
		{
			// Clear first, so that SelectComplete and SelectTypical always give the same result
			// regardless of what was selected before. Every component is visited, so nesting under
			// an unselected parent does not hide any.
			_selectedComponentIds.Clear();

			foreach (IComponent component in _package.GetComponentsRecursively())
			{
				_SelectComponent(component.Id, SelectionState.SelectAlways);
			}
		}

		
		/// <summary>
		/// This method automatically selects all components which should be selected according to the
		/// <c>Typical</c> installation mode.
		/// </summary>
		public void SelectTypical()
		{
			// Clear first, so the typical set is rebuilt from the package definition alone. The
			// constructor relies on this to establish the default selection.
			_selectedComponentIds.Clear();

			foreach (IComponent component in _package.GetComponentsRecursively())
			{
				_SelectComponent(component.Id, SelectionState.SelectIfSelectedByDefault);
			}
		}

		#endregion

		#region Target Profile Management...
		/// <summary>
		/// This method checks wheter some of the selected components require a target profile.
		///</summary>
		/// <returns>
		/// <c>true</c> if the currently selected COMPONENTS require at least one target profile. Otherwise <c>false</c> is returned.
		/// </returns>
		public bool RequiresTargetProfile()
		{
			foreach (int id in this.GetSelectedComponents())
			{
				IComponent component = _package.FindComponent(id);
				Debug.Assert(component != null);
				if (component.Items != null)
				{
					foreach (IItem item in component.Items)
					{
						if (item is IItemRequiresTargetProfile)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// This property returns if the target profile selection dialog should be hidden.
		/// </summary>
		/// <returns>If all selected components indicate thet the target profile selection list should be hidden, <c>true</c>
		/// will be returned. Otherwise <c>false</c> is returned.</returns>
		public bool HideProfileSelectionList
		{
			get
			{
				var bHide = true;
				var count = 0; // there must be at least one component which specifies a profile selection list (otherwise the
							 // dialog will always be shown, to be backwards compatible)
				foreach(var id in this.GetSelectedComponents())
				{
					var component = _package.FindComponent(id) as IComponent2;
					if (component != null)
					{
						if(component.ProfileSelectionList != null)
						{
							++count;

							if (!component.ProfileSelectionList.Hide)
							{
								// if one of the selected components (for which the profile selection should occur)
								// has the show flag set, the dialog should be shown
								bHide = false;
							}
						}
					}
				}

				// Packages whose components never define a profile selection list must still show
				// the dialog. Hiding is allowed only when at least one selected component has a
				// list and every such list sets Hide. Example: lists with Hide true, Hide true
				// gives true; one more with Hide false gives false; no lists at all gives false.
				if (count == 0)
				{
					// to ensure for backwards compatibility, that all packages without a profile selection list in the components
					// will require the dialog
					return false;
				}

				return bHide;
			}
		}

		/// <summary>
		/// This method calculates all of the target profiles installed in the <em>ELREVIA</em> installation which are useable
		/// with the currently selected components.
		/// </summary>
		/// <param name="exception">The output parameter are all unexpected exceptions which are unlikely to be happen. Otherwise this is <c>null</c></param>
		/// <returns>An array of target profile names which are installed in the <em>ELREVIA</em> installation, which could be used
		/// with the currently selected components. If the user should be prompted only for one target profile this list will contain one element.
		/// If he should be prompted for multiple target profiles, it will contain more than one element.
		/// </returns>
		public string[] CalculatePossibleTargetProfiles(out Exception exception)
		{
			exception = null;

			List<string> targetProfiles = new List<string>();

			try
			{
				Dictionary<string, Core.Components.Profile> candidateProfiles = new Dictionary<string, Core.Components.Profile>();

				// Starts from every registered profile. Profiles shipped as items of selected
				// components are added or overwrite by name below, so a profile carried in the
				// package replaces a registered one of the same name.
				foreach (var stProfile in Core.Components.ComponentManager.Singleton.ProfileList.GetProfiles())
				{
					var profileData = Core.Components.ComponentManager.Singleton.ProfileList.GetProfile(stProfile);
					candidateProfiles[stProfile] = profileData;
				}

				foreach (int nComponentId in this.GetSelectedComponents())
				{
					IComponent component = this._package.FindComponent(nComponentId);
					Debug.Assert(component != null);
					if (component.Items != null)
					{
						foreach (IItem item in component.Items)
						{
							if (item is IProfileItem)
							{
								// The profile name comes from the file path of the item, so it
								// matches the names the profile list uses, without an extension.
								string stProfileName = Common.GetProfileName(((IFileBasedItem)(IProfileItem)item).Path.ExtractedLocalPath);
								var profile = Core.Components.Profile.FromFile(((IFileBasedItem)(IProfileItem)item).Path.ExtractedLocalPath);

								candidateProfiles[stProfileName] = profile;
							}
						}
					}
				}

				var selectedProfiles = this.GetProfileSelectionList(candidateProfiles);

				// A profile selection list on any selected component replaces the whole candidate
				// set, not just filters it. Later dependency checks then run only on the listed
				// profiles.
				if(selectedProfiles != null)
				{
					candidateProfiles = selectedProfiles;
				}

				// remove profiles which do not fulfill the dependencies
				this.FilterProfilesByDependencies(candidateProfiles, targetProfiles, out var missingDependencies);

				this.VerifyDependencies(candidateProfiles, targetProfiles, missingDependencies);
			}
			catch (Exception ex)
			{
				// Any failure, including the InvalidOperationException raised by
				// VerifyDependencies, is handed back through the out parameter. Profiles already
				// accepted by the filter stay in the returned array.
				exception = ex;
			}

			return targetProfiles.ToArray();
		}

		/// <summary>
		/// If the package should be installed only for some specific target profiles the list of target profiles will be returned,
		/// otherwise null will be returned.
		/// </summary>
		/// <param name="candidateProfiles">All profiles of the installation.</param>
		/// <returns>List of target profiles if a specific profile selection list exist, otherwise null.</returns>
		private Dictionary<string, Core.Components.Profile> GetProfileSelectionList(Dictionary<string, Core.Components.Profile> candidateProfiles)
		{
			bool bProfileSelectionListExist = false;
			var profileSelectionLists = new Dictionary<string, Core.Components.Profile>();

			foreach (int nComponentId in this.GetSelectedComponents())
			{
				if (this._package.FindComponent(nComponentId) is IComponent2 component
					&& component.ProfileSelectionList != null)
				{
					if (GetProfileSelectionList(candidateProfiles, profileSelectionLists, component))
					{
						bProfileSelectionListExist = true;
					}
				}
			}

			if (!bProfileSelectionListExist)
			{
				return null;
			}
			else
			{
				return profileSelectionLists;
			}
		}

		/// <summary>
		/// Returns the list of target profiles, which are explicitly supported by the component.
		/// </summary>
		/// <param name="candidateProfiles">All profiles of the installation.</param>
		/// <param name="selectedProfiles">The current list of target profiles.</param>
		/// <param name="component">The component</param>
		/// <returns>True if the component has an valid profile selection list otherwise false.</returns>
		private static bool GetProfileSelectionList(Dictionary<string, Core.Components.Profile> candidateProfiles, Dictionary<string, Core.Components.Profile> selectedProfiles, IComponent2 component)
		{
			bool bProfileSelectionListExist = false;

			if (component.ProfileSelectionList.ActiveProfileOnly)
			{
				var profileName = APEnvironment.ProfileName;
				var profile = Core.Components.ComponentManager.Singleton.ProfileList.GetProfile(profileName);

				// The active profile is taken even if no candidate has that name. With
				// ActiveProfileOnly, the explicit Profiles array of the list is not read at all.
				selectedProfiles[profileName] = profile; // Important: The active profile needs not to be a member of candidateProfiles!
				bProfileSelectionListExist = true;
			}
			else
			{
				if (component.ProfileSelectionList.Profiles != null
					&& component.ProfileSelectionList.Profiles.Length > 0)
				{
					foreach (var profile in component.ProfileSelectionList.Profiles)
					{
						try
						{
							var profileData = Core.Components.ComponentManager.Singleton.ProfileList.GetProfile(profile);

							// A registered profile is used as known to the profile manager. A null
							// lookup adds nothing for that name, but the list still counts as
							// present, so the candidates can shrink to fewer profiles or to none.
							if (profileData != null)
							{
								// profile is registered at the profile manager - do not consider the package installation context
								// just take the version constraints of only registered plugins
								selectedProfiles[profile] = profileData;
							}
							// if profileData is null, the profile is not registered at the profilemanager,
							// so take all given dependencies
						}
						catch
						{
							// if a profile is by any reason not able to be registered at the profile manager, we need to read
							// the dependencies from the profile data itself
							if (candidateProfiles.TryGetValue(profile, out var profileData))
							{
								selectedProfiles[profile] = profileData;
							}
						}
						// Set for every listed name, even if none of them could be resolved. An
						// empty result then still replaces the candidates, and no profile is
						// offered.
						bProfileSelectionListExist = true;
					}
				}
			}

			return bProfileSelectionListExist;
		}

		/// <summary>
		/// Removes all profiles which do not fulfill the dependencies of the package.
		/// </summary>
		/// <param name="candidateProfiles">All profiles of the installation.</param>
		/// <param name="result">The result of dependencies check of each profiles.</param>
		/// <param name="missingDependencies">A collection of profiles and a collection of plugins and its dependencies which are not fulfilled.</param>
		private void FilterProfilesByDependencies(Dictionary<string, Core.Components.Profile> candidateProfiles, List<string> result, out Dictionary<string, Dictionary<int, List<IDependency>>> missingDependencies)
		{
			missingDependencies = new Dictionary<string, Dictionary<int, List<IDependency>>>();

			foreach (var p in candidateProfiles)
			{
				var stProfileName = p.Key;
				var profile = p.Value;

				Dictionary<int, List<IDependency>> dependency;

				// Each candidate goes to exactly one side: its name into the result, or its
				// missing dependencies into the map, keyed by profile name.
				if (this.CheckDependencies(profile, out dependency))
				{
					result.Add(stProfileName);
				}
				else
				{
					missingDependencies[stProfileName] = dependency;
				}
			}
		}

		/// <summary>
		/// Returns whether the profile fulfills the dependencies of the package and returns all missing dependencies.
		/// </summary>
		/// <param name="profile">The profile.</param>
		/// <param name="missingProfileDependencies">The result of checking all dependencies of each component. Each entry contains all missing dependencies for each component
		/// of the package. Hint: Each component has unique id, so the components ids can be used as index.</param>
		private bool CheckDependencies(Core.Components.Profile profile, out Dictionary<int, List<IDependency>> missingProfileDependencies)
		{
			bool bResult = true;
			missingProfileDependencies = new Dictionary<int, List<IDependency>>();

			foreach (int id in this.GetSelectedComponents())
			{
				IComponent component = this._package.FindComponent(id);
				Debug.Assert(component != null);
				if (component.Dependencies != null)
				{
					List<IDependency> missingModuleDependencies = new List<IDependency>();

					foreach (IDependency dependency in component.Dependencies)
					{
						bool check;

						if (dependency is IMinimumProfileDependency)
						{
							check = this.CheckMinimumProfile(profile, ((IMinimumProfileDependency)dependency).Path);
						}
						else if (dependency is IMinimumPlugInVersionDependency)
						{
							// Only minimum plug-in dependencies pass the flag that may throw when
							// the package manager plug-in itself is too old. Maximum dependencies
							// and the nested checks of CheckMinimumProfile never throw for it.
							check = this.CheckPlugInVersion(profile, ((IMinimumPlugInVersionDependency)dependency).PlugInGuid, ((IMinimumPlugInVersionDependency)dependency).MinimumVersion, true, true);
						}
						else if (dependency is IMaximumPlugInVersionDependency)
						{
							check = this.CheckPlugInVersion(profile, ((IMaximumPlugInVersionDependency)dependency).PlugInGuid, ((IMaximumPlugInVersionDependency)dependency).MaximumVersion, false);
						}
						else if (dependency is IExternalDependency)
						{
							check = this.CheckExternalDependency(profile, (IExternalDependency)dependency);
						}
						else
						{
							// Dependency kinds not listed here are skipped. They neither pass nor
							// fail a profile.
							continue;
						}

						if (!check)
						{
							missingModuleDependencies.Add(dependency);
						}
					}

					// An entry is stored for every selected component that declares dependencies,
					// even with an empty list. VerifyDependencies reads entries by component id
					// and expects them to exist.
					missingProfileDependencies[id] = missingModuleDependencies;

					// Stops at the first component with missing dependencies. Later components are
					// not checked for this profile, so the map holds at most one non-empty entry
					// per profile.
					if (missingModuleDependencies.Count > 0)
					{
						bResult = false;
						break;
					}
				}
			}

			return bResult;
		}

		/// <summary>
		/// Verifies the profiles against the missing dependencies.
		/// </summary>
		/// <param name="candidateProfiles">All available profiles in this installation.</param>
		/// <param name="targetProfiles">The profiles against which the dependencies are not fulfilled.</param>
		/// <param name="missingDependencies">The missing dependencies.</param>
		/// <exception cref="InvalidOperationException">Thrown if not all profiles failed for global messages (which are displayed at the first position) and for profile specific messages.</exception>
		private void VerifyDependencies(Dictionary<string, Core.Components.Profile> candidateProfiles, List<string> targetProfiles, Dictionary<string, Dictionary<int, List<IDependency>>> missingDependencies)
		{
			if (missingDependencies == null || missingDependencies.Count == 0)
			{
				return;
			}

			// installation failed for one ore more profiles ...
			bool allProfilesFailed = targetProfiles.Count == 0 && missingDependencies.Count == candidateProfiles.Count;

			// the dependency X is missing for all profiles.
			var plugInMessages =
				from profileEntry in missingDependencies
				let profileName = profileEntry.Key
				let moduleDependencies = profileEntry.Value
				from moduleEntry in moduleDependencies
				let componentId = moduleEntry.Key
				let missingModuleDependencies = moduleEntry.Value
				let moduleFailedForAllProfiles = allProfilesFailed && missingDependencies.All(entry => entry.Value.ContainsKey(componentId))
				from dependency in missingModuleDependencies
				let failedForAllProfiles = moduleFailedForAllProfiles && missingDependencies.All(entry => entry.Value[componentId].Contains(dependency))
				select new { profile = profileName, componentId, dependency, failedForAllProfiles };

			var globalMessages = plugInMessages.Where(message => message.failedForAllProfiles);
			// Grouping by component and dependency leaves one message per pair, although the query
			// yields one row per profile.
			var globalDependencies = globalMessages.GroupBy(message => new
				{
					componentId = message.componentId,
					dependency = message.dependency
				})
				.Select(group => group.Key);

			StringBuilder sb = new StringBuilder();
			foreach (var dependency in globalDependencies)
			{
				var errorMessage = this.GetErrorMessage(dependency.componentId, dependency.dependency);
				if (errorMessage != null)
				{
					// Different components may produce the same text. Checking the text keeps each
					// line only once in the message.
					if (!sb.ToString().Contains(errorMessage))
					{
						sb.AppendLine(errorMessage);
					}
				}
			}

			if (sb.Length > 0)
			{
				throw new InvalidOperationException(sb.ToString());
			}

			var profileMessages = plugInMessages.Where(message => !message.failedForAllProfiles && candidateProfiles.Keys.All(profileName => profileName == message.profile));
			foreach (var profileMessage in profileMessages)
			{
				// Profile-specific messages carry the profile name as a prefix so the user can
				// tell which profile failed.
				var profileName = string.Format(Properties.Resources.ErrorProfile, profileMessage.profile);
				var errorMessage = this.GetErrorMessage(profileMessage.componentId, profileMessage.dependency);
				if (errorMessage != null)
				{
					sb.AppendLine(profileName + errorMessage);
				}
			}

			if (sb.Length > 0)
			{
				throw new InvalidOperationException(sb.ToString());
			}
		}

		/// <summary>
		/// Composes a proper error message for the given dependency of the given component
		/// </summary>
		/// <param name="componentId">The ID of the component</param>
		/// <param name="dependency">The dependency</param>
		/// <returns>An error message for a known kind of dependency, otherwise <c>null</c></returns>
		private string GetErrorMessage(int componentId, IDependency dependency)
		{
			var component = _package.FindComponent(componentId);

			if (dependency is IMinimumProfileDependency dep1)
			{
				return string.Format(Resources.ErrorProfileDependencyNotFullFilled,
					component.Name.LocalizedString,
					System.IO.Path.GetFileNameWithoutExtension(dep1.Path.ExtractedLocalPath));
			}

			if (dependency is IMinimumPlugInVersionDependency dep2)
			{
				return GetPluginMessage(component, dep2.PlugInGuid, dep2.MinimumVersion, true);
			}

			if (dependency is IMaximumPlugInVersionDependency dep3)
			{
				return GetPluginMessage(component, dep3.PlugInGuid, dep3.MaximumVersion, false);
			}

			if (dependency is IExternalDependency dep4)
			{
				return string.Format(Resources.ErrorExternalDependency, dep4.ExternalCode.AssemblyType);
			}

			return null;
		}

		private static string GetPluginMessage(IComponent component, Guid pluginGuid, Version version, bool minimum)
		{
			// Add-on information is used only when the installer service is available and returns
			// at least one add-on with a name. Otherwise the message names the plug-in GUID and
			// version.
			IEnumerable<ELREVIA.InstallerIntegration.IAddOnInformation> necessaryAddOns = null;

			try
			{
				//added usage of ELREVIA.InstallerIntegration to determine the necessary AddOn of the already installed plugins
				if (APEnvironment.InstallerServiceOrNull?.IsInstallerAvailable ?? false)
				{
					necessaryAddOns = APEnvironment.InstallerServiceOrNull?.GetNecessaryAddOnsByPlugin(new[] { new ELREVIA.InstallerIntegration.GuidAndVersion(pluginGuid, null) });
				}
			}
			catch
			{
				//unable to recover failed plug-in (the addon is maybe uninstalled): ignore exception (PLM-196105)
				necessaryAddOns = null;
			}

			//if no AddOn can be determined show the traditional error messages as before
			if (necessaryAddOns != null && necessaryAddOns.Any(p => !String.IsNullOrEmpty(p.Name)))
			{
				// The first add-on is used even when only a later one has a name.
				var necessaryAddOn = necessaryAddOns.First();
				if(minimum)
				{
					return string.Format(Resources.ErrorMinimumAddOnRequired,
					component.Name,
					necessaryAddOn.Name,
					necessaryAddOn.Version);
				}
				else
				{
					return string.Format(Resources.ErrorMaximumAddOnRequired,
					component.Name,
					necessaryAddOn.Name,
					necessaryAddOn.Version);
				}
			}

			if (minimum)
			{
				return string.Format(Resources.ErrorMinimumPluginRequired,
					component.Name,
					pluginGuid,
					version);
			}

			return string.Format(Resources.ErrorMaximumPluginRequired,
				component.Name,
				pluginGuid,
				version);
		}

		/// <summary>
		/// This method calculates all of the target profiles installed in the <em>ELREVIA</em> installation which are useable
		/// with the currently selected components.
		/// </summary>
		/// <returns>An array of target profile names which are installed in the <em>ELREVIA</em> installation, which could be used
		/// with the currently selected components. If the user should be prompted only for one target profile this list will contain one element.
		/// If he should be prompted for multiple target profiles, it will contain more than one element.
		/// </returns>
		public string[] CalculatePossibleTargetProfiles()
		{
			Exception exception;
			return CalculatePossibleTargetProfiles(out exception);
		}

		/// <summary>
		/// This method checks whether a target profile is currently selected.
		/// </summary>
		/// <param name="stProfile">The profile name. <em>Hint:</em> The profile name does not contain an extension.</param>
		/// <returns><c>true</c> if the profile is currently selected.</returns>
		/// <exception cref="ArgumentNullException">This exception occurs if <paramref name="stProfile"/> is null.</exception>
		public bool IsTargetProfileSelected(string stProfile)
		{
			if (stProfile == null)
			{
				throw new ArgumentNullException("stProfile");
			}

			return _selectedTargetProfiles.ContainsKey(stProfile);
		}

		/// <summary>
		/// This method returns all the target profiles in the current list of selected ones.
		/// </summary>
		/// <returns>An array of the target profiles names. <em>Hint:</em> The profile names do not contain an extension.</returns>
		public string[] GetSelectedTargetProfiles()
		{
			return (new List<string>(_selectedTargetProfiles.Keys)).ToArray();
		}

		/// <summary>
		/// This method allows to select or deselect a target profile.
		/// </summary>
		/// <param name="stProfile">The profile name. <em>Hint:</em> The profile name does not contain an extension.</param>
		/// <param name="bSelect">If <c>true</c> the profile is selected, otherwise deselected</param>
		/// <exception cref="ArgumentNullException">This exception occurs if <paramref name="stProfile"/> is null.</exception>
		public void SelectTargetProfile(string stProfile, bool bSelect)
		{
			if (stProfile == null)
			{
				throw new ArgumentNullException("stProfile");
			}
			if (bSelect)
			{
				_selectedTargetProfiles[stProfile] = null;
			}
			else
			{
				_selectedTargetProfiles.Remove(stProfile);
			}
		}

		/// <summary>
		/// Gets or sets the name of the current target profile.
		/// </summary>
		public string CurrentTargetProfile
		{
			get { return _stCurrentTargetProfile; }
			set { _stCurrentTargetProfile = value; }
		}

		/// <summary>
		/// Gets or sets the current call data value.
		/// </summary>
		public string CurrentCallDataValue
		{
			get { return _stCurrentCallDataValue; }
			set { _stCurrentCallDataValue = value; }
		}
		#endregion

		#region Target directory management...
		/// <summary>
		/// This method checks whether a directory needs to be asked by an end user and returns its ID if it's true.
		/// </summary>
		/// <returns>
		/// The result is: If there is no currently selected item which requires a target directory, the empty array is returned.
		/// Otherwise for all target directory items with true, which require a target directory, its ID is returned in the list
		/// (of course only one time).
		/// </returns>
		public int[] GetRequiredTargetDirectoryIdsToConfigure()
		{
			Dictionary<int, Object> ids = new Dictionary<int,Object>();
			foreach (int componentId in this.GetSelectedComponents())
			{
				IComponent component = _package.FindComponent(componentId);
				Debug.Assert(component != null);
				if (component.Items != null)
				{
					foreach (IItem item in component.Items)
					{
						if (item is IItemRequiresTargetDirectory)
						{
							// Hint: We ignore the alternate target directory ID at this place
							int nTarget = ((IItemRequiresTargetDirectory)item).TargetDirectoryId;
							// Negative ids are skipped. Only ids with a definition that prompts
							// the user are returned, and the dictionary keeps each id once even
							// when several items share it.
							if (nTarget >= 0)
							{
								ITargetDirectoryDefinition definition =
									_package.FindTargetDirectoryDefinition(nTarget);
								if (definition != null && definition.PromptUser)
								{
									ids[nTarget] = null;
								}
							}
						}
					}
				}
			}

			return new List<int>(ids.Keys).ToArray();
		}

		/// <summary>
		/// This method returns the currently selected directory for a target directory ID.
		/// </summary>
		/// <param name="nTargetDirectoryId">The target directory ID in the definition which should be retrieved</param>
		/// <returns>The directory which is selected in the context for this target directory ID or <c>null</c> if
		/// such a target directory ID does not exist. The directory is always the expanded one (environment variables are already
		/// replaced with real values).</returns>
		public string GetTargetDirectory(int nTargetDirectoryId)
		{
			string dirId;
			// A missing id leaves dirId null, which is returned unchanged. Only stored values are
			// expanded, each time they are read, so the stored text keeps its variables and always
			// follows the current context.
			_targetDirectories.TryGetValue(nTargetDirectoryId, out dirId);
			if (dirId != null)
			{
				dirId = Common.ExpandEnvironmentVariables(dirId, this);
			}

			return dirId;
		}

		/// <summary>
		/// This method sets a specific target directory for a given target directory ID.
		/// </summary>
		/// <param name="nTargetDirectoryId">The target directory ID in the definition which shall be set to a new directory</param>
		/// <param name="stValue">The (non-expanded) directory (containing all environment variables which makes the expansion possible).</param>
		public void SetTargetDirectory(int nTargetDirectoryId, string stValue)
		{
			// Stored unexpanded. Expansion happens in GetTargetDirectory against this context.
			_targetDirectories[nTargetDirectoryId] = stValue;
		}

		/// <summary>
		/// This method sets the target directories by default values
		/// </summary>
		private void SetDefaultTargetDirectories()
		{
			// Clear first, so directories set earlier are dropped and every defined id gets its
			// default again. The second constructor calls this before copying the saved
			// directories over the defaults, so ids missing from the saved data keep their
			// default.
			_targetDirectories.Clear();
			foreach (ITargetDirectoryDefinition definition in _package.GetTargetDirectoryDefinitions())
			{
				_targetDirectories[definition.Id] = definition.DefaultValue;
			}
		}

		#endregion

		#region Miscellaneous...
		/// <summary>
		/// This method checks whether all currently selected components are compatible with the user environment (installed and available Elrevia version, installed and available Elrevia plugins, existing profile, installed compilers and compilers versions).
		/// </summary>
		/// <param name="nFailedComponentId">The ID of the first component whose prerequisites are not met, otherwise -1</param>
		/// <param name="reason">The reason why the prerequisites are not met, otherwise <c>null</c></param>
		/// <returns><c>true</c> if all prerequisites are met, otherwise <c>false</c></returns>
		public bool AssertEnvironmentPrerequisites(out int nFailedComponentId, out Exception reason)
		{
			nFailedComponentId = -1;
			reason = null;

			foreach (int id in this.GetSelectedComponents())
			{
				// A component that is not IComponent6 becomes null here. The checks below read its
				// Items right away.
				IComponent6 component = _package.FindComponent(id) as IComponent6;
				Debug.Assert(component != null);

				// Stops at the first failing component, with its id and reason. Item checks run
				// before the compiler check, and remaining components are not checked.
				if(!AssertPrerequisites(ref reason, component))
				{
					nFailedComponentId = id;
					return false;
				}

				if(!AssertRequiredCompilerVersion(ref reason, component))
				{
					nFailedComponentId = id;
					return false;
				}
			}

			return true;
		}

		private bool AssertPrerequisites(ref Exception reason, IComponent6 component)
		{
			if (component.Items != null)
			{
				foreach (IItem item in component.Items)
				{
					if (item is IItemRequiresEnvironmentPrerequisites2)
					{
						// Each item overwrites reason, so it must be checked right after every
						// item. Otherwise a later item that passes would erase an earlier failure.
						reason = ((IItemRequiresEnvironmentPrerequisites2)item).AssertEnvironmentPrerequisites(this);
					}
					else if (item is IItemRequiresEnvironmentPrerequisites)
					{
						reason = ((IItemRequiresEnvironmentPrerequisites)item).AssertEnvironmentPrerequisites();
					}

					if (reason != null)
					{
						return false;
					}
				}
			}

			return true;
		}

		private bool AssertRequiredCompilerVersion(ref Exception reason, IComponent6 component)
		{
			var requiredVersion = component.RequiredCompilerVersion;
			if (requiredVersion != null)
			{
				var availableCompilerVersions = APEnvironment.CompilerVersionMgr.AvailableCompilerVersions;
				// Only the highest available compiler version matters. Example: required 3.5
				// against available 3.4 and 3.3 fails, and the message shows 3.4.
				var maxVersion = availableCompilerVersions.Length != 0 ? availableCompilerVersions.Max() : null;

				if (requiredVersion > maxVersion)
				{
					reason = new InvalidOperationException(String.Format(
						Properties.Resources.RequiredCompilerVersion,
						component.Name?.LocalizedString ?? component.Id.ToString(),
						requiredVersion,
						maxVersion));
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// This method gets the timestamp of the installation.
		/// </summary>
		public DateTime Timestamp
		{
			get { return _dtTimestamp; }
		}

		private string _stInstallationKey;
		public string InstallationKey
		{
			get { return _stInstallationKey; }
			internal set { _stInstallationKey = value; }
		}

		private string _stInstallationLog;
		public string Log
		{
			get { return _stInstallationLog; }
			internal set { _stInstallationLog = value; }
		}		
		#endregion

		#region Version checks...
		private bool CheckMinimumProfile(Core.Components.Profile profile, IPath minimumProfilePath)
		{
			Core.Components.Profile minimumProfile = Core.Components.Profile.FromFile(minimumProfilePath.ExtractedLocalPath);
			
			if (minimumProfile == null)
			{
				return false;
			}

			foreach (Guid plugIn in Core.Components.ComponentManager.Singleton.PlugInCache.GetPlugInsFast())
			{
				Core.Components.VersionConstraint versionConstraint = minimumProfile.GetVersionConstraint(plugIn);
				// Plug-ins with no constraint or a newest constraint in the minimum profile add no
				// lower bound and are skipped.
				if (versionConstraint is Core.Components.NewestVersionConstraint || versionConstraint == null)
				{
					continue;
				}

				Version version = null;
				if (versionConstraint is Core.Components.ExactVersionConstraint)
				{
					version = ((Core.Components.ExactVersionConstraint)versionConstraint).Version;
				}

				// An exact version in the minimum profile is turned into an oldest-after
				// constraint. Any version from that one upward then satisfies the minimum, not
				// only the exact one.
				Core.Components.VersionConstraint effectiveVersionContraint = version != null ? new Core.Components.OldestAfterVersionConstraint(version) : versionConstraint;

				var plugInVersions = Core.Components.ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugIn);
				if (plugInVersions == null)
				{
					return false;
				}

				// Resolves the constraint against the versions in the plug-in cache. If nothing
				// resolves, the profile cannot be shown to meet the minimum and fails.
				var minimumVersion = effectiveVersionContraint.FindVersionFast(plugInVersions);
				if (minimumVersion == null)
				{
					return false;
				}

				if (!this.CheckPlugInVersion(profile, plugIn, minimumVersion, true))
				{
					return false;
				}
			}
					
			return true;
		}

		private bool CheckPlugInVersion(Core.Components.Profile profile, Guid plugInGuid, Version version, bool bMinimum, bool assertPackageManagerOutOfDate = false)
		{
			// A profile without a constraint for the plug-in fails the check for both a minimum
			// and a maximum.
			Core.Components.VersionConstraint versionConstraintInProfile = profile.GetVersionConstraint(plugInGuid);
			if (versionConstraintInProfile == null)
			{
				return false;
			}

			var plugInVersions = Core.Components.ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
			if (plugInVersions == null)
			{
				return false;
			}

			// The version the profile would actually use is resolved from the cache, not read from
			// the constraint.
			var versionInformation = versionConstraintInProfile.FindVersionFast(plugInVersions);
			if (versionInformation == null)
			{
				return false;
			}

			if (bMinimum)
			{
				// The bounds are inclusive: an equal version passes both a minimum and a maximum
				// check.
				if (versionInformation < version)
				{
					// For the package management plug-in, a too old version may throw instead of
					// just failing the profile. The caller then learns that the package manager
					// itself must be updated.
					if (plugInGuid == Common.GUID_PACKAGE_MANAGEMENT_PLUGIN && assertPackageManagerOutOfDate)
					{
						var ex = Common.AssertPackageManagerOutOfDate(versionInformation, version);
						if (ex != null)
						{
							throw ex;
						}
					}

					return false;
				}
			}
			else
			{
				if (versionInformation > version)
				{
					return false;
				}
			}

			return true;
		}


		private bool CheckExternalDependency(Core.Components.Profile profile, IExternalDependency externalDependency)
		{
			// Returns false for every profile.
			return false;
		}
		#endregion

		private bool _bNeedRestart = false;
		public bool NeedRestart
		{
			get { return _bNeedRestart; }
		}

		public string FileName { get; private set; }

		internal void FlagNeedRestart()
		{
			_bNeedRestart = true;
		}

		private bool _bNeedOptionProtection = false;
		public bool NeedOptionProtection
		{
			get { return _bNeedOptionProtection; }
		}

		internal void FlagNeedOptionProtection()
		{
			_bNeedOptionProtection = true;
		}

		public void EnqueueFinalization(IItem item, PELTELOR.ElreVia.PackageManagement.FinalizationDelegate finalizationDelegate, Object finalizationData)
		{
			_finalizationQueue.Enqueue(new FinalizationQueueItem(Common.GetDisplayText(item), finalizationDelegate, finalizationData));
		}

		internal bool DequeueAllFinalizations()
		{
			// The total is read once before the loop. Finalizations queued while the loop runs are
			// still processed, but the reported position can then go beyond the total.
			int nTotalCount = _finalizationQueue.Count;
			int nCurrentPos = 0;
			
			while (_finalizationQueue.Count > 0)
			{
				FinalizationQueueItem queueItem = null;
				try
				{
					queueItem = _finalizationQueue.Dequeue();
					// Progress is reported before the step runs. A cancel returns false, and the
					// dequeued item and all items after it are not run.
					if (!ReportItemProgress(Resources.Finalizing, queueItem.Name, nCurrentPos++, nTotalCount))
					{
						return false;
					}

					bool bNeedRestart;
					queueItem.Delegate(queueItem.Data, out bNeedRestart);
					// A restart flag can only be set, never cleared, by the steps.
					if (bNeedRestart)
					{
						FlagNeedRestart();
					}
				}
				catch (Exception ex)
				{
					// A failing step is logged and the loop goes on, so one broken finalization
					// does not stop the others. An exception raised by Dequeue itself leaves
					// queueItem null and is not logged.
					if(queueItem != null)
					{
						ReportLogHandledItemException(queueItem.Name, ex);
					}
				}
			}

			return true;
		}

		private class FinalizationQueueItem
		{
			readonly internal string Name;
			readonly internal PELTELOR.ElreVia.PackageManagement.FinalizationDelegate Delegate;
			readonly internal Object Data;

			internal FinalizationQueueItem(string stName, PELTELOR.ElreVia.PackageManagement.FinalizationDelegate dlgt, Object data)
			{
				this.Name = stName;
				this.Delegate = dlgt;
				this.Data = data;
			}
		}
		#endregion

		#region Progress Reports...
		/// <summary>
		/// This event is raised for each COMPONENT and allows to track the progress.
		/// </summary>
		public event EventHandler<ComponentProgressEventArgs> ComponentProgress;

		/// <summary>
		/// This event is raised for each ITEM (except the ones which are excluded because of <see cref="IComponent.Exclusive"/>),
		/// and allows to track the progress and implement own exclusive handling.
		/// </summary>
		public event EventHandler<ItemProgressEventArgs> ItemProgress;

		/// <summary>
		/// This event is used whenever a post install action is executed and allows to track the progress.
		/// </summary>
		public event EventHandler<PostInstallActionProgressEventArgs> PostInstallActionProgress;

		/// <summary>
		/// This method report a component progress event
		/// </summary>
		/// <param name="stCurrentComponent">Component ID</param>
		/// <param name="nFinishedComponents">Number of finished components</param>
		/// <param name="nTotalComponents">Total number of components</param>
		/// <returns><c>false</c> if the operation should be cancelled otherwise <c>true</c></returns>
		internal bool ReportComponentProgress(string stCurrentComponent, int nFinishedComponents, int nTotalComponents)
		{
			if (ComponentProgress != null)
			{
				ComponentProgressEventArgs ev = new ComponentProgressEventArgs(
													stCurrentComponent,
													nFinishedComponents,
													nTotalComponents);
				// Handlers set Cancel on the shared event args. Without any subscriber the
				// operation always goes on.
				this.ComponentProgress(this, ev);

				return !ev.Cancel;
			}

			return true;
		}

		/// <summary>
		/// This method report an item progress event
		/// </summary>
		/// <param name="stCurrentComponent">Component ID</param>
		/// <param name="stCurrentItem">Item ID</param>
		/// <param name="nFinishedItems">Number of finished items</param>
		/// <param name="nTotalItems">Total number of item</param>
		/// <returns><c>false</c> if the operation should be cancelled otherwise <c>true</c></returns>
		internal bool ReportItemProgress(string stCurrentComponent, string stCurrentItem, int nFinishedItems, int nTotalItems)
		{
			if (ItemProgress != null)
			{
				ItemProgressEventArgs ev = new ItemProgressEventArgs(
													stCurrentComponent,
													stCurrentItem,
													nFinishedItems,
													nTotalItems);
				this.ItemProgress(this, ev);

				return !ev.Cancel;
			}

			return true;
		}

		/// <summary>
		/// This method report a post install action progress event
		/// </summary>
		/// <param name="stCurrentComponent">Component ID</param>
		/// <param name="nFinishedComponents">Number of finished components</param>
		/// <param name="nTotalComponents">Total number of components</param>
		/// <param name="stCurrentAction">The current action</param>
		/// <param name="nFinishedActions">The number of finished actions</param>
		/// <param name="nTotalActions">Total number of actions</param>
		/// <returns><c>false</c> if the operation should be cancelled otherwise <c>true</c></returns>
		internal bool ReportPostInstallActionProgress(string stCurrentComponent,
													int nFinishedComponents,
													int nTotalComponents,
													string stCurrentAction,
													int nFinishedActions,
													int nTotalActions)
		{
			if (PostInstallActionProgress != null)
			{
				PostInstallActionProgressEventArgs ev = new PostInstallActionProgressEventArgs(
					stCurrentComponent,
					nFinishedComponents,
					nTotalComponents,
					stCurrentAction,
					nFinishedActions,
					nTotalActions);
				this.PostInstallActionProgress(this, ev);

				return !ev.Cancel;
			}

			return true;
		}
		#endregion

		#region Log Events...
		public event EventHandler<LogItemEventArgs> LogItem;
		public event EventHandler<LogItemInfoEventArgs> LogItemInfo;
		public event EventHandler<LogItemExceptionEventArgs> LogItemException;
		public event EventHandler<LogHandledItemExceptionEventArgs> LogHandledItemException;

		/// <summary>
		/// Raises the LogItem event.
		/// </summary>
		/// <param name="item">The item to log.</param>
		internal void ReportLogItem(IItem item)
		{
			if (LogItem != null)
			{
				LogItemEventArgs args = new LogItemEventArgs(item, _stCurrentTargetProfile);
				this.LogItem(this, args);
			}
		}

		internal void ReportLogItemInfo(IItem item, string stPattern, params Object[] args)
		{
			if (this.LogItemInfo != null)
			{
				LogItemInfoEventArgs logArgs = new LogItemInfoEventArgs(item, _stCurrentTargetProfile, stPattern, args);
				this.LogItemInfo(this, logArgs);
			}
		}

		internal void ReportLogItemException(IItem item, Exception ex)
		{
			if (LogItemException != null)
			{
				LogItemExceptionEventArgs args = new LogItemExceptionEventArgs(item, ex);
				LogItemException(this, args);
				
				// With no handler, or a handler that sets Cancel, the item exception is rethrown
				// to the caller. Only a handler that leaves Cancel unset makes it count as
				// handled.
				if (args.Cancel)
				{
					throw ex;
				}
			}
			else
			{
				throw ex;
			}
		}

		internal void ReportLogHandledItemException(string stItemName, Exception ex)
		{
			if (this.LogHandledItemException != null)
			{
				LogHandledItemExceptionEventArgs eventArgs = new LogHandledItemExceptionEventArgs(stItemName, ex);
				this.LogHandledItemException(this, eventArgs);
			}
		}
		#endregion

		#region Elevation Requirements

		/// <summary>
		/// Determines the component IDs which require elevation at all.
		/// </summary>
		public int[] GetSelectedComponentsWhichRequireElevation()
		{
			List<int> list = new List<int>();

			foreach (int nComponentId in GetSelectedComponents())
			{
				if (DoesComponentRequireElevation(nComponentId))
				{
					list.Add(nComponentId);
				}
			}

			return list.ToArray();
		}

		/// <summary>
		/// Checks if the given item requires elevation, either for a specific target profile or for the current target profile only, expanding any dependencies on the current call data value.
		/// </summary>
		/// <param name="item">The item.</param>
		private bool RequiresElevationOuter(IItem2 item)
		{
			if (item is IItemRequiresMultipleCalls)
			{
				// The item is checked once per call data value, with CurrentCallDataValue set to
				// that value. The first value that needs elevation ends the loop. An empty value
				// list gives false.
				foreach (String callDataValue in ((IItemRequiresMultipleCalls)item).GetCallDataValues())
				{
					string stCallDataValueBackup = this.CurrentCallDataValue;

					try
					{
						this.CurrentCallDataValue = callDataValue;

						if (RequiresElevationInner(item))
						{
							return true;
						}
					}
					finally
					{
						// The earlier value is restored in finally, so an exception from an item
						// cannot leave this context pointing at a foreign call data value.
						this.CurrentCallDataValue = stCallDataValueBackup;
					}
				}

				return false;
			}
			else
			{
				string stCallDataValueBackup = this.CurrentCallDataValue;
				try
				{
					// Items without multiple calls are asked with a null call data value, so a
					// value left over from an earlier call cannot affect them.
					this.CurrentCallDataValue = null;

					if (RequiresElevationInner(item))
					{
						return true;
					}
				}
				finally
				{
					this.CurrentCallDataValue = stCallDataValueBackup;
				}

				return false;
			}
		}

		/// <summary>
		/// Checks if the given item requires elevation for current target profile only.
		/// </summary>
		/// <param name="item">The item.</param>
		private bool RequiresElevationInner(IItem2 item)
		{
			return item.RequiresElevation(this);
		}

		/// <summary>
		/// This method determines whether a component will require an elevated installation.
		/// </summary>
		/// <param name="componentId">ID of the component which is to be inspected.</param>
		/// <returns>
		/// <c>true</c> if the component will require an elevated installation based on the
		/// currently selected array of target profiles and the current target profile.
		/// </returns>
		public bool DoesComponentRequireElevation(int componentId)
		{
			IComponent component = _package.FindComponent(componentId);
			if (component == null)
			{
				throw new ArgumentException("Component does not exist.");
			}

			if (component.Items != null)
			{
				foreach (IItem item in component.Items)
				{
					IItem2 item2 = item as IItem2;
					if (item2 == null)
					{
						// backwards compatibility
						return true;
					}
					if (item2 is IItemRequiresTargetProfile)
					{
						// Profile-bound items are asked once per selected target profile. With no
						// profile selected, such an item adds nothing and never requires
						// elevation.
						foreach (string stTargetProfile in GetSelectedTargetProfiles())
						{
							// The caller's profile is restored in finally, so the check leaves
							// CurrentTargetProfile unchanged even when an item throws.
							string stTargetProfileBackup = this.CurrentTargetProfile;

							try
							{
								this.CurrentTargetProfile = stTargetProfile;

								if (RequiresElevationOuter(item2))
								{
									return true;
								}
							}
							finally
							{
								this.CurrentTargetProfile = stTargetProfileBackup;
							}
						}
					}
					else
					{
						string stTargetProfileBackup = this.CurrentTargetProfile;

						try
						{
							// Items not bound to a profile are asked with no current profile, so a
							// profile set by the caller does not affect their answer.
							this.CurrentTargetProfile = null;

							if (RequiresElevationOuter(item2))
							{
								return true;
							}
						}
						finally
						{
							this.CurrentTargetProfile = stTargetProfileBackup;
						}
					}
				}
			}

			return false;
		}
		#endregion

		#region Caches...
		public void AddCacheForRebuild(KindOfCaches cache)
		{
			// Null means nothing to rebuild. The first kind is stored as it is, and later kinds
			// are ORed in, so no kind added is ever lost.
			if (!this.CachesToRebuild.HasValue)
			{
				this.CachesToRebuild = cache;
			}
			else
			{
				this.CachesToRebuild = this.CachesToRebuild | cache;
			}
		}
		#endregion

		#region Hide in UI...
		private readonly bool _bHideInUI = false;

		public bool HideInUI
		{
			get { return _bHideInUI; }
		}
		#endregion

		#region Installation Mode
		/// <summary>
		/// This property returns the mode this instance has been configured by the constructor.
		/// </summary>
		private readonly InstallationMode _mode;
		/// <summary>
		/// This property returns the mode this instance has been configured by the constructor.
		/// </summary>
		public InstallationMode Mode
		{
			get { return _mode; }
		}
		#endregion

		#region User Log File
		/// <summary>
		/// Contains the user log file.
		/// </summary>
		private string _stUserLogFile = null;

		/// <summary>
		/// This property returns the user log file name.
		/// </summary>
		public string UserLogFileName
		{
			get { return _stUserLogFile; }
			internal set { _stUserLogFile = value; }
		}
		#endregion

		#region PackagePath
		/// <summary>
		/// This property returns the directory containing the package file which is to be installed.
		/// If the package has been installed via <see cref="IPackageInstallationManager.InstallFromPackageFuture"/>, the path is not available any more
		/// (i.e. this property returns <c>null</c>)
		/// </summary>
		public string PackagePath
		{
			get;
			private set;
		}
		#endregion

		#region PackageHash
		/// <summary>
		/// This property returns the hash of the package file of the package to be installed.
		/// If the package has been installed via <see cref="IPackageInstallationManager.InstallFromPackageFuture"/>, the hash is not available any more
		/// (i.e. this property returns <c>null</c>)
		/// </summary>
		public string PackageHash
		{
			get;
			private set;
		}
		#endregion

		#region Caches to Rebuild
		/// <summary>
		/// This property returns the caches which need to be rebuild after the package installation.
		/// By default it will always be set to <c>null</c> (no caches need to be rebuild), but any item
		/// can modify this and this has to be evaluated afterwards by the installation manager.
		/// </summary>
		public KindOfCaches? CachesToRebuild
		{
			get;
			private set;
		}
		#endregion

		#region Avoid Deferred Installation
		/// <summary>
		/// This property is initially set to <c>false</c>. It is always checked by the installation manager whether
		/// a deferred installation is possible. If so, the package will not be installed immediately but deferred.
		/// If a specific <see cref="IItem"/> does not allow the package to be installed deferred, it can set this
		/// property to <c>true</c> during <see cref="IItem.Install"/> and so it will not happen.
		/// </summary>
		/// <example>
		/// See an example how this can be done:
		/// <code>
		/// public bool Install(IPackageInstallationContext context)
		/// {
		///   context.AvoidDeferredInstallation = true;
		///   return true;
		/// }
		/// </code>
		/// </example>
		public bool AvoidDeferredInstallation
		{
			get;
			set;
		}
		#endregion

		#region Requires Restart
		/// <summary>
		/// This property checks whether any of the selected items requires a restart of the installer and returns the result.
		/// </summary>
		/// <returns>Always a value is returned whether a specific combination of components requires a restart or not.</returns>
		public bool RequiresRestart
		{
			get
			{
				foreach (int componentId in GetSelectedComponents())
				{
					if (DoesComponentRequireRestart(componentId))
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// This method determines whether a component will require a restart.
		/// </summary>
		/// <param name="componentId">ID of the component which is to be inspected.</param>
		/// <returns>
		/// <c>true</c> if the component will require a restart based on the
		/// currently selected array of target profiles and the current target profile.
		/// </returns>
		public bool DoesComponentRequireRestart(int componentId)
		{
			IComponent component = _package.FindComponent(componentId);
			if (component == null)
			{
				throw new ArgumentException("Component does not exist.");
			}

			if (component.Items != null)
			{
				foreach (IItem item in component.Items)
				{
					IItem4 item4 = item as IItem4;
					if (item4 == null)
					{
						// backwards compatibility
						return true;
					}
					if (item4 is IItemRequiresTargetProfile)
					{
						// Same scheme as for elevation: once per selected profile, with the old
						// profile restored afterwards. With no profile selected, a profile-bound
						// item never requires a restart.
						foreach (string stTargetProfile in GetSelectedTargetProfiles())
						{
							string stTargetProfileBackup = this.CurrentTargetProfile;

							try
							{
								this.CurrentTargetProfile = stTargetProfile;

								if (RequiresRestartOuter(item4))
								{
									return true;
								}
							}
							finally
							{
								this.CurrentTargetProfile = stTargetProfileBackup;
							}
						}
					}
					else
					{
						string stTargetProfileBackup = this.CurrentTargetProfile;

						try
						{
							this.CurrentTargetProfile = null;

							if (RequiresRestartOuter(item4))
							{
								return true;
							}
						}
						finally
						{
							this.CurrentTargetProfile = stTargetProfileBackup;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Checks if the given item requires restart, either for a specific target profile or for the current target profile only, expanding any dependencies on the current call data value.
		/// </summary>
		/// <param name="item">The item.</param>
		private bool RequiresRestartOuter(IItem4 item)
		{
			if (item is IItemRequiresMultipleCalls)
			{
				foreach (string stCallDataValue in ((IItemRequiresMultipleCalls)item).GetCallDataValues())
				{
					string stCallDataValueBackup = this.CurrentCallDataValue;

					try
					{
						this.CurrentCallDataValue = stCallDataValue;

						if (RequiresRestartInner(item))
						{
							return true;
						}
					}
					finally
					{
						this.CurrentCallDataValue = stCallDataValueBackup;
					}
				}

				return false;
			}
			else
			{
				string stCallDataValueBackup = this.CurrentCallDataValue;
				try
				{
					this.CurrentCallDataValue = null;

					if (RequiresRestartInner(item))
					{
						return true;
					}
				}
				finally
				{
					this.CurrentCallDataValue = stCallDataValueBackup;
				}

				return false;
			}
		}

		/// <summary>
		/// Checks if the given item requires restart for current target profile only.
		/// </summary>
		/// <param name="item">The item.</param>
		private bool RequiresRestartInner(IItem4 item)
		{
			return item.RequiresRestart(this);
		}
		#endregion

		#region Uninstallation prohibition
		/// <summary>
		/// This property returns if the uninstallation for this package was prohibited by the package developer.
		/// </summary>
		public bool ProhibitUninstallation
		{
			get
			{
				// A package that does not implement IPackage8 never prohibits uninstallation.
				return _package is IPackage8 && (_package as IPackage8).ProhibitUninstallation;
			}
		}
		#endregion

		#region UserEnvironmentVariables
		private void InitUserEnvironmentVariables (string stUserEnvironmentVariableFile)
		{
			if (AuthFile.Exists(stUserEnvironmentVariableFile))
			{
					
				// The file holds base64 of UTF-8 XML. Invalid base64 or XML throws out of the
				// constructor.
				byte[] data = Convert.FromBase64String((AuthFile.ReadAllText(stUserEnvironmentVariableFile)));
				var xmlData = Encoding.UTF8.GetString(data);

				var memoryStream = new System.IO.MemoryStream();
				var writer = new System.IO.StreamWriter(memoryStream);
				writer.Write(xmlData);
				writer.Flush();
				memoryStream.Position = 0;

				var deserializer = new System.Xml.Serialization.XmlSerializer(typeof(System.Collections.Generic.List<UserVariable>));
				var readerSettings = new System.Xml.XmlReaderSettings
				{
					DtdProcessing = System.Xml.DtdProcessing.Prohibit,
					XmlResolver = null
				};
				System.Collections.Generic.List<UserVariable> userVariables;
				using (var xmlReader = System.Xml.XmlReader.Create(memoryStream, readerSettings))
				{
					userVariables = deserializer.Deserialize(xmlReader) as System.Collections.Generic.List<UserVariable>;
				}
				writer.Close();

				// Names are upper-cased as keys. Two variables differing only in case make
				// ToDictionary throw, and a variable without a name throws on ToUpper.
				Dictionary<string, string> dictionary = userVariables.ToDictionary<UserVariable,string,string>(x => x.Name.ToUpper(), x=>x.Value);
				this._userEnvironmentVariables = dictionary;
			}
		}
		private IDictionary<string, string> _userEnvironmentVariables;
		public IDictionary<string,string> UserEnvironmentVariables
		{

			get
			{
				if ((this._userEnvironmentVariables != null))
				{
					// A read-only wrapper is handed out, so callers cannot change the variables.
					// With no file loaded, callers get an empty dictionary, never null.
					return new System.Collections.ObjectModel.ReadOnlyDictionary<string, string>(this._userEnvironmentVariables);
				}
				else
				{
					return new System.Collections.ObjectModel.ReadOnlyDictionary<string, string>(new Dictionary<string, string>());
				}
			}

		}
		#endregion

		private enum SelectionState
		{
			Deselect = 0,
			SelectAlways = 1,
			SelectIfSelectedByDefault = 2
		}
	}
	#endregion
}
