/*
 * Supplies the version selection page to the version compatibility manager. ProviderName returns a
 * localized display name.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	[TypeGuid("{831DA52E-2A1B-4aa1-A5B6-080304B3C909}")]
	public class VersionSelectionControlProvider : IVersionSelectionControlProvider
	{
		#region IversionSelectionControlProvider Members

		public System.Windows.Forms.UserControl GetControl()
		{
			// Each call creates a new, uninitialized control; the caller owns and disposes it.
			return new VersionSelectionControl();
		}

		public string ProviderName
		{
			get { return Strings.VersionSelection_ProviderName; }
		}

		#endregion
	}
}
