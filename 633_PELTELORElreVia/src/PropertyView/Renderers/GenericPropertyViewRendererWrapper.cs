/*
 * Lets an IPropertyViewRenderer serve as a tree-table renderer. For each call from the tree-table
 * view, it builds a new PropertyViewNodeDescription of the requested cell. It forwards that
 * description and the column index to the wrapped renderer and returns the result unchanged. The
 * explicit interface members take the interface node type and cast it to TreeTableViewNode before
 * calling the public overloads.
 */
#region

using System.Drawing;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;

#endregion

namespace PELTELOR.ElreVia.PropertyView.Renderers {
     //  Converts an IPropertyViewRenderer to a TreeTableViewRenderer
     public class GenericPropertyViewRendererWrapper : ITreeTableViewRenderer {

		// 633's tree-table view calls renderers with its interface node type.
		void ITreeTableViewRenderer.DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g) { DrawCell((TreeTableViewNode)node, nColumnIndex, g); }
		/// <summary>
		/// These casts throw InvalidCastException if a node that is not a TreeTableViewNode comes
		/// in through the interface.
		/// </summary>
		Rectangle ITreeTableViewRenderer.GetEditableArea(ITreeTableViewNode node, int nColumnIndex, Graphics g) { return GetEditableArea((TreeTableViewNode)node, nColumnIndex, g); }
		int ITreeTableViewRenderer.GetPreferredWidth(ITreeTableViewNode node, int nColumnIndex, Graphics g) { return GetPreferredWidth((TreeTableViewNode)node, nColumnIndex, g); }
		string ITreeTableViewRenderer.GetStringRepresentation(ITreeTableViewNode node, int nColumnIndex) { return GetStringRepresentation((TreeTableViewNode)node, nColumnIndex); }
          readonly IPropertyViewRenderer _renderer;

          /// <summary>
          /// The renderer is stored as given; a null renderer only fails when one of the methods
          /// below first calls it.
          /// </summary>
          public GenericPropertyViewRendererWrapper(IPropertyViewRenderer renderer) {
               _renderer = renderer;
          }

          #region ITreeTableViewRenderer Member

          public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g) {
               // A new description is built on every call, so the font, colors and value reflect
               // the view at the moment of drawing.
               var description = new PropertyViewNodeDescription(node, nColumnIndex);
               _renderer.DrawCell(description, nColumnIndex, g);
          }

          public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g) {
               // Passes the CellLabel bounds explicitly, which is the same rectangle the
               // two-argument constructor would compute.
               var description = new PropertyViewNodeDescription(node, nColumnIndex, node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel));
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
