#region

using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Drawing;

#endregion

namespace PELTELOR.ElreVia.PropertyView.Renderers {
     //  Converts an IPropertyViewRenderer to a TreeTableViewRenderer
     public class GenericPropertyViewRendererWrapper : ITreeTableViewRenderer {
          readonly IPropertyViewRenderer _renderer;

          /// <summary>
          /// Adapts one IPropertyViewRenderer to the tree-table renderer interface; a new
          /// description is built for every call.
          /// </summary>
          public GenericPropertyViewRendererWrapper(IPropertyViewRenderer renderer) {
               _renderer = renderer;
          }

          #region ITreeTableViewRenderer Member

          public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g) {
               var description = new PropertyViewNodeDescription(node, nColumnIndex);
               _renderer.DrawCell(description, nColumnIndex, g);
          }

          public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g) {
               // The editable area is measured against the text and image area, unlike the other
               // calls, which use only the text area.
               var description = new PropertyViewNodeDescription(node, nColumnIndex, node.GetBounds(nColumnIndex, CellBoundsPortion.TextAndImageArea));
               return _renderer.GetEditableArea(description, nColumnIndex, g);
          }

          public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g) {
               var description = new PropertyViewNodeDescription(node, nColumnIndex);
               return _renderer.GetPreferredWidth(description, nColumnIndex, g);
          }

          public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex) {
               var description = new PropertyViewNodeDescription(node, nColumnIndex);
               return _renderer.GetStringRepresentation(description, nColumnIndex);
          }

          #endregion
     }
}
