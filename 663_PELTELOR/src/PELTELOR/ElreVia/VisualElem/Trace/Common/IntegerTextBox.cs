/*
 * A text box that filters key presses in its own KeyDown handler, letting through only digits,
 * Back, Delete, the caret keys Left, Right, Home and End, and the minus keys when
 * AllowNegativeValues is set.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    #region IntegerTextBox

    /// <summary>
    /// TextBox displaying integral numbers only.
    /// </summary>
    public class IntegerTextBox : TextBox
    {
        bool _bAllowNegativeValues;

        public IntegerTextBox() : base()
        {
            KeyDown += OnKeyDown;
        }

        public bool AllowNegativeValues
        {
            set { _bAllowNegativeValues = value; }
            get { return _bAllowNegativeValues; }
        }

        void OnKeyDown(object sender, KeyEventArgs e)
        {
            bool bAccept = Keys.Back == e.KeyCode || Keys.Left == e.KeyCode || Keys.Right == e.KeyCode || Keys.Home == e.KeyCode || Keys.End == e.KeyCode || Keys.Delete == e.KeyCode;
            if (!bAccept) bAccept = 0x30 <= e.KeyValue && e.KeyValue <= 0x39; // Key board numbers
            if (!bAccept) bAccept = 0x60 <= e.KeyValue && e.KeyValue <= 0x69; // Numpad numbers
            // Minus is tested last, so with negatives off both the main-keyboard and numpad minus
            // fall through to rejection.
            if (!bAccept && _bAllowNegativeValues)
            {
                bAccept = Keys.OemMinus == e.KeyCode || Keys.Subtract == e.KeyCode;  // - sign
            }
            if (!bAccept)
            {
                // SuppressKeyPress stops the KeyPress that would insert the character, so a
                // rejected key never reaches the text.
                e.SuppressKeyPress = true;
                e.Handled = true;
            }
        }
    }

    #endregion
}
