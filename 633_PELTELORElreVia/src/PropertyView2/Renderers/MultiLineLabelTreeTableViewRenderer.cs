/*
 * Label renderer whose left, center and right formats all align text to the top of the cell, so
 * multi-line text starts at the top instead of being vertically centered.
 */
using System.Drawing;
using PELTELOR.ElreVia.PropertyView.Controls;

namespace PELTELOR.ElreVia.PropertyView2.Renderers
{
	public class MultiLineLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
  {
    public MultiLineLabelTreeTableViewRenderer(bool bPathEllipses) : base(bPathEllipses)
    {
      _leftFormat.LineAlignment = StringAlignment.Near;
      _centerFormat.LineAlignment = StringAlignment.Near;
      _rightFormat.LineAlignment = StringAlignment.Near;
    }
  }
}
