/*
 * Holds the per-object filtering state used when offering libraries to add, and applies it to
 * candidate libraries. CreateLibraryFilterAndDetermineBlacklistedLibraries must run first: it
 * records the project and object, and reads an optional library-manager filter and a blacklist
 * from the target settings of the enclosing device. DeviceSpecificFilter then checks a library
 * against these in a fixed order. It ends with a category test whose results are cached in a
 * static dictionary shared by all instances.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;
using PELTELOR.ElreVia.LibManEditor.Documentation;
using PELTELOR.ElreVia.Core.TargetSettings;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;


namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
	internal abstract class AbstractAddLibraryController
	{
		/// <summary>
		/// Maps a category id to whether that category or one of its ancestors has the default name
		/// "Target"; filled lazily and never cleared.
		/// </summary>
		private static readonly LDictionary<Guid, bool> s_categoryIsTarget = new LDictionary<Guid, bool>();

		protected int _projectHandle;
		protected Guid _objectGuid;
		protected LibraryManagerFilter _filter;
		protected bool _belowDevice;
		private IList<string> _blacklistedLibraries;
		/// <summary>
		/// True when the primary project's path ends in ".library" in any letter case.
		/// </summary>
		private bool _primaryProjectIsLibrary;

		protected void CreateLibraryFilterAndDetermineBlacklistedLibraries(int projectHandle, Guid objectGuid)
		{
			_projectHandle = projectHandle;
			_objectGuid = objectGuid;
			var deviceIdentification = Common.GetDeviceIdentification(Common.GetParentDeviceObject(projectHandle, objectGuid));
			_filter = null;
			_belowDevice = false;
			if (deviceIdentification != null)
			{
				_belowDevice = true;
				var deviceSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);
				// Both the filter and the blacklist come from the "library-management" section;
				// without that section _filter stays null.
				if (deviceSettings != null && deviceSettings.Sections != null && deviceSettings.Sections["library-management"] != null &&
					deviceSettings.Sections["library-management"].SubSections != null)
				{
					if (deviceSettings.Sections["library-management"].SubSections["library-manager-filter"] != null)
					{
						var filterSection = deviceSettings.Sections["library-management"].SubSections["library-manager-filter"];
						_filter = new LibraryManagerFilter(filterSection);
					}
					_blacklistedLibraries = Common.GetBlacklistedLibrariesFromDeviceDescr(deviceSettings);
				}
			}
			_primaryProjectIsLibrary =
				APEnvironment.Engine.Projects.PrimaryProject != null &&
				string.Equals(Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path), ".library",
				StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Every registered provider must accept the library; the first refusal returns false, and
		/// with no providers the library is shown.
		/// </summary>
		protected bool FilterProviderFilter(IManagedLibrary2 library, bool bExpertMode)
		{
			foreach (ILibraryFilterProvider provider in APEnvironment.LibraryFilterProviders)
			{
				if (!provider.DisplayLibrary(_projectHandle, _objectGuid, library.DisplayName, bExpertMode))
					return false;
			}
			return true;
		}

		protected bool LibraryBrowserBlacklistCallback(string stDisplayName)
		{
			if (Common.IsLibraryBlacklistedInDeviceDescr(stDisplayName, _blacklistedLibraries))
				return false;

			return true;
		}

		/// <summary>
		/// Blacklisted libraries are rejected first; a device filter, when present, decides alone;
		/// under a device, or when the primary project is a library, everything else passes; only
		/// otherwise are target-category libraries excluded.
		/// </summary>
		protected bool DeviceSpecificFilter(IManagedLibrary2 library, IManagedLibraryManager2 libraryManager)
		{
			if(library != null && Common.IsLibraryBlacklistedInDeviceDescr(library.DisplayName, _blacklistedLibraries))
			{
				return false;
			}
			if (_filter != null)
			{
				return _filter.Match(library, APEnvironment.ManagedLibraryMgr);
			}
			if(_belowDevice)
			{
				//in case the library is not blacklisted, tested library is below the device 
				return true;
			}
			if (_primaryProjectIsLibrary)
			{
				return true;
			}
			return DeviceSpecificFilterPoolLibManOfProject(library, libraryManager);
		}

		
		private bool DeviceSpecificFilterPoolLibManOfProject(IManagedLibrary2 library, IManagedLibraryManager2 libraryManager)
		{
			Guid[] categoryGuids = library?.CategoryIds;
			if (categoryGuids == null)
				return true;
			foreach (Guid categoryGuid in categoryGuids)
			{
				// On a cache miss the entry is stored as false before walking up the parents, then
				// set to true if a "Target" ancestor turns up; the walk ends when
				// GetLibraryCategory returns null.
				if (!s_categoryIsTarget.TryGetValue(categoryGuid, out bool isTarget))
				{
					ILibraryCategory category = libraryManager.GetLibraryCategory(categoryGuid);
					s_categoryIsTarget[categoryGuid] = false;
					isTarget = false;
					while (category != null)
					{
						if (category.DefaultName == "Target")
						{
							s_categoryIsTarget[categoryGuid] = true;
							isTarget = true;
							break;
						}
						category = libraryManager.GetLibraryCategory(category.ParentCategoryId);
					}
				}
				// One target category is enough to hide the library, while a null library or one
				// without categories passes.
				if (isTarget)
					return false;
			}
			return true;
		}
	}
}
