/*
 * Treats a license as hidden when it is null or when its whole name equals one of the keywords,
 * ignoring case. A keyword inside a longer name does not count.
 */
using System;
using System.Linq;

using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
	static class LicenseExtensions
	{
		private static string[] s_HiddenKeywords = new[] { ".Internal", "empty" };

		public static bool IsHiddenLicense(this ILicenseInfo license)
		{
			if (license != null && license.Name != null && s_HiddenKeywords.Any(p => p.Equals(license.Name, StringComparison.InvariantCultureIgnoreCase)))
				return true;
			if (license == null)
				return true;
			return false;
		}
	}
}
