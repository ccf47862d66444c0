/*
 * Splits a library display name of the form "Title, Version (Company)" into its three parts by
 * scanning for ',', '(' and ')' in turn, then parses the version text. The parts are not trimmed,
 * so "Lib, 1.0 (Vendor)" gives the title "Lib", the version text " 1.0 " and the company "Vendor".
 */
using System.Diagnostics;
using PELTELOR.ElreVia.ManagedLibraryInternal;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	internal static class InternalDisplayNameParser
	{
		internal static bool ParseDisplayName(string stDisplayName, out string stTitle, out ILibraryVersion version, out string stCompany)
		{
			Debug.Assert(stDisplayName != null);
			int nNeedlePos = 0;
			LStringBuilder sbTitle = new LStringBuilder();
			LStringBuilder sbVersion = new LStringBuilder();
			LStringBuilder sbCompany = new LStringBuilder();
			nNeedlePos = ParseDisplayNamePart(stDisplayName, ',', nNeedlePos, sbTitle);
			nNeedlePos = ParseDisplayNamePart(stDisplayName, '(', nNeedlePos, sbVersion);
			ParseDisplayNamePart(stDisplayName, ')', nNeedlePos, sbCompany);
			try
			{
				stTitle = sbTitle.ToString();
				EAbstractVersionParseErrorReason versionParseError = AbstractVersion.TryParse(sbVersion.ToString(), out version);
				if (versionParseError != EAbstractVersionParseErrorReason.Success)
				{
					stTitle = null;
					version = null;
					stCompany = null;
					return false;
				}
				stCompany = sbCompany.ToString();
				// If a delimiter is missing, the scan puts the rest of the string into that part
				// and the later parts stay empty.
				return stTitle.Trim().Length > 0;
			}
			catch
			{
				stTitle = null;
				version = null;
				stCompany = null;
				return false;
			}
		}

		/// <summary>
		/// Appends characters from nPos up to the delimiter and returns the index just past it, or
		/// the string length if the delimiter is absent, so the next call continues from there.
		/// </summary>
		private static int ParseDisplayNamePart(string stDisplayName, char cDelimiter, int nPos, LStringBuilder sbTitle)
		{
			for (; nPos < stDisplayName.Length; ++nPos)
			{
				if (stDisplayName[nPos] == cDelimiter)
				{
					++nPos;
					break;
				}
				sbTitle.Append(stDisplayName[nPos]);
			}
			return nPos;
		}

	}
}
