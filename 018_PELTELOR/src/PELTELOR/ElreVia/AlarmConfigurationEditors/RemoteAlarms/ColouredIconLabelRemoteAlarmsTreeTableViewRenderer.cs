/*
 * Draws a tree table cell as an icon plus a label. The label is red when the cell's model node is
 * flagged Unavailable and uses the view's fore colour otherwise. The same colour decision feeds a
 * string dictionary holding the label, a hex colour and an optional Base64 icon, and RendererType
 * names that form. A shared instance without path ellipses is exposed for the model's name column.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using ImageConverterHelper = PELTELOR.ElreVia.UtilitiesContrib.ImageConverterHelper;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
    class ColouredIconLabelRemoteAlarmsTreeTableViewRenderer : IconLabelTreeTableViewRenderer, ITreeTableViewRenderer3
    {
        public ColouredIconLabelRemoteAlarmsTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }

        public ColouredIconLabelRemoteAlarmsTreeTableViewRenderer(bool bPathEllipses, bool bConsiderReadOnly)
            : base(bPathEllipses, bConsiderReadOnly)
        {
        }

        public static ITreeTableViewRenderer NormalString
        {
            get { return s_normalString; }
        }

        /// <summary>
        /// Assumes every model node in the view derives from AbstractRemoteAlarmsTreeTableNode; any
        /// other node type makes this cast throw. A new brush is created on each call.
        /// </summary>
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            var modelNode = (AbstractRemoteAlarmsTreeTableNode)node.View.GetModelNode(node);
            if (modelNode.Unavailable)
            {
                return new SolidBrush(Color.Red);
            }
            else
            {
                return new SolidBrush(node.View.ForeColor);
            }
        }

        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        public string RendererType => "RemoteAlarmsColouredIconLabel";

        public Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            Dictionary<string, string> dSerialization = new Dictionary<string, string>();
            // A cell that does not hold icon and label data yields an empty dictionary.
            IconLabelTreeTableViewCellData cellData = node.CellValues[nColumnIndex] as IconLabelTreeTableViewCellData;
            if (cellData != null)
            {
                dSerialization["Label"] = GetStringRepresentation(node, nColumnIndex);
                // The alpha byte is masked off and six hex digits are kept. For example, red is
                // ARGB FFFF0000, the mask turns it into FF0000, and the result is "#FF0000". The
                // cast holds because GetForeColorBrush here returns only SolidBrush.
                dSerialization["ForeColor"] = $"#{((SolidBrush)GetForeColorBrush(node, nColumnIndex)).Color.ToArgb() & 0xFFFFFF:X6}";
                if (cellData.Image != null)
                {
                    // Added only when the cell has an image, so readers of the dictionary must
                    // treat "Icon" as optional.
                    dSerialization["Icon"] = ImageConverterHelper.ImageToBase64Sting(cellData.Image);
                }
            }
            return dSerialization;
        }

        /// <summary>
        /// Used by RemoteAlarmsModel for the groups-and-classes column.
        /// </summary>
        static ITreeTableViewRenderer s_normalString = new ColouredIconLabelRemoteAlarmsTreeTableViewRenderer(false);
    }
}
