/*
 * Tree-table cell renderer that draws top-level rows, those without a parent, in bold and all
 * other rows in the base style.
 */
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    public class DeviceNetConnectionRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Shared instance without path ellipses, used by all three columns of the connection
        /// selection tree.
        /// </summary>
        public static ITreeTableViewRenderer NormalString { get; } = new DeviceNetConnectionRenderer(false);

        public DeviceNetConnectionRenderer(bool bPathEllipses)
          : base(bPathEllipses)
        {
        }

        protected override System.Drawing.FontStyle GetFontStyle(ITreeTableViewNode viewNode, int nColumnIndex)
        {
			TreeTableViewNode node = viewNode as TreeTableViewNode;
            if (node != null)
            {
                if (node.Parent == null)
                {
                    return base.GetFontStyle(node, nColumnIndex) | System.Drawing.FontStyle.Bold;
                }
            }
            return base.GetFontStyle(node, nColumnIndex);
        }
    }
}
