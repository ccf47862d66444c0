/*
 * Shows import objects in a tree-table view. Each cell can show a checkbox image, then an item
 * image, then text. The renderer measures, edits and draws that layout. The editor lets the user
 * change only the text. An immutable data object holds the image, text and checked state for each
 * cell. The editor passes the original data to the text box through its Tag, so the accepted value
 * keeps its image and checked state. A separate equality comparer treats CopyObject entries as the
 * same when their BaseObjectGuid values match.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProjectOrganizer;
using PELTELOR.ElreVia.GVLEditor;
using PELTELOR.ElreVia.ImplementationEditor;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Drawing.Drawing2D;
using PELTELOR.ElreVia.EditorBase;
using System.Security;
using PELTELOR.ElreVia.UserManagement;

namespace AlleTro.Import_Export_MM {
    internal class ImportObjectNodeRenderer : ITreeTableViewRenderer {
        /// <summary>
        /// This is set once in the constructor. When it is true, each width, editable-area and
        /// drawing calculation reserves IMAGE_CHECKED's width at the left edge of the cell.
        /// </summary>
        private bool _showCheckboxes;
        private static readonly StringFormat STRING_FORMAT;
       
        private static readonly Image IMAGE_CHECKED;
        private static readonly Image IMAGE_UNCHECKED;

        static ImportObjectNodeRenderer () {
            // Text stays on one line without wrapping and is centred vertically. Text that doesn't
            // fit is cut off with an ellipsis, and ampersands appear literally because hotkey
            // prefixes are turned off.
            STRING_FORMAT = new StringFormat(StringFormat.GenericTypographic);
            STRING_FORMAT.Alignment = StringAlignment.Near;
            STRING_FORMAT.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            STRING_FORMAT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            STRING_FORMAT.LineAlignment = StringAlignment.Center;
            STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;
            // Layout uses only IMAGE_CHECKED's size, for both the checked and the unchecked state.
            IMAGE_CHECKED = AlleTro.Properties.Resources.Checked;
            IMAGE_UNCHECKED = AlleTro.Properties.Resources.Unchecked;
        }

        public ImportObjectNodeRenderer(bool showCheckboxes) {
            _showCheckboxes = showCheckboxes;
        }

        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g) {
            if (node == null) {
                throw new ArgumentNullException("node");
            }

            if (g == null) {
                throw new ArgumentNullException("g");
            }

            TreeTableView view = node.View;

            if (view == null) {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // The cell value is expected to be an ImportObjectNodeData, because its Image and Text
            // are read without a null check.
            ImportObjectNodeData data = node.CellValues[nColumnIndex] as ImportObjectNodeData;

            // For example, a 16-pixel image, text measuring 50 pixels and a 13-pixel checkbox give
            // 16 + 4 + 50 + 13 = 83.
            return data.Image.Width + 4 + TextRenderer.MeasureText(data.Text, view.Font).Width +
              (_showCheckboxes ? IMAGE_CHECKED.Width : 0);
        }

        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g) {
            if (node == null) {
                throw new ArgumentNullException("node");
            }

            ImportObjectNodeData data = node.CellValues[nColumnIndex] as ImportObjectNodeData;
            // Starting from the content bounds, this removes the image and its 4-pixel gap, then
            // the checkbox if shown, so the editor covers only the text area.
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
            bounds.X += data.Image.Width + 4;
            bounds.Width -= data.Image.Width + 4;

            bounds.X += (_showCheckboxes ? IMAGE_CHECKED.Width : 0);
            bounds.Width -= (_showCheckboxes ? IMAGE_CHECKED.Width : 0);

            return bounds;
        }

        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g) {
            if (node == null) {
                throw new ArgumentNullException("node");
            }

            if (g == null) {
                throw new ArgumentNullException("g");
            }

            TreeTableView view = node.View;
            if (view == null) {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // If the cell value isn't an ImportObjectNodeData, data is null and nothing is drawn
            // in the cell.
            ImportObjectNodeData data = node.CellValues[nColumnIndex] as ImportObjectNodeData;
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);

            if (data != null) {
                // Draw checkbox.
                if (_showCheckboxes) {
                    // The checkbox is centred vertically. For example, a 20-pixel-high cell and a
                    // 13-pixel image give a top of bounds.Top + 3, because integer division drops
                    // the half pixel.
                    Rectangle imageBounds = new Rectangle(bounds.Left, bounds.Top + (bounds.Height - IMAGE_CHECKED.Height) / 2,
                      IMAGE_CHECKED.Width, IMAGE_CHECKED.Height);
                    g.DrawImageUnscaled(data.Checked ? IMAGE_CHECKED : IMAGE_UNCHECKED, imageBounds);
                    // After each element is drawn, the bounds shrink from the left so the next
                    // element starts to its right.
                    bounds.X += IMAGE_CHECKED.Width; bounds.Width -= IMAGE_CHECKED.Width;
                }

                // Draw image.
                {
                    Rectangle imageBounds = new Rectangle(bounds.Left, bounds.Top + (bounds.Height - data.Image.Height) / 2,
                      data.Image.Width, data.Image.Height);
                    g.DrawImage(data.Image, imageBounds);
                    // When drawing, a 6-pixel gap follows the image. GetPreferredWidth and
                    // GetEditableArea use a 4-pixel gap.
                    bounds.X += data.Image.Width + 6; bounds.Width -= data.Image.Width + 6;
                }

                // Draw text.
                using (Brush brush = new SolidBrush(view.ForeColor)) g.DrawString(data.Text, view.Font, brush, bounds, STRING_FORMAT);
            }
        }

        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex) {
            if (node == null) {
                throw new ArgumentNullException("node");
            }

            ImportObjectNodeData data = node.CellValues[nColumnIndex] as ImportObjectNodeData;

            if (data == null) {
                return String.Empty;
            }

            return data.Text;
        }
    }

    internal class ImportObjectNodeEditor : TextBoxTreeTableViewEditor {

        /// <summary>
        /// This single shared instance has no fields of its own. Each edit's data travels on the
        /// control's Tag.
        /// </summary>
        public static readonly ImportObjectNodeEditor Singleton = new ImportObjectNodeEditor();

        public override System.Windows.Forms.Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete) {
            if (node == null) {
                throw new ArgumentNullException("node");
            }

            ImportObjectNodeData data = node.CellValues[nColumnIndex] as ImportObjectNodeData;
            // The base class creates the edit control. It is then filled with the current text and
            // given the cell data as its Tag, so AcceptEdit can rebuild the value without the
            // node.
            System.Windows.Forms.Control control = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
            control.Text = data.Text;
            control.Tag = data;

            return control;
        }

        /// <summary>
        /// This builds a new ImportObjectNodeData from the edited text, with the image and checked
        /// state copied from the tagged original. The original instance is left unchanged.
        /// </summary>
        public override object AcceptEdit(TreeTableViewNode node, System.Windows.Forms.Control control) {
            if (control == null) {
                throw new ArgumentNullException("control");
            }

            if (!(control.Tag is ImportObjectNodeData)) {
                throw new ArgumentException("Control does not have a valid tag.");
            }

            ImportObjectNodeData data = (ImportObjectNodeData)control.Tag;

            return new ImportObjectNodeData(data.Image, control.Text, data.Checked);
        }
    }

    /// <summary>
    /// All fields are set only in the constructor, so a change to any value is made by creating a
    /// new instance.
    /// </summary>
    internal class ImportObjectNodeData {
        private Image _image;
        private string _stText;
        private bool _bChecked;

        internal ImportObjectNodeData(Image image, string stText, bool bChecked) {
            _image = image;
            _stText = stText;
            _bChecked = bChecked;
        }

        internal Image Image { get { return _image; } }
        internal string Text { get { return _stText; } }
        internal bool Checked { get { return _bChecked; } }
    }

    internal class PSObjectStreamEntryComparer : IEqualityComparer<CopyObject> {

        internal static readonly PSObjectStreamEntryComparer Singleton = new PSObjectStreamEntryComparer();

        /// <summary>
        /// Two null entries count as equal, and one null entry against a non-null one doesn't.
        /// Otherwise, entries are equal only when their BaseObjectGuid values match.
        /// </summary>
        public bool Equals(CopyObject x, CopyObject y) {
            if ((object)x == null) {
                return ((object)y == null);
            }
            if ((object)y == null) {
                return false;
            }
            return x.BaseObjectGuid == y.BaseObjectGuid;
        }

        public int GetHashCode(CopyObject obj) {
            // The hash comes from the same GUID used by Equals, so entries that count as equal
            // give the same hash code in hash-based collections.
            return obj.BaseObjectGuid.GetHashCode();
        }
    }
}
