/*
 * Draws the name cell. An empty name shows Strings.NameEmpty in dark gray; any other name is drawn
 * as the name, " : ", then the name followed by "_Impl". Both brushes are disposed by their using
 * blocks.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTable
{
    public class OwnTextLabelTreeTableViewRenderer : OwnLabelTreeTableViewRenderer
    {
        public OwnTextLabelTreeTableViewRenderer(int nPreferredWidth) : base(nPreferredWidth) { }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if ( node != null && g != null)
            {
                TreeTableView View = node.View;
                if (View != null)
                {
                    string str = ConvertToString(node.CellValues[nColumnIndex]);
                    Rectangle rc = node.GetBounds(nColumnIndex, CellBoundsPortion.Inner);
                    StringFormat sf = GetStringFormat(View, nColumnIndex);

                    if (string.IsNullOrEmpty(str))
                    {
                        str = Strings.NameEmpty;
                        using (SolidBrush br2 = new System.Drawing.SolidBrush(System.Drawing.Color.DarkGray))
                            g.DrawString(str, View.Font, br2, rc, sf);
                        return;
                    }

                    // For example, "Speed" is drawn as "Speed : Speed_Impl".
                    string sTemp = str + " : " + str + "_Impl";
                    using (SolidBrush br = new SolidBrush(View.ForeColor))
                        g.DrawString(sTemp, View.Font, br, rc, sf);
                    return;
                }
            }
        }
    }    
}
