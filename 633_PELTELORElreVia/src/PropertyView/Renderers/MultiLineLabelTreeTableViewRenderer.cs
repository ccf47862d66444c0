/*
 * Makes a label renderer that draws cell text from the top of its bounds by setting the vertical
 * alignment of its left, center and right string formats to near.
 */
#region Using directives

using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace PELTELOR.ElreVia.PropertyView.Renderers
{
	public class MultiLineLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="bPathEllipses"></param>
		public MultiLineLabelTreeTableViewRenderer(bool bPathEllipses)
			: base(bPathEllipses)
		{
			// As LineAlignment, Near means top, and the chained assignment gives all three formats
			// the same value.
			this._leftFormat.LineAlignment =
				this._centerFormat.LineAlignment =
				this._rightFormat.LineAlignment = StringAlignment.Near;
		}

		#endregion
	}
}
