/*
 * Adapts an IPropertyViewRenderer so the tree-table view can use it as an ITreeTableViewRenderer.
 * Each call describes the node's cell as a PropertyViewNodeDescription and forwards it with the
 * column index. Most calls use the cell's label bounds. GetEditableArea instead passes the whole
 * cell rectangle, so the renderer measures against the full cell.
 */
using System.Drawing;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.PropertyView2
{
  public class GenericPropertyViewRendererWrapper : ITreeTableViewRenderer
  {
    private readonly IPropertyViewRenderer _renderer;

    public GenericPropertyViewRendererWrapper(IPropertyViewRenderer renderer)
    {
      _renderer = renderer;
    }

    public void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      IPropertyViewNodeDescription description = 
        new PropertyViewNodeDescription(node, nColumnIndex);

      _renderer.DrawCell(description, nColumnIndex, g);
    }

    public Rectangle GetEditableArea(ITreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      // Uses the Cell portion of the bounds rather than the CellLabel portion that the
      // two-argument constructor takes.
      IPropertyViewNodeDescription description =
        new PropertyViewNodeDescription(node, nColumnIndex, node.GetBounds(nColumnIndex, CellBoundsPortion.Cell));

      return _renderer.GetEditableArea(description, nColumnIndex, g);
    }

    public int GetPreferredWidth(ITreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      IPropertyViewNodeDescription description =
        new PropertyViewNodeDescription(node, nColumnIndex);

      return _renderer.GetPreferredWidth(description, nColumnIndex, g);
    }

    public string GetStringRepresentation(ITreeTableViewNode node, int nColumnIndex)
    {
      IPropertyViewNodeDescription description =
        new PropertyViewNodeDescription(node, nColumnIndex);

      return _renderer.GetStringRepresentation(description, nColumnIndex);
    }
  }
}
