using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.LibManEditor.Placeholder.RequiredLibraries
{
	// Declared by no part; written from the placeholder version selection control, which embeds it beside
	// UndefinedPlaceholderVersionSelectionControl. It offers no resolutions of its own: nothing to update or save.

	/// <summary>
	/// The page of placeholder resolutions whose versions are too old; a plain one with no rows.
	/// </summary>
	public class TooOldPlaceholderResolutionsVersionSelectionControl : UserControl, IVersionSelectionControl
	{
		public TooOldPlaceholderResolutionsVersionSelectionControl()
		{
			Name = "TooOldPlaceholderResolutionsVersionSelectionControl";
		}

		public bool NewVersionAvailable(bool bAutomaticUpdate) => false;

		public void Initialize() { }

		public void Save() { }

		public void Cancel() { }

		public Dictionary<string, string> SetAllItemsToNewestVersion() => null;
	}
}
