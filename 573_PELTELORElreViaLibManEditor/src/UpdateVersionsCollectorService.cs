/*
 * Finds newer versions of the library behind a library manager item. CollectUpdateItems derives
 * the current title, exact version and company from the item. It then keeps the libraries from the
 * given list that have the same title, a matching company and a higher version, and
 * CollectUpdateVersions maps those to their versions. The configuration decides whether bound
 * placeholders count and whether rebranded companies match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
	class UpdateVersionsCollectConfiguration
	{
		internal bool ConsiderPlaceholderLibraries { get; set; }
		internal bool ConsiderRebrandings { get; set; }
	}

	abstract class UpdateVersionsCollectorService
	{
		internal static IEnumerable<Version> CollectUpdateVersions(ILibManObject lmo, ILibManItem lmi, IManagedLibrary[] allLibraries, UpdateVersionsCollectConfiguration collectConfiguration)
		{
			var versionOfPreferredUpdate = CollectUpdateItems(lmo, lmi, allLibraries, collectConfiguration).Select(manLib => manLib.Version);
			return versionOfPreferredUpdate;
		}

		internal static IEnumerable<IManagedLibrary> CollectUpdateItems(ILibManObject lmo, ILibManItem lmi, IManagedLibrary[] allLibraries, UpdateVersionsCollectConfiguration collectConfiguration)
		{
			ILibraryVersion currLibVersion = null;
			string stCurrentLibraryTitle = string.Empty;
			string stCurrentLibraryCompany = string.Empty;
			// Each item kind supplies a different display name to parse: managed items use their
			// name, and redirected placeholders, tested before the general placeholder case, use
			// their default resolution. Unbound placeholders use the placeholder name, and bound
			// placeholders use their effective resolution only when ConsiderPlaceholderLibraries
			// is set.
			if (lmi is IManagedLibManItem)
				Common.ParseDisplayName(lmi.Name, out stCurrentLibraryTitle, out currLibVersion, out stCurrentLibraryCompany);
			else if (lmi is RedirectedPlaceholderItem)
				Common.ParseDisplayName(((RedirectedPlaceholderItem)lmi).DefaultResolution, out stCurrentLibraryTitle, out currLibVersion, out stCurrentLibraryCompany);
			else if (lmi is IPlaceholderLibManItem)
			{
				string stPlaceholderName;
				bool bUnboundPlaceholder = Common.IsUnboundPlaceholder((ILibManObject5)lmo, lmi, out stPlaceholderName);
				if (bUnboundPlaceholder)
					Common.ParseDisplayName(stPlaceholderName, out stCurrentLibraryTitle, out currLibVersion, out stCurrentLibraryCompany);
				else if (collectConfiguration.ConsiderPlaceholderLibraries && ((IPlaceholderLibManItem)lmi).EffectiveResolution != null)
					Common.ParseDisplayName(((IPlaceholderLibManItem)lmi).EffectiveResolution.DisplayName, out stCurrentLibraryTitle, out currLibVersion, out stCurrentLibraryCompany);
			}
			else
				return Array.Empty<IManagedLibrary>();

			// Items that have a hard-coded update library yield nothing here.
			if (APEnvironment.HardCodedUpdateProvider.ExistsHardCodedLibrary(lmi.Name))
				return Array.Empty<IManagedLibrary>();

			var currentVersion = currLibVersion as IExactVersion;
			// Without an exact version nothing is returned. This also covers skipped bound
			// placeholders, whose parsed version stays null.
			if (currentVersion == null)
				return Array.Empty<IManagedLibrary>();

			LList<IManagedLibrary> libraries = new LList<IManagedLibrary>();
			Version exactVer = currentVersion.ToVersion();
			// The rebranding check is created on each call, while the simple check is a shared
			// instance.
			ICompanyCheck companyCheck = collectConfiguration.ConsiderRebrandings ? new CompanyCheckConsiderungRebranding() : (ICompanyCheck)CompanyCheckSimple.Instance;
			libraries.AddRange(allLibraries.Where(manLib => manLib.Title == stCurrentLibraryTitle
				&& companyCheck.IsSameCompany(stCurrentLibraryCompany, manLib.Company) 
				&& manLib.Version > exactVer));
			return libraries;
		}
	}
}
