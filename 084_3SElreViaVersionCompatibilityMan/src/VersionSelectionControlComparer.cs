using System;
using System.Collections.Generic;

namespace _3S.ElreVia.VersionCompatibilityManager {
/// <summary>
/// Orders controls by their position in the standard save order.
/// </summary>
class VersionSelectionControlComparer : IComparer<IVersionSelectionControl2> {
	private readonly Dictionary<Guid, int> _htProviderSortOrder;

	internal VersionSelectionControlComparer() {
		_htProviderSortOrder = new Dictionary<Guid, int>();

		int nOrder = 10;
		foreach (Guid gdProvider in VersionCompatibilityDialog.AllStandardProviderInCorrectOrderForSave) {
			_htProviderSortOrder[gdProvider] = nOrder;
			nOrder++;
		}
	}

	public int Compare(IVersionSelectionControl2 x, IVersionSelectionControl2 y) {
		if (_htProviderSortOrder.TryGetValue(x.Provider, out int iXOrder) &&
			_htProviderSortOrder.TryGetValue(y.Provider, out int iYOrder)) {
			// Orders start at 10 and rise by one, so the difference stays small with no overflow.
			return iXOrder - iYOrder;
		}
		// A control whose provider has no standard order compares equal to every other control.
		return 0;
	}
}
}
