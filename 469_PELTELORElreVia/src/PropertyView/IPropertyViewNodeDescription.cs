/*
 * Describes one cell as handed to renderers and editors: its value, bounds, font, colors and text
 * alignment, all read-only. The derived interface adds a separate ViewBounds rectangle.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PropertyView
{
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewNodeDescription
	{
		object Value
		{
			get;
		}

		Rectangle Bounds
		{
			get;
		}

		Font Font
		{
			get;
		}

		Color BackColor
		{
			get;
		}

		Color ForeColor
		{
			get;
		}

		HorizontalAlignment Alignment
		{
			get;
		}
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewNodeDescription2 : IPropertyViewNodeDescription
	{
		Rectangle ViewBounds
		{
			get;
		}
	}
}
