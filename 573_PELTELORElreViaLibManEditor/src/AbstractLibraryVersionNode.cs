/*
 * Gives library tree nodes a title-and-company string and a current version, and turns them into
 * LibraryIdentification values that compare by content. Equals and GetHashCode both use the same
 * two strings, so equal identifications hash alike and collapse to one entry in sets or as
 * dictionary keys.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal abstract class AbstractLibraryVersionNode
	{
		#region Members

		protected string _stTitleAndCompany;
		protected LibManObject.ILibraryVersion _currentVersion;

		#endregion

		internal LibraryIdentification LibraryIdentification
		{
			get
			{
				// A new object is built on every read, and Version comes from
				// _currentVersion.ToString(), so _currentVersion must be set before this is read.
				return new LibraryIdentification()
				{
					TitleAndCompany = _stTitleAndCompany,
					Version = _currentVersion.ToString()
				};
			}
		}
	}

	[System.Diagnostics.DebuggerDisplay("{TitleAndCompany} {Version}")]
	internal class LibraryIdentification
	{
		#region Equality

		public override bool Equals(object obj)
		{
			var other = obj as LibraryIdentification;

			return other != null &&
				AreStringsEqual(TitleAndCompany, other.TitleAndCompany) &&
				AreStringsEqual(Version, other.Version);
		}

		public override int GetHashCode()
		{
			// unchecked lets the multiply-and-add wrap on overflow instead of throwing, and a null
			// string adds 0 through EqualityComparer.Default.
			unchecked
			{
				int hashCode = -498670766;
				hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(TitleAndCompany);
				hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Version);
				return hashCode;
			}
		}

		private static bool AreStringsEqual(string s1, string s2)
		{
			if (s1 == null && s2 == null)
			{
				return true;
			}
			if (s1 == null)
			{
				return false;
			}
			if (s2 == null)
			{
				return false;
			}
			return s1 == s2;
		}

		#endregion

		internal string TitleAndCompany { get; set; }
		internal string Version { get; set; }
	}
}
