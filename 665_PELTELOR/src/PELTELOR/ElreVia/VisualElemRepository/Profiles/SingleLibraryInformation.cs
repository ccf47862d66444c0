/*
 * Identifies one library by title, company, version and usage. Equals and GetHashCode use all four
 * fields. The version is persisted as a four-integer array and the usage as an integer. One
 * constructor takes the parts directly; the other parses a library display name through the
 * engine's library loader. Placeholder name, display name and namespace are derived from the
 * fields on each access.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	[TypeGuid("{9C958968-2C85-41bb-8871-895FF1FEDE1A}")]
	[StorageVersion("3.3.0.0")]
	public class SingleLibraryInformation : GenericObject2, IVisualizationLibrary
	{
		[DefaultSerializationAttribute("Title")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplicationAttribute(DuplicationMethod.UseFirstMethodFound)]
		private string _stTitle;

		[DefaultSerializationAttribute("Company")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplicationAttribute(DuplicationMethod.UseFirstMethodFound)]
		private string _stCompany;

		private Version _version;

		/// <summary>
		/// A save and load round trip turns negative build or revision parts into 0, so 3.5 read
		/// back becomes 3.5.0.0.
		/// </summary>
		[DefaultSerializationAttribute("Version")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplicationAttribute(DuplicationMethod.UseFirstMethodFound)]
		private int[] VersionForSerialize
		{
			get
			{
				return VerisionSerialization.VersionAsIntArray(_version);
			}
			set
			{
				_version = VerisionSerialization.VersionFromIntArray(value);
			}
		}

		private VisuLibraryUsage _usageType;

		/// <summary>
		/// The stored integer is cast back to the enum without a range check.
		/// </summary>
		[DefaultSerializationAttribute("Usage")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplicationAttribute(DuplicationMethod.UseFirstMethodFound)]
		private int UsageTypeForSerialize
		{
			get
			{
				return (int)_usageType;
			}
			set
			{
				_usageType = (VisuLibraryUsage)(value);
			}
		}

		public SingleLibraryInformation()
		{
		}


		/// <summary>
		/// Title and company must be non-empty, and a version is required.
		/// </summary>
		public SingleLibraryInformation(string stTitle, string stCompany, Version version, VisuLibraryUsage usageType)
		{
			if (String.IsNullOrEmpty(stTitle))
			{
				throw new ArgumentException("stTitle");
			}
			if (String.IsNullOrEmpty(stCompany))
			{
				throw new ArgumentException("stCompany");
			}
			if (version == null)
			{
				throw new ArgumentNullException("version");
			}

			_stTitle = stTitle;
			_stCompany = stCompany;
			_version = version;
			_usageType = usageType;
		}

		public SingleLibraryInformation(string stDisplayName, VisuLibraryUsage usageType)
		{
			if (String.IsNullOrEmpty(stDisplayName))
			{
				throw new ArgumentException("stDisplayName");
			}

			string stTitle, stCompany;
			string stVersion;
			if (!((ILibraryLoader3)APEnvironment.LibraryLoader).ParseDisplayName(stDisplayName, out stTitle, out stVersion, out stCompany))
			{
				throw new ArgumentException("stDisplayName");
			}
			if (stVersion == "*")
			{
				throw new ArgumentException(
					String.Concat("Library resolution of <", stDisplayName, "> resulting in unexpected newest constraint."),
					"stDisplayName");
			}

			this._stTitle = stTitle;
			this._stCompany = stCompany;
			this._version = new Version(stVersion);
			this._usageType = usageType;
		}

		public string Title
		{
			get
			{
				return _stTitle;
			}
		}

		public string Company //customer
		{
			get
			{
				return _stCompany;
			}
		}

		public Version Version
		{
			get
			{
				return _version;
			}
		}

		public string PlaceholderName
		{
			get
			{
				return LibrariesInformationUtil.VisuLibraryPlaceholderName(_stTitle, _stCompany);
			}
		}

		/// <summary>
		/// The name is rebuilt from title, version and company on each call, not cached.
		/// </summary>
		public string DisplayName
		{
			get
			{
				return LibraryUtils.BuildLibraryDisplayName(_stTitle, _version.ToString(), _stCompany);
			}
		}

		public string Namespace
		{
			get
			{
				return (LibraryUtils.LibraryNamespaceFromLibTitle(_stTitle));
			}
		}

		/// <summary>
		/// String == is ordinal and case-sensitive, and Version == compares values. So two entries
		/// that differ only in title case are unequal here, even though LibrariesInformation.Remove
		/// would match both.
		/// </summary>
		public override bool Equals(object obj)
		{
			SingleLibraryInformation other = obj as SingleLibraryInformation;
			if (other == null)
			{
				return false;
			}
			return other._stCompany == this._stCompany &&
				other._stTitle == this._stTitle &&
				other._version == this._version &&
				other._usageType == this._usageType;
		}

		/// <summary>
		/// XOR of the four field hashes, so values equal under Equals hash alike, as the Hashtable
		/// in LibrariesInformation.IsEqual requires.
		/// </summary>
		public override int GetHashCode()
		{
			return _stTitle.GetHashCode()
					^
				   _stCompany.GetHashCode()
					^
				   _version.GetHashCode()
					^
				   _usageType.GetHashCode();
		}

		public VisuLibraryUsage UsageType
		{
			get
			{
				return _usageType;
			}
		}
	}
}
