using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.TaskConfigEditor.SystemEvents {
    /// <summary>
    /// Renders the cell texts "enabled" and "disabled" as debugging icons.
    /// </summary>
    internal sealed class EnabledDisabledTreeTableViewRenderer : LabelTreeTableViewRenderer {
        /// <summary>
        /// Single shared instance, exposed through Renderer.
        /// </summary>
        private static ITreeTableViewRenderer s_renderer = new EnabledDisabledTreeTableViewRenderer();

        internal EnabledDisabledTreeTableViewRenderer() : base( false ) {
        }

        /// <summary>
        /// Draws a cell given its location and size in the view coordinate system and a graphics object.
        /// </summary>
        /// <param name="node">The <see cref="TreeTableViewNode"/> to display in a column.</param>
        /// <param name="nColumnIndex">The zero-based column index.</param>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> to use to draw text and shapes.</param>
        /// <remarks>Locations are relative to the client area of the <see cref="TreeTableView"/>.</remarks>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g) {
            if (node == null) {
                throw new ArgumentNullException("node");
            }
            if (g == null) {
                throw new ArgumentNullException("g");
            }

            if (node.View == null) {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // Non-string values fall back to normal label drawing, as do strings other than
            // "enabled"/"disabled" (matched case-insensitively).
            if (!(node.CellValues[nColumnIndex] is string)) {
                base.DrawCell(node, nColumnIndex, g);
                return;
            }
            string state = (string)node.CellValues[nColumnIndex];
            Icon icon = null;
            if ("enabled".Equals(state, StringComparison.OrdinalIgnoreCase)) {
                icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TaskConfigEditor.Resources.DebuggingEnabled.ico");
            } else if ("disabled".Equals(state, StringComparison.OrdinalIgnoreCase)) {
                icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TaskConfigEditor.Resources.DebuggingDisabled.ico");
            }
            // Also falls back when the resource lookup returns no icon.
            if (icon == null) {
                base.DrawCell(node, nColumnIndex, g);
                return;
            }
            Rectangle r = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);

            // The brush is disposed after filling, so GetBackColorBrush must return a new brush on
            // each call.
            using (Brush brush = this.GetBackColorBrush(node, nColumnIndex)) {
                g.FillRectangle(brush, r);
            }
            Size iconSize = icon.Size;
            int yOffset = 0;
            int xOffset = 0;
            // Centers the icon: a 16-pixel icon in a 20-pixel cell gets an offset of 2. An icon
            // larger than the cell gets offset 0 and is drawn from the top-left corner.
            if (iconSize.Height < r.Height) {
                yOffset = (r.Height - iconSize.Height) / 2;
            }
            if (iconSize.Width < r.Width) {
                xOffset = (r.Width - iconSize.Width) / 2;
            }
            g.DrawIcon(icon, (r.Left + xOffset), (r.Top + yOffset));
        }

        internal static ITreeTableViewRenderer Renderer {
            get {
                return s_renderer;
            }
        }
    }
}
