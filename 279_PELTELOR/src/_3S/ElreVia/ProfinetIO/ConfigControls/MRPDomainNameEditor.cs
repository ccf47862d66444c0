using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Config;

using PELTELOR.ElreVia.ProfinetIO.Util;

namespace _3S.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// Editor-Control for the MRP Domain name
    /// </summary>
    internal class MRPDomainNameCellEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// Get changed node data from the editor control
        /// </summary>
        /// <param name="node"></param>
        /// <param name="control"></param>
        /// <returns></returns>
        public Object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // Edits only ring nodes that already have a domain item; anything else yields an empty
            // string.
            MRPConfigRingViewNode model = node.View.GetModelNode(node) as MRPConfigRingViewNode;
            if (model != null && model.DomainItem != null)
            {
                TextBox tb = control as TextBox;
                if (tb != null)
                {
                    string station = tb.Text;
                    // A name that fails the visible station name check is replaced by an empty
                    // string rather than kept.
                    if (StationNameValidator.CheckVisibleStationName(station))
                    {
                        return station;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Create TextBox which is displayed as the node is edited
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nColumnIndex"></param>
        /// <param name="cImmediate"></param>
        /// <param name="bEditComplete">Sets to true if the edit operation is completed</param>
        /// <returns></returns>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            TreeTableView v = node.View;
            MRPConfigRingViewNode model = node.View.GetModelNode(node) as MRPConfigRingViewNode;
            // Ring nodes without a domain item get no editor.
            if (model != null && model.DomainItem != null)
            {
                    TextBox textBox = new TextBox();
                    textBox.BackColor = v.BackColor;

                    textBox.Font = v.Font;
                    textBox.ForeColor = v.ForeColor;
                    textBox.Text = model.DomainItem.name;

                    // Widens the column to fit the text box plus a 16 pixel margin before the cell
                    // bounds are read, so the bounds reflect the new width.
                    ColumnHeader column = node.View.Columns[nColumnIndex];
                    if (column.Width < textBox.Width + 16)
                        column.Width = textBox.Width + 16;

                    textBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);

                    // The stored name is replaced by its decoded form, so the user edits the
                    // visible name; the raw text set above is overwritten.
                    string station = FormatUtil.DecodeStationname(model.DomainItem.name);
                    textBox.Text = station;

                    return textBox;
            }
            return null;
        }

        /// <summary>
        /// Indicates if the control starts a new edit session with one mouse click
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // Needs a second click, unlike the combo box editors, so a single click only selects
            // the row.
            return false;
        }

    }

    /// <summary>
    /// Renderer to present nodes with their node data
    /// </summary>
    internal class MRPDomainNameRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Constructor using PathEllipses
        /// </summary>
        /// <param name="bPathEllipses"></param>
        public MRPDomainNameRenderer(bool bPathEllipses) : base(bPathEllipses)
        {
        }

        public static ITreeTableViewRenderer NormalString
        {
            get
            {
                return s_normalString;
            }
        }
        /// <summary>
        /// Shared renderer without path ellipses, reached through NormalString.
        /// </summary>
        static ITreeTableViewRenderer s_normalString = new MRPDomainNameRenderer(false);


        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            ITreeTableNode model = node.View.GetModelNode(node);
            MRPConfigRingViewNode ringModel = model as MRPConfigRingViewNode;
            // Column 2 of a ring node with an empty domain name is drawn in light grey; a ring
            // node without a DomainItem keeps the base colour.
            if (ringModel != null && nColumnIndex == 2 && ringModel.DomainItem != null && String.IsNullOrEmpty(ringModel.DomainItem.name))
            {
                return new SolidBrush(Color.LightGray);
            }
            return base.GetForeColorBrush(node, nColumnIndex);
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            ITreeTableNode model = node.View.GetModelNode(node);
            MRPConfigRingViewNode ringModel = model as MRPConfigRingViewNode;
            // Pairs with the grey colour: an empty domain name in column 2 is also drawn italic,
            // added to the base style.
            if (ringModel != null && nColumnIndex == 2 && ringModel.DomainItem != null && String.IsNullOrEmpty(ringModel.DomainItem.name))
            {
                FontStyle fontStyle = base.GetFontStyle(node, nColumnIndex);
                fontStyle |= FontStyle.Italic;
                return fontStyle;
            }
            return base.GetFontStyle(node, nColumnIndex);
        }
    }

}
