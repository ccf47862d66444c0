/*
 * Serializable library category: an id, a parent category id, a default name, an optional table of
 * localized names and a version. The full constructor checks its inputs and turns a System.Version
 * into the framework's IVersion through APEnvironment, while the parameterless constructor leaves
 * every field at its default. GetLocalizedName picks a name for a culture and can fall back to the
 * default name.
 */
using System;
using System.Collections;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;

using PELTELOR.ElreVia.LibManObject;

using PELTELOR.ElreVia.ProjectInfoEditor;

namespace _3S.ElreVia.ProjectInfoEditor
{
	#region class LibraryCategory

	[TypeGuid("{AECB3560-8A8A-40ab-9E88-42F4B333AF8B}")]
	[StorageVersion("3.3.0.0")]
	public class LibraryCategory : GenericObject2, ILibraryCategory
	{
		#region Properties

		public Guid Id
		{
			get
			{
				return _id;
			}
		}

		public Guid ParentCategoryId
		{
			get
			{
				return _parentCategoryId;
			}
		}

		public string DefaultName
		{
			get
			{
				return _stDefaultName;
			}
		}

		/// <summary>
		/// Looks up the table first by the CultureInfo object, then by its name: for de-DE, the
		/// CultureInfo key, then the string "de-DE". Parent cultures such as de are not tried. With
		/// no match it returns null, or the default name when the flag is set.
		/// </summary>
		public string GetLocalizedName(System.Globalization.CultureInfo cultureInfo, bool bReturnDefaultNameIfNotPresent)
		{
			if (cultureInfo == null)
			{
				throw new ArgumentNullException("cultureInfo");
			}

			if (_localizedNames != null)
			{
				string stLocalizedName =
					_localizedNames[cultureInfo] as string ??
					_localizedNames[cultureInfo.Name] as string;
				if (stLocalizedName != null)
				{
					return stLocalizedName;
				}
			}

			if (!bReturnDefaultNameIfNotPresent)
			{
				return null;
			}

			return _stDefaultName;
		}

		public IVersion Version
		{
			get
			{
				return _version;
			}
		}
		#endregion

		#region constructors

		public LibraryCategory()
		{
		}

		/// <summary>
		/// localizedNames may be null; GetLocalizedName then goes straight to the fallback.
		/// </summary>
		public LibraryCategory(Guid id, Guid parentCategoryId, string stDefaultName, Hashtable localizedNames, System.Version version)
		{
			if (stDefaultName == null)
			{
				throw new ArgumentNullException("stDefaultName");
			}

			if (version == null)
			{
				throw new ArgumentNullException("version");
			}

			_id = id;
			_parentCategoryId = parentCategoryId;
			_stDefaultName = stDefaultName;
			_localizedNames = localizedNames;
			// The version is held as an IVersion built from the given System.Version, so this
			// needs the version provider injected into APEnvironment.
			_version = APEnvironment.CreateVersionImpl();
			Debug.Assert(_version != null);
			_version.FromVersion(version);
		}

		#endregion

		#region Fields

		[DefaultSerialization("Id")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private Guid _id;

		[DefaultSerialization("ParentCategoryId")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private Guid _parentCategoryId;

		[DefaultSerialization("DefaultName")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private string _stDefaultName;

		/// <summary>
		/// The localized names and the version are marked for clone duplication, the other fields
		/// for shallow duplication.
		/// </summary>
		[DefaultSerialization("LocalizedNames")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		private Hashtable _localizedNames;

		[DefaultSerialization("Version")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		private IVersion _version;
		#endregion
	}
	#endregion
}
