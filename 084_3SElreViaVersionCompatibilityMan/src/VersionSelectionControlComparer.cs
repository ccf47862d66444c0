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
		bool bXKnown = _htProviderSortOrder.TryGetValue(x.Provider, out int iXOrder);
		bool bYKnown = _htProviderSortOrder.TryGetValue(y.Provider, out int iYOrder);
		if (bXKnown && bYKnown) {
			// Orders start at 10 and rise by one, so the difference stays small with no overflow.
			return iXOrder - iYOrder;
		}
		// A control whose provider has no standard order sorts after the standard ones and compares equal to other such controls.
		if (bXKnown != bYKnown) {
			return bXKnown ? -1 : 1;
		}
		return 0;
	}
}
}
