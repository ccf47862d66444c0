/*
 * The base status field, with colors, width, visibility and a double-click command;
 * ICustomizedStatusField mirrors each of these as a method that takes the field.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IStatusField
	{
		Color ForeColor { get; }
		Color BackColor { get; }
		int Width { get; }
		bool Visible { get; }
		ICommand DoubleClickCommand { get; }
	}
}
