using System.Windows.Forms;

namespace PELTELOR.ElreVia.TrendRecordingEditors.TrendStorage
{
    /// <summary>
    /// This class only accepts 0-9 keys as input
    /// </summary>
    public class IntegerTextBox : TextBox
    {
        public IntegerTextBox() : base()
        {
            // Only KeyDown is filtered. SuppressKeyPress stops the matching KeyPress, so a
            // rejected character never reaches the text.
            KeyDown += OnKeyDown;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Editing and caret keys stay allowed so typed digits can still be corrected.
            bool bValid = (Keys.Back == e.KeyCode || Keys.Left == e.KeyCode||
                           Keys.Right == e.KeyCode || Keys.Home == e.KeyCode ||
                           Keys.End == e.KeyCode || Keys.Delete == e.KeyCode);

            // numeric keys
            if (!bValid)
            {
                bValid = ((48 <= e.KeyValue) && (57 >= e.KeyValue));
            }

            // numpad keys
            if (!bValid)
            {
                bValid = ((96 <= e.KeyValue) && (105 >= e.KeyValue));
            }

            if (!bValid)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
            }
        }

    }
}
