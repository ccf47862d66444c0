/*
 * Captures a snapshot of one tree-table cell for property-view renderers and editors. The snapshot
 * holds the cell value, its bounds, and the owning view's font, colors, column alignment and
 * bounds, all read once in the constructor. Three constructors cover three cases: label bounds
 * computed from the node, bounds supplied by the caller, and a node-only form with no value, empty
 * bounds and centered alignment. Every constructor requires a node attached to a view. After
 * construction only Value can change.
 */
#region

using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;

#endregion

namespace PELTELOR.ElreVia.PropertyView {

     public class PropertyViewNodeDescription : IPropertyViewNodeDescription2 {
          readonly Rectangle _bounds;
          readonly Font _font;
          Color _backColor;
          Color _foreColor;
          readonly HorizontalAlignment _alignment;
          /// <summary>
          /// Not assigned in the node-only constructor, so there ViewBounds stays Rectangle.Empty.
          /// </summary>
          Rectangle _viewBounds;

          public PropertyViewNodeDescription(TreeTableViewNode node, int nColumnIndex) {
               // A null node and a node without a view are both rejected before any cell data is
               // read.
               if (null == node) {
                    throw new System.ArgumentNullException("node");
               }

               var view = node.View;
               if (null == view) {
                    throw new System.ArgumentException("The node is not associated with a view.");
               }

               // nColumnIndex must be a valid index into both the node's cell values and the
               // view's columns; it is not range-checked here.
               Value = node.CellValues[nColumnIndex];
               _bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
               _font = view.Font;
               _backColor = view.BackColor;
               _foreColor = view.ForeColor;
               // The view is cast to TreeTableView to reach its column headers, so a view of
               // another type makes this constructor throw InvalidCastException.
               _alignment = ((TreeTableView)view).Columns[nColumnIndex].TextAlign;
               _viewBounds = view.Bounds;
          }

          public PropertyViewNodeDescription(TreeTableViewNode node, int nColumnIndex, Rectangle bounds) {
               if (null == node) {
                    throw new System.ArgumentNullException("node");
               }

               var view = node.View;
               if (null == view) {
                    throw new System.ArgumentException("The node is not associated with a view.");
               }

               Value = node.CellValues[nColumnIndex];
               // Uses the caller's rectangle instead of computing one; the renderer wrapper's
               // GetEditableArea passes the CellLabel bounds this way.
               _bounds = bounds;
               _font = view.Font;
               _backColor = view.BackColor;
               _foreColor = view.ForeColor;
               _alignment = ((TreeTableView)view).Columns[nColumnIndex].TextAlign;
               _viewBounds = view.Bounds;
          }

          public PropertyViewNodeDescription(TreeTableViewNode node) {
               if (null == node) {
                    throw new System.ArgumentNullException("node");
               }

               var view = node.View;
               if (null == view) {
                    throw new System.ArgumentException("The node is not associated with a view.");
               }

               // With no column given, there is no value, the bounds are empty and alignment
               // defaults to Center.
               Value = null;
               _bounds = Rectangle.Empty;
               _font = view.Font;
               _backColor = view.BackColor;
               _foreColor = view.ForeColor;
               _alignment = HorizontalAlignment.Center;
          }

          #region IPropertyViewNodeDescription
          public object Value { get; set; }

          public Rectangle Bounds {
               get { return _bounds; }
          }

          public Font Font {
               get { return _font; }
          }

          public Color BackColor {
               get { return _backColor; }
          }

          public Color ForeColor {
               get { return _foreColor; }
          }

          public HorizontalAlignment Alignment {
               get { return _alignment; }
          }

          #endregion

          public Rectangle ViewBounds {
               get { return _viewBounds; }
          }
     }
}
