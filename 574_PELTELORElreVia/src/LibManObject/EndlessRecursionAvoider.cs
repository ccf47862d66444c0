/*
 * Tracks which library items a traversal has already entered, so that a dependency walk can stop
 * on cycles. A placeholder item counts as visited only when it is seen again with the same
 * resolved display name, while any other item counts as visited on every repeat.
 */
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	internal class EndlessRecursionAvoider
	{
		private readonly LDictionary<ILibManItem, LHashSet<string>> _visitedLibraries = new LDictionary<ILibManItem, LHashSet<string>>();

		internal bool IsAlreadyVisited(ILibManItem lmi)
		{
			bool isAlreadyVisited = false;
			IPlaceholderLibManItem placeholder = lmi as IPlaceholderLibManItem;
			if (placeholder != null)
			{
				LHashSet<string> visitedVersions;
				if (this._visitedLibraries.TryGetValue(lmi, out visitedVersions))
				{
					// Add returns false for a display name already in the set, for example a
					// second visit that resolves to the same version.
					isAlreadyVisited = !visitedVersions.Add(placeholder.EffectiveResolution?.DisplayName);
				}
				else
				{
					visitedVersions = new LHashSet<string>();
					this._visitedLibraries[lmi] = visitedVersions;
					visitedVersions.Add(placeholder.EffectiveResolution?.DisplayName);
				}
			}
			else
			{
				isAlreadyVisited = this._visitedLibraries.ContainsKey(lmi);
				// Non-placeholder items need no version set, so a null value just marks the item
				// as seen.
				this._visitedLibraries[lmi] = null;
			}
			return isAlreadyVisited;
		}
	}
}
