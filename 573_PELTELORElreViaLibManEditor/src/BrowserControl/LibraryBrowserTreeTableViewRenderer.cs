/*
 * Draws and describes the cells of the library browser tree table. DrawCell fills the background
 * and places the node's icon, then hands text drawing to the model node's own DrawCell, with the
 * call chosen by node type. The other members report preferred width, plain text and a key-value
 * serialization of a cell. The shared static string format and the insert-mode flag are the only
 * state.
 */
using System;
using ImageConverterHelper = PELTELOR.ElreVia.UtilitiesContrib.ImageConverterHelper;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.BrowserControl
{
    /// <summary>
    /// TreeTableViewRenderer for the LibraryBrowser
    /// </summary>
    internal class LibraryBrowserTreeTableViewRenderer : ITreeTableViewRenderer3
    {
        /// <summary>
        /// One format for all drawing and measuring: single line, trailing spaces measured,
        /// ellipsis when text is cut, vertically centred, and no hotkey prefix handling of '&amp;'.
        /// </summary>
        static readonly StringFormat STRING_FORMAT
                = new StringFormat(StringFormat.GenericTypographic)
                      {
                          Alignment = StringAlignment.Near,
                          FormatFlags =
                                  StringFormatFlags.MeasureTrailingSpaces |
                                   StringFormatFlags.NoWrap,
                          HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None,
                          LineAlignment = StringAlignment.Center,
                          Trimming = StringTrimming.EllipsisCharacter
                      };

        private readonly bool _bInsertMode;


        public LibraryBrowserTreeTableViewRenderer(bool bInsertMode)
        {
            _bInsertMode = bInsertMode;
        }


        #region Implementation of ITreeTableViewRenderer
        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null) throw new ArgumentNullException("node");
            if (g == null) throw new ArgumentNullException("g");

            var view = node.View;
            if (view == null) throw new ArgumentException("The node is not associated with a view.");
            var ttn = view.GetModelNode(node);

            // Get bounds of cell
            var bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.None);
            // Leaves a 2-pixel left margin inside the cell.
            bounds.X += 2;
            bounds.Width -= 2;

            // Background
            var brush = _bInsertMode ? node.Parent != null && node.Parent.Selected ? Brushes.LightYellow : Brushes.Transparent : Brushes.Transparent;
            g.FillRectangle(brush, bounds);

            var icon = (ttn as AbstractLibraryNode)?.Icon;
            var dy = 0;

            // Icon
            if (icon != null)
            {
                // Smaller icons are centred vertically: a 20-pixel cell and a 16-pixel icon give
                // dy 2. Y is restored afterwards, and the text area starts 4 pixels after the
                // icon.
                if (icon.Height < bounds.Height)
                {
                    dy = (bounds.Height - icon.Height) / 2;
                    bounds.Y += dy;
                }
                g.DrawIcon(icon, bounds.X, bounds.Y);

                bounds.Y -= dy;
                bounds.X += icon.Width + 4;
                bounds.Width -= icon.Width + 4;
            }

            if (ttn is LibraryCategoryNode lcn)
            {
                lcn.DrawCell(view, g, bounds, STRING_FORMAT);
            }
            else if (ttn is LibraryTitleCompanyNode ltcn)
            {
                ltcn.DrawCell(view, g, bounds, STRING_FORMAT);
            }
            else if (ttn is LibraryVersionNode lvn)
            {
                // Version nodes receive the icon offset instead of the string format.
                lvn.DrawCell(view, g, bounds, dy);
            }
            else if (ttn is LibraryTitleVersionCompanyNode ltvcn)
            {
                ltvcn.DrawCell(view, g, bounds, STRING_FORMAT);
            }
        }

        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null) throw new ArgumentNullException("node");
            return node.GetBounds(nColumnIndex, CellBoundsPortion.None);
        }

        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null) throw new ArgumentNullException("node");
            if (g == null) throw new ArgumentNullException("g");

            var view = node.View;
            if (view == null) throw new ArgumentException("The node is not associated with a view.");

            var stValue = (string)node.CellValues[nColumnIndex];

            var width = 0;
            if (stValue != null)
            {
                // Measured width plus one, then enlarged by half with integer division: 100
                // becomes 101, then 151. A null cell value gives 0.
                width = (int)g.MeasureString(stValue, view.Font, -1, STRING_FORMAT).Width + 1;
                width = (3 * width) / 2;
            }
            return width;
        }

        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null) throw new ArgumentNullException("node");

            var value = (string)node.CellValues[nColumnIndex];
            return value;
        }

        /// <summary>
        /// No cell ever requests a tooltip.
        /// </summary>
        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
        #endregion

        #region Implementation of ITreeTableViewRenderer2
        /// <summary>
        /// Identifier reported through RendererType.
        /// </summary>
        private const string RENDERER_TYPE = "LibraryNode";

        public string RendererType
        {
            get { return RENDERER_TYPE; }
        }
        #endregion

        #region Implementation of ITreeTableViewRenderer3
        /// <summary>
        /// Always returns the eight text keys; fields that do not apply to the node type stay
        /// empty, and certificate flags appear as "True" or "False". "Icon" is added only when the
        /// node has one, made from its handle with Bitmap.FromHicon and passed through
        /// ImageConverterHelper.ImageToBase64Sting.
        /// </summary>
        public Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            var dict = new Dictionary<string, string>();

            var view = node.View;
            if (view == null) throw new ArgumentException("The node is not associated with a view.");

            var ttn = view.GetModelNode(node);

            // the node icon
            var icon = (ttn as AbstractLibraryNode)?.Icon;

            // the node text
            var stValue = (string)node.CellValues[nColumnIndex];

            var stCategory = string.Empty;
            var stTitle = string.Empty;
            var stCompany = string.Empty;
            var stVersion = string.Empty;

            var expiredCert = string.Empty;
            var expiredTSACert = string.Empty;
            var untrustedSelfSignedCert = string.Empty;

            if (ttn is LibraryCategoryNode lcn)
            {
                stCategory = lcn.Category;
            }
            else if (ttn is LibraryTitleCompanyNode ltcn)
            {
                stTitle = ltcn.Title;
                stCompany = ltcn.Company;
            }
            else if (ttn is LibraryVersionNode lvn)
            {
                stVersion = lvn.Version;
                expiredCert = lvn.IsCertificateExpired.ToString();
                expiredTSACert = lvn.IsTSACertificateExpired.ToString();
                untrustedSelfSignedCert = lvn.UsesUntrustedSelfSignedCertificate.ToString();
            }
            else if (ttn is LibraryTitleVersionCompanyNode ltvcn)
            {
                stTitle = ltvcn.Title;
                stCompany = ltvcn.Company;
                stVersion = ltvcn.Version;
            }

            dict["DisplayName"] = stValue;
            dict["Category"] = stCategory;
            dict["Title"] = stTitle;
            dict["Company"] = stCompany;
            dict["Version"] = stVersion;
            dict["HasExpiredCertificate"] = expiredCert;
            dict["HasExpiredTSACertificate"] = expiredTSACert;
            dict["HasUntrustedSelfSignedCertificate"] = untrustedSelfSignedCert;
            if (icon != null)
            {
                dict["Icon"] = ImageConverterHelper.ImageToBase64Sting(Bitmap.FromHicon(icon.Handle));
            }

            return dict;
        }
        #endregion Implementation of ITreeTableViewRenderer3
    }
}
