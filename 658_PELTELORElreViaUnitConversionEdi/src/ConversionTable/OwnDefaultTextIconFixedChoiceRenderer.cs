/*
 * Draws the type cell from its IconComboBoxItem: the icon at the cell's top-left corner, then the
 * text moved right past it. A cell with no item or null text shows Strings.TypeEmpty in dark gray,
 * and an item without an icon shows its text alone.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTable
{
    public class OwnDefaultTextIconFixedChoiceRenderer : OwnIconFixedChoiceViewRenderer
    {
        public OwnDefaultTextIconFixedChoiceRenderer(int nPreferredWidth) : base(nPreferredWidth) { }
                
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if ( node != null && g != null)
            {
                TreeTableView View = node.View;
                if (View != null)
                {
                    string str = null;
                    System.Drawing.Icon icon = null;

                    // Any other cell value fails the as-cast and leaves str null, so the
                    // placeholder is drawn.
                    IconComboBoxItem Item = node.CellValues[nColumnIndex] as IconComboBoxItem;
                    if (Item != null)
                    {
                        str = Item.Text;
                        icon = Item.Icon;
                    }

                    Rectangle rc = node.GetBounds(nColumnIndex, CellBoundsPortion.Inner);
                    StringFormat sf = GetStringFormat(View, nColumnIndex);

                    if (str == null)
                    {
                        SolidBrush br2 = new System.Drawing.SolidBrush(System.Drawing.Color.DarkGray);
                        // This placeholder is what the edit row and untyped conversions show,
                        // because their items have null text.
                        str = Strings.TypeEmpty;                        
                        g.DrawString(str, View.Font, br2, rc, sf);
                        return;
                    }
                    
                    SolidBrush br = new SolidBrush(View.ForeColor);
                                        
                    if (icon == null)
                    {
                        g.DrawString(str, View.Font, br, rc, sf);
                        return;
                    }
                    
                    g.DrawIcon(icon, (rc.Left), (rc.Top));
                    // The text starts after the icon plus a 6-pixel gap; with a 16-pixel icon it
                    // moves 22 pixels right and the text width shrinks by 22.
                    rc.X += icon.Size.Width + 6;
                    rc.Width -= icon.Size.Width + 6;
                    g.DrawString(str, View.Font, br, rc, sf);
                }
            }
        }       
    }
}
