/*
 * Adds a read-only flag reporting whether a context menu is currently open.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrame17 : IFrame16
	{
		bool IsContextMenuOpen
		{
			get;
		}
	}
}
