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
            // KeyDown lets only digit, numpad and editing keys through. KeyPress then drops a typed
            // character that is no digit: a shifted digit key gives a symbol on most layouts and the
            // digit on others.
            KeyDown += OnKeyDown;
            KeyPress += OnKeyPress;
        }

        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = !char.IsControl(e.KeyChar) && (e.KeyChar < '0' || e.KeyChar > '9');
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
