/*
 * Describes a visualization profile. It bundles the used libraries, a device-placeholder flag,
 * plugin minimum-version constraints, update information, interface and language-model version
 * infos, and a flag for loading libraries into the project. Each field is persisted under its own
 * serialization name and storage version. IsEqual decides profile equality from the placeholder
 * flag, the constraints, the libraries and the two version infos only.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	[TypeGuid("{16E55B60-7043-4a63-B65B-614713878D42}")]
	[StorageVersion("3.3.0.0")]
	public class ProfileInformation : GenericObject2, IProfileInformation2
	{
		[DefaultSerializationAttribute("Libraries")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplicationAttribute(DuplicationMethod.UseFirstMethodFound)]
		private LibrariesInformation _usedLibraries;

		[DefaultSerializationAttribute("DevPlaceholdersUsed")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplicationAttribute(DuplicationMethod.UseFirstMethodFound)]
		private bool _bDevicePlaceholdersUsed;

		[DefaultSerializationAttribute("PluginConstraints")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplicationAttribute(DuplicationMethod.UseFirstMethodFound)]
		private PluginVersionConstraint[] _versionConstraints;

		[DefaultSerializationAttribute("UpdateInfo")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplicationAttribute(DuplicationMethod.UseFirstMethodFound)]
		private ProfileSwitchUpdateInformation _updateInformation;

		/// <summary>
		/// Initialized so that every instance, including one from CreateEmpty, has a non-null
		/// version info for IsEqual to call.
		/// </summary>
		[DefaultSerializationAttribute("InterfaceVersionInfo")]
		[StorageVersion("3.4.1.0")]
		[DefaultDuplicationAttribute(DuplicationMethod.UseFirstMethodFound)]
		private IVersionInfo _interfaceVersionInfo = new VersionInfo();

		[DefaultSerializationAttribute("LanguageModelVersionInfo")]
		[StorageVersion("3.4.1.0")]
		[DefaultDuplicationAttribute(DuplicationMethod.UseFirstMethodFound)]
		private IVersionInfo _languageModelVersionInfo = new VersionInfo();

		/// <summary>
		/// Leaves libraries, constraints and update information null until assigned. IsEqual
		/// dereferences them, so they must be filled before comparing.
		/// </summary>
		public ProfileInformation()
		{
		}

		/// <summary>
		/// Yields a profile whose required parts are all present but empty.
		/// </summary>
		public static ProfileInformation CreateEmpty()
		{
			return new ProfileInformation(new LibrariesInformation(),
										  new ProfileSwitchUpdateInformation(),
										  new PluginVersionConstraint[0]);
		}

		/// <summary>
		/// All three parts are mandatory; the constraint array is stored by reference, not copied.
		/// </summary>
		public ProfileInformation(LibrariesInformation libsInfo,
								  ProfileSwitchUpdateInformation updateInfo,
								  PluginVersionConstraint[] versionConstraints)
		{
			if (libsInfo == null)
			{
				throw new ArgumentNullException("libsInfo");
			}
			if (updateInfo == null)
			{
				throw new ArgumentNullException("updateInfo");
			}
			if (versionConstraints == null)
			{
				throw new ArgumentNullException("versionConstraints");
			}

			_usedLibraries = libsInfo;
			_updateInformation = updateInfo;
			_versionConstraints = versionConstraints;
		}

		/// <summary>
		/// informations about pluging library versions necessary to load and edit the project
		/// </summary>
		public LibrariesInformation Libraries
		{
			get
			{
				return _usedLibraries;
			}
		}

		/// <summary>
		/// information about necessary plugin versions to load and edit the project
		/// </summary>
		public PluginVersionConstraint[] Constraints
		{
			get
			{
				return _versionConstraints;
			}
		}

		/// <summary>
		/// information for updating the project
		/// </summary>
		public ProfileSwitchUpdateInformation UpdateInformation
		{
			get
			{
				return _updateInformation;
			}
		}

		/// <summary>
		/// informations about application version information: odt version
		/// </summary>
		public IVersionInfo InterfaceVersionInfo
		{
			get
			{
				return _interfaceVersionInfo;
			}
			set
			{
				_interfaceVersionInfo = value;
			}
		}

		/// <summary>
		/// informations about language model version information: languagemodel.xml version
		/// </summary>
		public IVersionInfo LanguageModelVersionInfo
		{
			get
			{
				return _languageModelVersionInfo;
			}
			set
			{
				_languageModelVersionInfo = value;
			}
		}

		/// <summary>
		/// Defaults to false when the stored data lacks it; it does not take part in IsEqual.
		/// </summary>
		[DefaultSerializationAttribute("LoadLibrariesIntoProject")]
		[StorageVersion("3.5.10.0")]
		[StorageDefaultValueAttribute(false)]
		[DefaultDuplicationAttribute(DuplicationMethod.UseFirstMethodFound)]
		private bool _bLoadLibraries;

		/// <summary>
		/// informs if libraries used in this profile should be loaded into project on switching profile
		/// </summary>
		public bool LoadLibrariesIntoProject
		{
			get
			{
				return _bLoadLibraries;
			}
			set
			{
				_bLoadLibraries = value;
			}
		}

		/// <summary>
		/// checks the equlity of two profiles respecting all necessary and sufficient information of visualization plugin
		/// </summary>
		/// <param name="other">profile info to compare to</param>
		/// <returns>true if te same, false otherwise</returns>
		internal bool IsEqual(ProfileInformation other)
		{
			// The checks short-circuit in order, so cheap flag and constraint checks run before
			// the library set comparison. UpdateInformation and LoadLibrariesIntoProject are not
			// compared.
			if (other == null)
			{
				return false;
			}

			return (this._bDevicePlaceholdersUsed == other._bDevicePlaceholdersUsed)
						&&
				   AreVersionConstraintsEqual(_versionConstraints, other._versionConstraints)
						&&
				   _usedLibraries.IsEqual(other._usedLibraries)
						&&
				   _interfaceVersionInfo.IsEqual(other._interfaceVersionInfo)
						&&
				   _languageModelVersionInfo.IsEqual(other._languageModelVersionInfo);
		}

		private bool AreVersionConstraintsEqual(PluginVersionConstraint[] constraints1, PluginVersionConstraint[] constraints2)
		{
			if (constraints1.Length != constraints2.Length)
			{
				return false;
			}

			Dictionary<Guid, Version> dict1 = new Dictionary<Guid, Version>();
			Dictionary<Guid, Version> dict2 = new Dictionary<Guid, Version>();
			foreach (PluginVersionConstraint constraint in constraints1)
			{
				dict1[constraint.PluginGuid] = constraint.MinimumVersion;
			}
			foreach (PluginVersionConstraint constraint in constraints2)
			{
				dict2[constraint.PluginGuid] = constraint.MinimumVersion;
			}

			foreach (KeyValuePair<Guid, Version> kv in dict1)
			{
				Version vMinOther;
				if (!dict2.TryGetValue(kv.Key, out vMinOther))
				{
					return false;
				}
				if (vMinOther != kv.Value)
				{
					return false;
				}
			}

			return true;
		}

		internal bool DevicePlaceholdersUsed
		{
			get
			{
				return _bDevicePlaceholdersUsed;
			}
			set
			{
				_bDevicePlaceholdersUsed = value;
			}
		}
	}
}
