/*
 * Edits a Font cell either as text converted by a TypeConverter, or through a FontDialog opened by
 * a "..." button. BeginEdit builds a panel with a TextBox (child 0) and the button (child 1). The
 * TextBox Tag remembers the original value's type, which AcceptEdit uses to turn the text back
 * into an object. The button handler ends the cell edit, shows the dialog preset with the cell's
 * font, and writes the chosen font to the model node on OK. ConvertToString and ConvertFromString
 * are virtual, so derived editors can change the text form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.PropertyView2;
using System.ComponentModel;


namespace PELTELOR.ElreVia.PropertyView.Controls
{
    public class FontTreeTableViewEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// Shared instance returned by the FontEditor property.
        /// </summary>
        private static FontTreeTableViewEditor s_fontEditor = new FontTreeTableViewEditor();


        #region ITreeTableViewEditor Members

        public Control BeginEdit(ITreeTableViewNode node,
                                 int nColumnIndex,
                                 char cImmediate,
                                 ref bool bEditComplete)
        {
            if (node == null) throw new ArgumentNullException("node");

            ITreeTableView view = node.View;
            if (view == null) throw new ArgumentException("The node is not associated with a view.");

            NodeIndexCellData ndData = new NodeIndexCellData(node, nColumnIndex);

            object value = node.CellValues[nColumnIndex];

            HorizontalAlignment ha = view.Columns2[nColumnIndex].TextAlign;

            Rectangle nodeBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
            Panel panel = new Panel();
            TextBox textControl = new TextBox();
            Button button = new Button();

            panel.Bounds = nodeBounds;
            string stDialogButtonText = "...";
            // Three times the font size in points, truncated; an 8.25 pt font gives a 24 pixel
            // button.
            int buttonWidth = (int)(view.Font.SizeInPoints * 3.0f);
            button.FlatStyle = FlatStyle.System;
            button.Text = stDialogButtonText;
            button.Size = new Size(buttonWidth, nodeBounds.Height);
            button.Location = new Point(nodeBounds.Width - buttonWidth, 0);
            button.Font = view.Font;
            button.Tag = ndData;
            button.Click += new EventHandler(OnFontButtonClick);

            nodeBounds.Width -= buttonWidth;

            textControl.AutoSize = false;
            textControl.BackColor = view.BackColor;
            textControl.BorderStyle = BorderStyle.FixedSingle;
            textControl.Size = new Size(nodeBounds.Width, nodeBounds.Height);
            textControl.Location = Point.Empty;
            textControl.Font = view.Font;
            textControl.ForeColor = view.ForeColor;
            // When editing starts with a typed character, the text is just that character, and the
            // caret is placed after it below.
            textControl.Text = cImmediate == '\0' ? ConvertToString(value) : cImmediate.ToString();
            textControl.TextAlign = ha;
            // A null value leaves the Tag null, which makes AcceptEdit fall back to Font.
            textControl.Tag = value != null ? value.GetType() : null;

            if (cImmediate == '\0')
                textControl.SelectAll();
            else
                textControl.Select(1, 0);

            panel.Controls.Add(textControl);
            panel.Controls.Add(button);

            return panel;
        }

        private void OnFontButtonClick(object sender, EventArgs e)
        {
            Button button = (sender as Button);

            FontDialog dlg = new FontDialog();
            dlg.ShowColor = true;
            dlg.ShowEffects = true;

            NodeIndexCellData data = button.Tag as NodeIndexCellData;
            if (data != null)
            {
                ITreeTableView view = data.Node.View;
                if (view == null) throw new ArgumentException("The node is not associated with a view.");
                ITreeTableNode modelNode = view.GetModelNode(data.Node);
                if (modelNode == null) throw new ArgumentException("The node is not associated to a model node.");

                // The cell value must be a Font or null; any other type makes this cast throw.
                dlg.Font = (System.Drawing.Font)data.Node.CellValues[data.ColumnIndex];
                // The edit ends before the dialog opens, so the chosen font reaches the cell
                // through modelNode.SetValue, not AcceptEdit.
                data.Node.EndEdit(data.ColumnIndex, true);

                if (dlg.ShowDialog(view) == DialogResult.OK)
                {
                    // Only the dialog's Font is written back.
                    modelNode.SetValue(data.ColumnIndex, dlg.Font);
                }
            }
        }


        public object AcceptEdit(ITreeTableViewNode node,
                                 Control control)
        {
            // The text is converted back through the TypeConverter of the value's type, or Font.
            Control textControl = control.Controls[0];
            Type type = (textControl.Tag as Type) ?? typeof(System.Drawing.Font);
            // For a Font the standard FontConverter parses text such as "Arial, 9pt". The result
            // is null if the converter cannot read strings.
            return ConvertFromString(textControl.Text, type);
        }

        public bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        #endregion


        public static ITreeTableViewEditor FontEditor
        {
            get { return s_fontEditor; }
        }

        /// <summary>
        /// convert an object to a string using its TypeConverter.
        /// </summary>
        /// <param name="value">The object to convert to string</param>
        protected virtual string ConvertToString(object value)
        {
            if (value != null)
            {
                // The converter is chosen from the value instance. A null value, or one whose
                // converter cannot produce strings, yields null.
                TypeConverter converter = TypeDescriptor.GetConverter(value);
                if ((converter != null) && converter.CanConvertTo(typeof(string)))
                    return converter.ConvertToString(value);
            }
            return null;
        }

        /// <summary>
        /// convert a string to an object using the TypeConverter of the given type.
        /// </summary>
        /// <param name="stText">The string to convert to object</param>
        /// <param name="type">The type of object to return</param>
        protected virtual object ConvertFromString(string stText, Type type)
        {
            if (stText != null)
            {
                // The converter is chosen from the target type, not from any instance.
                TypeConverter converter = TypeDescriptor.GetConverter(type);
                if ((converter != null) && converter.CanConvertFrom(typeof(string)))
                    return converter.ConvertFromString(stText);
            }
            return null;
        }


    }
}
