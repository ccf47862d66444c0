/*
 * Holds a repository format version as major and minor numbers, parsed from a "major.minor" string
 * or from a file's text, and compares it with other versions. A version that could not be read
 * stays 0.0 with LegacyOnly true. The fields are marked for serialization and deep duplication.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Returns the installed VisualElementRepository version number
	/// </summary>
	[TypeGuid("{C611E400-7FB9-4c35-B9AC-4E314B599643}")]
    [StorageVersion("3.4.1.0")]
    public class VersionInfo : GenericObject2, IVersionInfo
    {
        #region fields
        [DefaultSerialization("MajorVersion"), StorageVersion("3.4.1.0"), DefaultDuplication(DuplicationMethod.Deep)]
		int _iMajorVersion;
        [DefaultSerialization("MinorVersion"), StorageVersion("3.4.1.0"), DefaultDuplication(DuplicationMethod.Deep)]
		int _iMinorVersion;
        [DefaultSerialization("Legacy"), StorageVersion("3.4.1.0"), DefaultDuplication(DuplicationMethod.Deep)]
        bool _bLegacy = true;
		#endregion

		#region constructors

		public VersionInfo()
		{

		}

		/// <summary>
		/// Splits on "." and uses only the first two parts, so "3.4.1" gives 3.4 and clears the
		/// legacy flag. With "3", or on any parse failure, the error is swallowed and legacy stays
		/// set. If only the minor fails, the major keeps its parsed value.
		/// </summary>
		public VersionInfo(string stVersion)
		{
			try
            {
				string[] separatingStrings = { "." };
				string[] version = stVersion.Split(separatingStrings, StringSplitOptions.None);
				if(version.Length >= 2)
				{
				_iMajorVersion = Int32.Parse(version[0].Trim());
				_iMinorVersion = Int32.Parse(version[1].Trim());
                _bLegacy = false;
            }
			}
			catch
			{
			}
		}

		/// <summary>
		/// Unlike the string constructor, parse errors are not caught here, so text such as "x.1"
		/// throws. A missing file leaves 0.0 with legacy set. Int32.Parse accepts surrounding
		/// whitespace, so a trailing newline after the minor still parses.
		/// </summary>
		public VersionInfo(string stFilePath, Encoding encoding)
		{
			if (!AuthFile.Exists(stFilePath))
				return;

			string stVersion = AuthFile.ReadAllText(stFilePath, encoding);
			string[] separatingStrings = { "." };
			string[] version = stVersion.Split(separatingStrings, StringSplitOptions.None);

            if (version.Length >= 2)
			{
                _iMajorVersion = Int32.Parse(version[0]);
                _iMinorVersion = Int32.Parse(version[1]);
                _bLegacy = false;
            }
		}
		#endregion

		#region properties

		public int MajorVersion
		{
			get {	return _iMajorVersion;	}
		}

		public int MinorVersion
		{
			get {	return _iMinorVersion;	}
		}

        public bool LegacyOnly
        {
            get { return _bLegacy; }
        }

        public bool InterfaceVersionInfo
        {
            get
            {
                // Compared as a whole version, so 3.0 or 3.1 yields true because they
                // come after 2.2.
                return GE(2, 2); //Added with 2.2
            }
        }
		#endregion

		#region publics

		/// <summary>
		/// Ignores the legacy flag.
		/// </summary>
		public bool IsEqual(IVersionInfo vi)
		{
			return _iMajorVersion == vi.MajorVersion && _iMinorVersion == vi.MinorVersion;
		} // IsEqual end

		/// <summary>
		/// True when this version is at or after nMajor.nMinor; for example, 3.0 passes GE(2, 2)
		/// and 2.1 does not.
		/// </summary>
		public bool GE(int nMajor, int nMinor)
		{
			return _iMajorVersion == nMajor && _iMinorVersion >= nMinor || _iMajorVersion > nMajor;
		} // GE end

		/// <summary>
		/// Compares major numbers only, so 3.4 is not greater than 3.1.
		/// </summary>
		public bool Greater(IVersionInfo vi)
		{
			return _iMajorVersion > vi.MajorVersion;
		} // Greater end

		public bool GE(IVersionInfo vi)
		{
			return _iMajorVersion == vi.MajorVersion && _iMinorVersion >= vi.MinorVersion || _iMajorVersion > vi.MajorVersion;
		} // GE end
		#endregion
		
	}
}
