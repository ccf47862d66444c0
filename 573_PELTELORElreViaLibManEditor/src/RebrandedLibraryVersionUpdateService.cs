/*
 * Applies the user's rebranding choices by turning each RebrandedUpdateInformation into an entry
 * of the base class's replacement table, keyed by the old display name.
 */
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal class RebrandedLibraryVersionUpdateService : LibraryVersionUpdateService
	{
		internal RebrandedLibraryVersionUpdateService(ICollection<RebrandedUpdateInformation> updateInformations)
			: base(updateInformations.Cast<UpdateInformation>())
		{}

		protected override Utilities.LDictionary<string, string> CreateReplacementTable(IEnumerable<UpdateInformation> updateInformations)
		{
			Utilities.LDictionary<string, string> replaceTable = new Utilities.LDictionary<string, string>();
			// Entries without a selected item are left out. When UpdateToNewestVersion does not
			// handle an entry, the old name maps to the selected item's display name, or to an
			// empty string if that name is null.
			foreach (RebrandedUpdateInformation info in updateInformations.OfType<RebrandedUpdateInformation>())
			{
				if ((info.SelectedUpdateItem != null))
				{
					if (!UpdateToNewestVersion(info, replaceTable))
					{
						replaceTable[info.DisplayName] = info.SelectedUpdateItem.DisplayName ?? "";
					}
				}
			}
			return replaceTable;
		}
	}
}
