using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	/// <summary>
	/// Provides functionality to support manually updating of versions of different systems
	/// </summary>
	[ReleasedInterface]
	public interface IVersionSelectionControlProvider
	{
		/// <summary>
		/// Get the control for the dialog
		/// </summary>
		UserControl GetControl();

		/// <summary>
		/// The name of the vsc provider which is shown on the add new provider dialog
		/// </summary>
		string ProviderName { get; }
	}
}
