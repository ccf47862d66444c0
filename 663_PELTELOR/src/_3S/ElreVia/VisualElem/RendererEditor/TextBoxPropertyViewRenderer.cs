using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.PropertyView;


namespace PELTELOR.ElreVia.VisualElem.RendererEditor
{
    /// <summary>
    /// Draws a row in the Visual Element's properties view.
    /// </summary>
    public class TextBoxPropertyViewRenderer : IPropertyViewRenderer
    {
        #region IPropertyViewRenderer Members

        /// <summary>
        /// Sent to implementer when client needs to display the specified row.
        /// </summary>
        /// <param name="nodeDescription">Description of the node that contains the method.</param>
        /// <param name="nColumnIndex">The column being drawn.</param>
        /// <param name="g">GDI+ drawing surface.</param>
        public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            // Argument checks come before any drawing so a missing node fails loudly; a null
            // graphics surface is only checked once there is a value to draw.
            if(nodeDescription == null)
                throw new ArgumentNullException("nodeDescription");

            // A row with no value draws nothing at all, and the graphics argument is then not
            // validated.
            if (nodeDescription.Value == null) return;

            if(g == null)
                throw new ArgumentNullException("g");
			
            // Bounds is a struct, so this copy can be shifted without changing the node's own
            // bounds.
            Rectangle rBounds = nodeDescription.Bounds;
            // Leaves a 2 pixel left margin and narrows the width by the same amount so the text
            // keeps its right edge.
            rBounds.X += 2;
            rBounds.Width -= 2;

            // EndEllipsis clips long values with "..." and NoPrefix keeps '&' literal instead of
            // treating it as a mnemonic underline.
            TextFormatFlags   flags = TextFormatFlags.EndEllipsis | 
                                        TextFormatFlags.NoPrefix | 
                                        TextFormatFlags.SingleLine |
                                        TextFormatFlags.VerticalCenter;

            // A transparent background lets the row's own selection or highlight colour show
            // through the text.
            TextRenderer.DrawText(g, this.GetStringRepresentation(nodeDescription, nColumnIndex),
                nodeDescription.Font, rBounds, nodeDescription.ForeColor, Color.Transparent, flags);
        }

        /// <summary>
        /// Sent to implementer when client requires information about the editable bounds of the control.
        /// The editable area is passed to the editing control when a cell is edited, allowing the control to be 
        /// precisely positioned within the cell.
        /// For example, TimeTreeTableViewEditor editing component fits the bounds.
        /// </summary>
        /// <param name="nodeDescription">Description of the node that contains the method.</param>
        /// <param name="nColumnIndex">The column being edited.</param>
        /// <param name="g">GDI+ drawing surface.</param>
        /// <returns>The editable area of the control..</returns>
        public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            // The editor covers the whole cell with no inset, unlike the 2 pixel text margin used
            // when drawing.
            return nodeDescription.Bounds;
        }

        /// <summary>
        /// Sent to implementer when client needs to know the preferred width (in pixels) of the cell.
        /// This method is now used by auto size methods.
        /// </summary>
        /// <param name="nodeDescription">Description of the node that contains the method.</param>
        /// <param name="nColumnIndex">The column being resized.</param>
        /// <param name="g">GDI+ drawing surface.</param>
        /// <returns>The preferred width of the editing control.</returns>
        public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            // The preferred width is just the current cell width, so auto size never widens the
            // column for long text.
            return nodeDescription.Bounds.Width;
        }

        #endregion

        /// <summary>
        /// Method used by DrawCell.
        /// You should override it if the value of the node needs special formatting.
        /// Instead of checking the type of the input parameters (e.g. PELTELOR.ElreVia.Elements.IFontSizeObject as a unity
        /// for font size columns may need special formating like "Font Size Object <Unity>" ) one should override the method.
        /// </summary>
        /// <param name="nodeDescription">Description of the node that contains the method.</param>
        /// <param name="nColumnIndex">The column being drawn.</param>
        /// <returns>String representation of the property value.</returns>
        public virtual string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            // Values that are not strings give null here, and TextRenderer then draws nothing for
            // them.
            return nodeDescription.Value as string;
        }
    }
}
