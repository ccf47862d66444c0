/*
 * Draws one small icon centred in a tree table cell. The icon is the bitmap passed to the
 * constructor when the row's model node reports a current value different from its default, and
 * otherwise a bitmap built from Icons.Empty. Rows whose model node is not an AbstractTreeTableNode
 * are left undrawn.
 */
namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    using System.Drawing;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;

    internal class CenteredIconDisplayingTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Static, so one bitmap built from Icons.Empty is shared by every renderer instance and
        /// created once.
        /// </summary>
        private static Bitmap s_bmpFunctionalityNotAvailable = Bitmap.FromHicon(Icons.Empty.Handle);
        private readonly Bitmap _bmpFunctionalityAvailable;

        internal CenteredIconDisplayingTreeTableViewRenderer(Bitmap bmpFunctionalityAvailable)
            : base(false)
        {
            this._bmpFunctionalityAvailable = bmpFunctionalityAvailable;
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // Model nodes of any other type return here, leaving the cell blank.
            AbstractTreeTableNode modelNode = node.View.GetModelNode(node) as AbstractTreeTableNode;
            if (modelNode == null)
            {
                return;
            }

            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
            // Worked example: text bounds at X 100 with width 60 give a centre of 130, and with a
            // 16 pixel small icon the new rectangle starts at 122 and is 16 wide.
            int iconOriginX = bounds.X + bounds.Width / 2;
            bounds = new Rectangle(
                iconOriginX - SystemInformation.SmallIconSize.Width / 2,
                bounds.Y,
                SystemInformation.SmallIconSize.Width,
                bounds.Height);
            Bitmap icon = (modelNode.IsCurrentValueDifferentToDefaultValue())
                ? this._bmpFunctionalityAvailable
                : s_bmpFunctionalityNotAvailable;
            // The icon sits 2 pixels right of the centred left edge, and is placed vertically at
            // (height + 2 - icon height) / 2, so a 20 pixel row with a 16 pixel icon gets an
            // offset of 3.
            g.DrawImageUnscaled(
                icon,
                bounds.Left + 2,
                bounds.Top + (bounds.Height + 2 - SystemInformation.SmallIconSize.Height) / 2,
                SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);
        }
    }
}
