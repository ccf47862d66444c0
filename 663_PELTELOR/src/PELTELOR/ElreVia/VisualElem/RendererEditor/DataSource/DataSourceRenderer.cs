/*
 * Draws a data-source property cell as an icon followed by the value text, shortened with an
 * ellipsis so that it fits the cell. An empty value is shown as the local application, with the
 * application icon and localized text, matching the first entry of the data source editor's list.
 * A null value draws nothing. The editable area and the preferred width are both the full cell
 * bounds.
 */
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.DataSource
{
    internal sealed class DataSourceRenderer : IPropertyViewRenderer
    {
        private Icon _iconDataSource, _iconAplication;

        internal DataSourceRenderer(Icon icon)
        {
            _iconDataSource = icon;
            _iconAplication = ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ApplicationSmall.ico");
        }

        #region IPropertyViewRenderer Members

        public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            if (null != nodeDescription.Value)
            {
                // draw the value
                // show the string representation
                string stValue = GetStringRepresentation(nodeDescription, nColumnIndex);
                // Text frame starts as the full cell and is narrowed below once the icon width is
                // known.
                Rectangle textFrame = nodeDescription.Bounds;

                Icon icon = _iconDataSource;
                if (string.IsNullOrEmpty(stValue))
                {
                    icon = _iconAplication;
                    stValue = Strings.LocalApplication_Text;
                }

                // draw the icon
                Rectangle rectImage = nodeDescription.Bounds;
                // The icon sits one pixel in from the top-left corner; the text starts two pixels
                // after the icon and two below the top. Example: bounds X 10 with a 16 pixel icon
                // puts the icon at X 11, the text at X 28, and the text width shrinks by 18.
                rectImage.X += 1;
                rectImage.Y += 1;
                rectImage.Width = icon.Width;
                rectImage.Height = icon.Height;

                g.DrawIcon(icon, rectImage);
                textFrame.X += icon.Width + 2;
                textFrame.Y += 2;
                textFrame.Width -= (icon.Width + 2);

                // Truncation is measured against the width left after the icon.
                stValue = GetTruncatedText(stValue, textFrame.Width, nodeDescription.Font);
                g.DrawString(stValue, nodeDescription.Font, new SolidBrush(nodeDescription.ForeColor), textFrame);
            }
        }

        public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds;
        }

        public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds.Width;
        }

        public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            if (null == nodeDescription.Value)
            {
                return string.Empty;
            }
            // Any non-null value is shown through its ToString.
            return ((object)nodeDescription.Value).ToString();
        }

        #endregion

        /// <summary>
        /// Returns the text unchanged if it fits. Otherwise it appends "..." and removes the
        /// character just before the ellipsis one at a time, re-measuring after each removal, until
        /// the result fits or only "..." remains. For example, "Archive" may become "Archiv..." or
        /// "Archi...", whichever fits first.
        /// </summary>
        private string GetTruncatedText(string stText, int iColWidth, Font font)
        {
            Size sizeDrawString = TextRenderer.MeasureText(stText, font);
            if (sizeDrawString.Width > iColWidth)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(stText).Append("...");
                // The index always points at the last original character still present, because
                // the ellipsis stays at the end.
                for (int i = stText.Length - 1; sizeDrawString.Width > iColWidth && i >= 0; i--)
                {
                    builder.Remove(i, 1);
                    stText = builder.ToString();
                    sizeDrawString = TextRenderer.MeasureText(stText, font);
                }
            }
            return stText;
        }
    }
}
