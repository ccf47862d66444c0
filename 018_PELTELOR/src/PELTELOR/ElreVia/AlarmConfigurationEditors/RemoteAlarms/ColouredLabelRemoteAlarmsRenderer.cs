using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
    /// <summary>
    /// This is a kind of renderer that is used to draw labels (red, when the node is unavailable).
    /// </summary>
    /// <remarks>
    /// It also provides a static public member <see cref="NormalString" /> that holds and instance of itself, configured
    /// to not draw ellipses when the label is too long to fit in the column. It is normally used for plain
    /// strings, where not having ellipses is natural.
    /// </remarks>
    internal class ColouredLabelRemoteAlarmsRenderer : LabelTreeTableViewRenderer, ITreeTableViewRenderer3, ITreeTableViewRenderer2, ITreeTableViewRenderer
    {
        private static ITreeTableViewRenderer s_normalString;
        private static readonly Bitmap INFO_BITMAP;


        static ColouredLabelRemoteAlarmsRenderer()
        {
            // Built without ellipses, so labels too long for the column are not shortened by the
            // shared renderer.
            s_normalString = new ColouredLabelRemoteAlarmsRenderer(false);
            INFO_BITMAP = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(ColouredLabelRemoteAlarmsRenderer), "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources.Info.png");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColouredLabelRemoteAlarmsRenderer" /> class.
        /// </summary>
        /// <param name="bPathEllipses">Whether ellipses shall be drawn when the string is too long to fit.</param>
        public ColouredLabelRemoteAlarmsRenderer(bool bPathEllipses) : base(bPathEllipses)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColouredLabelRemoteAlarmsRenderer" /> class.
        /// </summary>
        /// <param name="bPathEllipses">Whether ellipses shall be drawn when the string is too long to fit.</param>
        /// <param name="bConsiderReadOnly">Whether the node's text colors shall be determined by <see cref="ITreeTableNode.ReadOnly" />.</param>
        public ColouredLabelRemoteAlarmsRenderer(bool bPathEllipses, bool bConsiderReadOnly) : base(bPathEllipses, bConsiderReadOnly)
        { }

        /// <summary>
        /// Gets a normal label, i.e. a renderer for simple strings that aren't namespaced, without ellipses.
        /// </summary>
        /// <value>A renderer for labels without ellipses.</value>
        /// <remarks>The renderer provided by this static member property will be configured to draw no ellipses when the
        /// label is too long to fit.</remarks>
        public static ITreeTableViewRenderer NormalString
        {
            get
            {
                return s_normalString;
            }
        }

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            var modelNode = (AbstractRemoteAlarmsTreeTableNode)node.View.GetModelNode(node);
            // A new brush is built on every call, so Unavailable model nodes are drawn in red and
            // all others in the view's own fore color.
            return modelNode.Unavailable ? new SolidBrush(Color.Red) : new SolidBrush(node.View.ForeColor);
        }

        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
        {
            // The extra 20 pixels leave room for the 18-pixel info icon drawn at the right edge of
            // the cell, plus a small gap.
            if (NeedsTooltip(node, nColumnIndex))
            {
                return base.GetPreferredWidth(node, nColumnIndex, g) + 20;
            }
            return base.GetPreferredWidth(node, nColumnIndex, g);
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // The label is drawn first so the icon is painted over its right end and not covered
            // by it.
            base.DrawCell(node, nColumnIndex, g);

            if (NeedsTooltip(node, nColumnIndex))
            {
                Rectangle imageBounds = node.Bounds;
                // The icon strip is the rightmost 18 pixels of the node bounds.
                imageBounds.X = imageBounds.Right - 18;
                imageBounds.Width = 18;


                // Centers the icon only when it is shorter than the row; for example, row height
                // 22 and icon height 16 shift it down by 3. A taller icon stays at the top edge.
                if (INFO_BITMAP.Height < imageBounds.Height)
                {
                    int verticalDiff = (imageBounds.Height - INFO_BITMAP.Height) / 2;
                    imageBounds.Y += verticalDiff;
                }

                g.DrawImageUnscaled(INFO_BITMAP, imageBounds);
            }
        }

        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            var modelNode = node.View.GetModelNode(node);
            // Only remote alarm class nodes can carry tooltips; any other model node never gets
            // the icon or the extra width.
            return modelNode is RemoteAlarmClassTreeTableNode && ((RemoteAlarmClassTreeTableNode)modelNode).GetToolTipText(nColumnIndex) != null;
        }


        #region ITreeTableViewRenderer Members

        /// @copydoc ITreeTableViewRenderer::RendererType
        /// <value>The constant "RemoteAlarmsColouredLabel".</value>
        public new string RendererType
        {
            get
            {
                // The hidden member returns a value distinct from the base renderer's type name,
                // so the serialized form can be told apart.
                return "RemoteAlarmsColouredLabel";
            }
        }

        /// @copydoc ITreeTableViewRenderer::GetSerializedRepresentation
        /// <remarks>The "Label" key contains the string representation of the node's value. The "ForeColor" key contains a string
        /// representation of the html hexcode for the used brush.</remarks>
        public new Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            return new Dictionary<string, string>()
            {
                { "Label", GetStringRepresentation(node, nColumnIndex) },
                { "ForeColor", string.Format("#{0:X6}", ((SolidBrush)GetForeColorBrush(node, nColumnIndex)).Color.ToArgb()&0x00FFFFFF) }
            };
        }

        #endregion
    }
}
