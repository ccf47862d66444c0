/*
 * Edits a color cell of a tree table view together with its alpha channel, using the options of
 * ColorTreeTableViewEditor (named colors, a fixed color list, an empty color, an immediate
 * dialog). BeginEdit either opens a ColorDialog at once, or returns a panel holding a ColorPicker,
 * a ColorAlphaControl and, when no fixed color list is set, a "..." button. AcceptEdit reads the
 * panel back by child index, so it depends on the order in which BeginEdit adds the controls. It
 * combines the picker's RGB with the alpha value into a Color or a named color. In dialog mode the
 * chosen color goes straight to the model node, and AcceptEdit returns null.
 */
using ColorAlphaControl = PELTELOR.ElreVia.Controls.Controls.ColorAlphaControl;
using ColorPicker = PELTELOR.ElreVia.Controls.Controls.ColorPicker;
using NamedColorHelper = PELTELOR.ElreVia.Controls.Controls.NamedColorHelper;
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
    /// <summary>
    /// Color editor that additionally allows editing the alpha channel
    /// </summary>
    public class ColorAndAlphaTreeTableViewEditor : ColorTreeTableViewEditor
    {
        /// <summary>
        /// Shared instance built with the default constructor and returned by the ColorEditor
        /// property.
        /// </summary>
        private static ColorAndAlphaTreeTableViewEditor s_colorEditor = new ColorAndAlphaTreeTableViewEditor();

        #region Constructors
        /// <summary>
        /// Each constructor passes its options to the base editor unchanged; this class keeps no
        /// per-instance state of its own.
        /// </summary>
        public ColorAndAlphaTreeTableViewEditor() : base() { }
        public ColorAndAlphaTreeTableViewEditor(bool bAllowAdditionalColors) : base(bAllowAdditionalColors) { }
        public ColorAndAlphaTreeTableViewEditor(bool bAllowAdditionalColors, bool bAllowEmptyColor) : base(bAllowAdditionalColors, bAllowEmptyColor) { }
        public ColorAndAlphaTreeTableViewEditor(object[][] namedColors, bool bAllowAdditionalColors) : base(namedColors, bAllowAdditionalColors) { }
        public ColorAndAlphaTreeTableViewEditor(bool bAllowAdditionalColors, bool bAllowEmptyColor, bool bUseColorDialogImmediately) : base(bAllowAdditionalColors, bAllowEmptyColor, bUseColorDialogImmediately) { }
        #endregion

        #region ITreeTableViewEditor Members
        public override Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null) throw new ArgumentNullException("node");

            ITreeTableView view = node.View;
            if (view == null) throw new ArgumentException("The node is not associated with a view.");

            NodeIndexCellData ndData = new NodeIndexCellData(node, nColumnIndex);

            // In dialog mode no in-cell control is built: the dialog is shown at once and
            // execution reaches the final return null.
            if (UseColorDialogImmediately)
            {
                ShowColorDialog(view, ndData);
            }
            else
            {
                var alignment = view.Columns2[nColumnIndex].TextAlign;
                Rectangle nodeBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
                // Unchanged copy of the cell rectangle. nodeBounds is shrunk and moved to the
                // origin below, and the alpha control's x position is taken from this copy.
                Rectangle workingBounds = nodeBounds;
                Panel panel = new Panel();

                ColorPicker picker;
                // NamedColors takes precedence over Colors, then AllowEmptyColor; only when none
                // applies is the default picker used.
                if (NamedColors != null)
                    picker = new ColorPicker(NamedColors, AllowAdditionalColors);
                else
                    if (Colors != null)
                        picker = new ColorPicker(Colors);
                    else
                        if (AllowEmptyColor)
                            picker = new ColorPicker(true, AllowEmptyColor);
                        else
                            picker = new ColorPicker();

                // Create the button before resizing the ColorPicker to avoid graphical drawing issues
                int buttonWidth = (int)(view.Font.SizeInPoints * 3f);

                // Make the alpha control half the width of the cell
                int alphaWidth = (nodeBounds.Width / 2);

                // Allow a little more height
                nodeBounds.Height = nodeBounds.Height + 2;
                panel.Bounds = nodeBounds;
                Button button = null;
                if (Colors == null)
                {
                    string stDialogButtonText = "...";
                    button = new Button();
                    button.FlatStyle = FlatStyle.System;
                    button.Text = stDialogButtonText;
                    button.Size = new Size(buttonWidth, nodeBounds.Height);
                    // Example: a cell 200 wide with an 8.25 pt font gives buttonWidth (int)24.75 =
                    // 24 and alphaWidth 100. The button sits at x = 200 - 24 - 100 = 76, the
                    // picker covers 0..76, and the alpha control starts at x = 100.
                    button.Location = new Point(nodeBounds.Width - buttonWidth - alphaWidth, 0);
                    button.Font = view.Font;
                    button.Tag = ndData;
                    button.Click += new EventHandler(OnButtonClick);
                    // Decrement the picker width by the alpha and button width
                    nodeBounds.Width = nodeBounds.Width - buttonWidth - alphaWidth;
                }
                
                // Resize to reserve space for alpha control and button
                nodeBounds.Location = Point.Empty;
                picker.Bounds = nodeBounds;

                object valueObj = node.CellValues[nColumnIndex];

                // A value that is neither a Color nor a named color leaves this as an opaque
                // color, whose alpha of 255 becomes the initial alpha.
                Color alphaBoundColor = Color.FromArgb(255, 0, 0, 0);
                if (valueObj is Color)
                {
                    Color value = (Color)valueObj;
                    alphaBoundColor = value;
                    // The picker gets the RGB only, with alpha forced to 255, while the original
                    // alpha stays in alphaBoundColor for the alpha control.
                    Color csharpColor = Color.FromArgb(value.R, value.G, value.B);
                    picker.Color = csharpColor;
                }
                else if (NamedColorHelper.IsNamedColor(valueObj))
                {
                    picker.SelectedNamedColor = (object[])valueObj;
                    // For a named color, the initial alpha is whatever alpha picker.Color reports
                    // after the selection.
                    alphaBoundColor = picker.Color;
                }

                // Create the ColorAlphaControl using new positional info and position
                ColorAlphaControl _alphaControl = new ColorAlphaControl();
                // Place the alpha control at the right edge of the cell
                var alphaPos = new Point(workingBounds.Width - alphaWidth, 0);
                // The height includes the extra 2 pixels added to nodeBounds, so the alpha control
                // matches the picker's height.
                var alphaSize = new Size(alphaWidth, nodeBounds.Height);
                Rectangle alphaBounds = new Rectangle(alphaPos, alphaSize);
                _alphaControl.Initialize(alphaBounds, Convert.ToInt32(alphaBoundColor.A), picker.Color);

                // Holds the type of the original cell value, or null when the cell was empty.
                picker.Tag = valueObj != null ? valueObj.GetType() : null;
                // Add order fixes the child indexes AcceptEdit reads: picker at 0, alpha control
                // at 1, then the optional button.
                panel.Controls.Add(picker);
                panel.Controls.Add(_alphaControl);
                if (Colors == null)
                {
                    panel.Controls.Add(button);
                }

                return panel;

            }

            return null;
        }

        public override object AcceptEdit(ITreeTableViewNode node,
                                 Control control)
        {
            // In dialog mode the value was already written by ShowColorDialog, so there is nothing
            // to accept.
            if (UseColorDialogImmediately) return null;

            // Default alpha to opaque
            int alphaValue = 255;

            // The ColorAlphaControl will be the second control in the panel
            if (control.Controls.Count > 1 && control.Controls[1] is ColorAlphaControl)
            {
                ColorAlphaControl _colorAlphaControl = (ColorAlphaControl)control.Controls[1];
                alphaValue = _colorAlphaControl.Value;
            }

            // If child 0 is not a ColorPicker, the method falls through and returns null.
            ColorPicker picker = control.Controls[0] as ColorPicker;
            // Color.FromArgb(int, Color) keeps the RGB and replaces the alpha. For example, alpha
            // 128 with a red picker color gives ARGB (128, 255, 0, 0).
            if (picker != null)
            {
                if (NamedColors != null)
                {
                    object[] namedColor = picker.SelectedNamedColor;
                    // With named colors configured but none selected, the method returns null
                    // instead of a plain Color. Elements 1 and 2 of the selected entry are reused
                    // as strings in the new named color.
                    if (namedColor != null)
                    {
                        // Apply alpha to named color
                        return NamedColorHelper.CreateNamedColor(Color.FromArgb(alphaValue, picker.Color), (string)namedColor[1], (string)namedColor[2]);
                    }
                }
                else
                {
                    // Apply alpha to color
                    return Color.FromArgb(alphaValue, picker.Color);
                }
            }
            return null;
        }

        public override bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Shared editor instance with default options.
        /// </summary>
        public static ITreeTableViewEditor ColorEditor
        {
            get { return s_colorEditor; }
        }

        /// <summary>
        /// Dialog mode: seeds a ColorDialog from the cell value, ends the in-cell edit, and writes
        /// the result through the model node instead of through AcceptEdit.
        /// </summary>
        private void ShowColorDialog(ITreeTableView view, NodeIndexCellData data)
        {
            ColorDialog dlg = new ColorDialog();
            if (CustomColors != null)
                dlg.CustomColors = CustomColors;

            // The model node is looked up before EndEdit, because the result is written to it
            // after the dialog closes.
            ITreeTableNode modelNode = view.GetModelNode(data.Node);
            if (modelNode == null) throw new ArgumentException("The node is not associated to a model node.");

            object value = data.Node.CellValues[data.ColumnIndex];
            // A value that is neither a Color nor a named color leaves the dialog at its own
            // default color.
            if (value is Color)
                dlg.Color = (Color)value;
            else if (NamedColorHelper.IsNamedColor(value))
                dlg.Color = NamedColorHelper.GetColor((object[])value);

            data.Node.EndEdit(data.ColumnIndex, true);

            DialogResult result = dlg.ShowDialog(view);
            // Custom colors are kept on the editor after OK and Cancel alike, so the next dialog
            // starts with them.
            CustomColors = dlg.CustomColors;

            // OnDialogClosed is called whatever the dialog result, but only for model nodes
            // implementing IPropertyNode5.
            IPropertyNode5 propertyNode = modelNode as IPropertyNode5;
            if (propertyNode != null)
                propertyNode.OnDialogClosed();

            if (result == DialogResult.OK)
            {
                // Only an OK result changes the cell value.
                modelNode.SetValue(data.ColumnIndex, dlg.Color);
            }
        }
    }
}
