/*
 * Draws the condition-base cell as text. A ConversionTableNode with a non-negative value in the
 * condition column is drawn through ConvertToString. For a SwitchableConversionNode, a
 * non-negative value is drawn the same way, and -1 shows the node's current name in red.
 * Everything else falls back to the default text in dark gray.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections;
using System.Drawing;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTable
{
    public class OwnDefaultTextFixedChoiceRenderer : OwnFixedChoiceRenderer
    {
        #region constructor

        public OwnDefaultTextFixedChoiceRenderer(ICollection items, int nPreferredWidth, string DefaultText) : base(items, nPreferredWidth) 
        {
            // Text drawn when the cell has nothing else to show, such as "TRUE" for the condition
            // column.
            _stDefault = DefaultText;
        }

        #endregion

        #region variables

        private string _stDefault;

        #endregion

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if ( node != null && g != null)
            {
                TreeTableView View = node.View;
                if (View != null)
                {
                    string str = null;
                    SolidBrush br = new SolidBrush(View.ForeColor);

                    ConversionTableNode tn = View.GetModelNode(node) as ConversionTableNode;
                    // The cell value is cast to int, so this column's cells must hold ints. The
                    // edit row's -1 leaves str null.
                    if (tn != null &&
                        nColumnIndex == (int)ConversionColumns.IdntColumns.ConversionCondition &&
                        (int)node.CellValues[nColumnIndex] >= 0)
                            str = this.ConvertToString(node.CellValues[nColumnIndex]);
                                        
                    // Switchable nodes are handled whatever the column index is, and may override
                    // the text chosen above.
                    if (View.GetModelNode(node) is ConversionTypeControls.TypeSwitchable.SwitchableConversionNode)
                    {
                        if ((int)node.CellValues[nColumnIndex] >= 0)
                            str = this.ConvertToString(node.CellValues[nColumnIndex]);
                        if ((int)node.CellValues[nColumnIndex] == -1)
                        {
                            str = (View.GetModelNode(node) as ConversionTypeControls.TypeSwitchable.SwitchableConversionNode).GetCurrentName;
                            // -1 on a switchable node shows its current name in red instead of the
                            // default text.
                            br = new SolidBrush(Color.Red);
                        }                            
                    }

                    Rectangle rc = node.GetBounds(nColumnIndex, CellBoundsPortion.Inner);
                    StringFormat sf = this.GetStringFormat(View, nColumnIndex);
                    
                    // A null str covers the edit row's -1 and any value below -1; the default text
                    // is drawn in dark gray.
                    if (str == null)
                    {
                        SolidBrush br2 = new System.Drawing.SolidBrush(System.Drawing.Color.DarkGray);
                        str = _stDefault;                        
                        g.DrawString(str, View.Font, br2, rc, sf);
                        return;
                    }
                    else
                    {                        
                        g.DrawString(str, View.Font, br, rc, sf);
                    }
                }
            }
        }

    }
}
