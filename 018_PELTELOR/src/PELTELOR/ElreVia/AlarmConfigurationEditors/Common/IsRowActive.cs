using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
	/// <summary>
	/// The signature of a method that decides weather a node is active or not.
	/// </summary>
	/// <param name="node">The node under consideration.</param>
	/// <returns>True/false.</returns>
	internal delegate bool IsRowActive(TreeTableViewNode node);
}
