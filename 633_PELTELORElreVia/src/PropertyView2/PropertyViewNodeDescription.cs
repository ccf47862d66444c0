using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.PropertyView2
{
  /// <summary>
  /// Snapshot of one cell's value and appearance, handed to editors and renderers. Values are
  /// copied when it is built and do not follow later changes to the node or view.
  /// </summary>
  public class PropertyViewNodeDescription : IPropertyViewNodeDescription, IPropertyViewNodeDescription2
  {
    private Rectangle _bounds;
    private Rectangle _viewBounds;

    /// <summary>
    /// Throws if the node is null or not attached to a view. An out-of-range nColumnIndex fails
    /// inside the CellValues or Columns2 indexing.
    /// </summary>
    public PropertyViewNodeDescription(ITreeTableViewNode node, int nColumnIndex)
    {
      if (node == null)
        throw new ArgumentNullException("node");
      
      ITreeTableView view = node.View;
      if (view == null)
        throw new ArgumentException("The node is not associated with a view.");

      Value = node.CellValues[nColumnIndex];
      // Uses the label portion of the cell, not the whole cell.
      _bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
      Font = view.Font;
      BackColor = view.BackColor;
      ForeColor = view.ForeColor;
      Alignment = view.Columns2[nColumnIndex].TextAlign;
      _viewBounds = view.Bounds;
    }

    /// <summary>
    /// Same as the two-argument constructor, except the caller supplies the bounds, as
    /// GetEditableArea does with the full cell rectangle.
    /// </summary>
    public PropertyViewNodeDescription(ITreeTableViewNode node, int nColumnIndex, Rectangle bounds)
    {
      if (node == null)
        throw new ArgumentNullException("node");

      ITreeTableView view = node.View;
      if (view == null)
        throw new ArgumentException("The node is not associated with a view.");

      Value = node.CellValues[nColumnIndex];
      _bounds = bounds;
      Font = view.Font;
      BackColor = view.BackColor;
      ForeColor = view.ForeColor;
      Alignment = view.Columns2[nColumnIndex].TextAlign;
      _viewBounds = view.Bounds;
    }

    /// <summary>
    /// Describes the node without a column: no value, empty bounds and centered alignment.
    /// _viewBounds is never assigned here, so ViewBounds stays Rectangle.Empty.
    /// </summary>
    public PropertyViewNodeDescription(ITreeTableViewNode node)
    {
      if (node == null)
        throw new ArgumentNullException("node");

      ITreeTableView view = node.View;
      if (view == null)
        throw new ArgumentException("The node is not associated with a view.");

      Value = null;
      _bounds = Rectangle.Empty;
      Font = view.Font;
      BackColor = view.BackColor;
      ForeColor = view.ForeColor;
      Alignment = HorizontalAlignment.Center;
    }

    /// <summary>
    /// The only property with a public setter, so a receiver can replace the value in the snapshot.
    /// </summary>
    public object Value { get; set; }
    public Font Font { get; private set; }
    public Color BackColor { get; private set; }
    public Color ForeColor { get; private set; }
    public HorizontalAlignment Alignment { get; private set; }

    public Rectangle Bounds
    {
      get { return _bounds; }
    }

    public Rectangle ViewBounds
    {
      get { return _viewBounds; }
    }
  }
}
