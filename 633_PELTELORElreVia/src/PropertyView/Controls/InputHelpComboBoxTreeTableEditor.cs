using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
    /// <summary>
    /// One suggestion: the Text offered for autocomplete, plus the Tag stored when exactly that
    /// text is accepted. Text must not be null.
    /// </summary>
    public class InputHelpComboBoxTreeTableViewEditorData
    {
        private readonly string _stText;
        private readonly object _tag;


        public InputHelpComboBoxTreeTableViewEditorData(string stText, object tag)
        {
            if (stText == null) throw new ArgumentNullException("stText");
            _stText = stText;
            _tag = tag;
        }


        public string Text
        {
            get { return _stText; }
        }

        public object Tag
        {
            get { return _tag; }
        }
    }


    public class InputHelpComboBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// A unique marker in Tag shows that the caret workaround handlers are still attached. It
        /// is compared by reference only.
        /// </summary>
        private static object s_workaroundMarkerObject = new object();

        private readonly AutoCompleteStringCollection _autoComplete = new AutoCompleteStringCollection();
        /// <summary>
        /// If the same text appears twice, the later Tag wins, while autocomplete lists the text
        /// twice.
        /// </summary>
        private readonly LDictionary<string, object> _dictText2DataMap = new LDictionary<string, object>();


        #region CTor(s)

        public InputHelpComboBoxTreeTableViewEditor(IEnumerable<InputHelpComboBoxTreeTableViewEditorData> inputHelpData)
        {
            if (inputHelpData == null) throw new ArgumentNullException("inputHelpData");

            foreach (InputHelpComboBoxTreeTableViewEditorData itemData in inputHelpData)
            {
                _autoComplete.Add(itemData.Text);
                // The map key is the exact text and comparison is as the dictionary defines it.
                // AcceptEdit finds the Tag only on a full match.
                _dictText2DataMap[itemData.Text] = itemData.Tag;
            }
        }

        #endregion


        #region ITreeTableViewEditor-like methods

        /// <summary>
        /// Begin editing the node
        /// </summary>
        /// <param name="value">The value being edited</param>
        /// <param name="bounds">The bounds of the node to edit</param>
        /// <param name="backColor">The color to be used for the background</param>
        /// <param name="foreColor">The color to be used for the foreground</param>
        /// <param name="font">The font to be used</param>		
        /// <param name="nColumnIndex">The index of the column being edited.</param>
        /// <param name="cImmediate">If non-zero then immediately 
        /// place this character in the editor</param>
        /// <param name="bEditComplete">If set to true in the function 
        /// then editing will be complete and EndEdit will be called - 
        /// this allows the editor to be used to only display text.</param>
        /// <returns>a Control that allows editing the node's contents</returns>
        public virtual Control BeginEdit(object value,
                                Rectangle bounds,
                                Color backColor,
                                Color foreColor,
                                Font font,
                                int nColumnIndex,
                                char cImmediate,
                                ref bool bEditComplete)
        {
            ComboBox combobox = new ComboBox();

            combobox.BackColor = backColor;
            combobox.Bounds = bounds;
            combobox.Font = font;
            combobox.ForeColor = foreColor;
            combobox.IntegralHeight = true;

            combobox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            combobox.AutoCompleteCustomSource = _autoComplete;
            combobox.AutoCompleteSource = AutoCompleteSource.CustomSource;

            foreach (string text in _autoComplete)
                combobox.Items.Add(text);

            if (cImmediate == '\0')
            {
                // A value that is not a string is shown by its string form.
                combobox.SelectedText = Convert.ToString(value);
            }
            else
            {
                // Editing was started by typing a character: start with that character and
                // move the caret behind it on the first key press (see cb_PreviewKeyDown),
                // so that further typed characters are appended instead of inserted in front of it.
                combobox.SelectedText = cImmediate.ToString();
                combobox.Tag = s_workaroundMarkerObject;
                combobox.PreviewKeyDown += cb_PreviewKeyDown;
                combobox.HandleDestroyed += cb_HandleDestroyed;
            }
            return combobox;
        }

        /// <summary>
        /// Accept the edit and return the new value.
        /// </summary>
        /// <remarks>If <see cref="AcceptEdit">AcceptEdit</see> fails to 
        /// convert to the correct value,
        /// then <see cref="System.ArgumentException">ArgumentException</see> should be thrown.</remarks>
        /// <param name="node">The node being edited</param>
        /// <param name="control">The control that the node was edited
        /// with.</param>
        /// <returns>The new value</returns>
        public virtual object AcceptEdit(ITreeTableViewNode node,
                                 Control control)
        {
            object dataObject;
            // Text matching a suggestion is returned as that suggestion's Tag, even if the Tag is
            // null. Any other text is returned unchanged as a string.
            return _dictText2DataMap.TryGetValue(control.Text, out dataObject) ?
                            dataObject : control.Text;
        }
        #endregion

        #region ITreeTableViewEditor Members


        /// <summary>
        /// Begin editing the node
        /// </summary>
        /// <param name="node">The node that is being edited</param>
        /// <param name="nColumnIndex">The index of the column being edited.
        /// </param>
        /// <param name="cImmediate">If non-zero then immediately place 
        /// this character in the editor</param>
        /// <param name="bEditComplete">If set to true in the function 
        /// then editing will be complete and EndEdit will be called - 
        /// this allows the 
        /// editor to be used to only display text.</param>
        /// <returns>a Control that allows editing the node's content</returns>
        /// <exception cref="ArgumentNullException">If node is null</exception>
        /// <exception cref="ArgumentException">If the node is not associated to a view</exception>
        public virtual Control BeginEdit(
            ITreeTableViewNode node,
            int nColumnIndex,
            char cImmediate,
            ref bool bEditComplete)
        {
            if (node == null) throw new ArgumentNullException("node");

            ITreeTableView view = node.View;
            if (view == null) throw new ArgumentException("The node is not associated with a view.");

            // Forwards to the value-based overload using the cell's content bounds and the view's
            // colors and font.
            return BeginEdit(node.CellValues[nColumnIndex],
                                node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel),
                                view.BackColor,
                                view.ForeColor,
                                view.Font,
                                nColumnIndex,
                                cImmediate,
                                ref bEditComplete);
        }

        /// <summary>
        /// One click support
        /// </summary>
        /// <param name="node">The node being edited</param>
        /// <param name="nColumnIndex">The column being edited.</param>
        /// <returns>true to support editing in one click</returns>
        public bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
        #endregion

        // Unregister the workaround handlers if the control is destroyed before a key was pressed.
        private void cb_HandleDestroyed(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            // The handlers are removed only while the workaround is pending. Once a key press has
            // cleared the Tag they are already gone.
            if (ReferenceEquals(cb.Tag, s_workaroundMarkerObject))
            {
                cb.HandleDestroyed -= cb_HandleDestroyed;
                cb.PreviewKeyDown -= cb_PreviewKeyDown;
            }
        }

        // Move the caret behind the initially typed character and finish the workaround.
        private void cb_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            // The caret goes to the end of the text and the selection is cleared, so the next
            // character is appended after the one that started editing.
            cb.SelectionStart = cb.Text.Length;
            cb.SelectionLength = 0;
            // Clearing the marker and unhooking both handlers makes this run only once per editor
            // control.
            cb.Tag = null;
            cb.PreviewKeyDown -= cb_PreviewKeyDown;
            cb.HandleDestroyed -= cb_HandleDestroyed;
        }

    }
}
