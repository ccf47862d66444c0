/*
 * Draws download server rows in the server list. A null or empty URL cell shows the prompt for
 * entering a new server, and URL cells that are empty or belong to a deactivated server are drawn
 * in italics.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceRepository
{
    using Controls.Controls;

    /// <summary>
    /// Provides a renderer for <see cref="LabelTreeTableView"/> that renders instances of <see cref="DownloadUrlNode"/>.
    /// </summary>
    internal class DownloadUrlLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Read once during type initialization and reused for every empty cell.
        /// </summary>
        static private string ENTER_NEW_DOWNLOAD_SERVER_HERE = Strings.DeviceDownloadEnterNewDownloadServerHere;

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public DownloadUrlLabelTreeTableViewRenderer()
            : base(true)
        {
        }

        /// <inheritdoc/>
        protected override string ConvertToString(object value)
        {
            if (value == null || value is string && ((string)value).Length == 0)
            {
                return ENTER_NEW_DOWNLOAD_SERVER_HERE;
            }
            else
            {
                return value.ToString();
            }
        }

        /// <inheritdoc/>
        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            DownloadUrlNode urlNode = node.View.GetModelNode(node) as DownloadUrlNode;

            // Only the URL column of DownloadUrlNode rows can be italic; all other rows and
            // columns stay regular.
            if (urlNode != null && nColumnIndex == DownloadUrlNode.COL_URL)
            {
                if (urlNode.Url.Length == 0 || !urlNode.Activated)
                {
                    return FontStyle.Italic;
                }
            }

            return FontStyle.Regular;
        }
    }
}
