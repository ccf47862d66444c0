using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ELREVIA.LadderObject.Layout.Elements;
using PELTELOR.ELREVIA.LadderObject.Layout.RenderingAttributes;

namespace PELTELOR.ELREVIA.LadderEditor.Controls
{
    /// <summary>
    /// Edits the text of one layout element in place: a text box over the element in the ladder control. Enter (or
    /// leaving the box) hands the text to the editor, which changes the object; Escape drops it. Declared by no part,
    /// written from the ladder control's calls.
    /// </summary>
    internal sealed class InlineEditor
    {
        private readonly LadderControl _control;
        private TextBox _textBox;
        private ILayoutElementBase _element;
        private string _originalText;

        internal InlineEditor(LadderControl control)
        {
            _control = control;
        }

        internal bool IsActive => _textBox != null;

        /// <summary>
        /// Opens the text box at editLocation (control coordinates) with the element's text, or with the typed character
        /// in its place. False for elements that hold no editable text.
        /// </summary>
        internal bool EnterTextEditMode(ILayoutElementBase element, char immediateCharacter, PointF editLocation)
        {
            if (IsActive)
            {
                ExitTextEditMode(true);
            }
            if (element?.Path == null || element.RenderingAttributes.ContainsKey(GraphicalElement.TextElementReadOnly))
            {
                return false;
            }
            string text;
            if (element is IDynamicTextElement dynamicText)
                text = dynamicText.GetContent(_control.CurrentDM);
            else if (element is IStaticTextElement staticText)
                text = string.Join(Environment.NewLine, staticText.Lines);
            else
                return false;

            _element = element;
            _originalText = text;
            float zoom = _control.ZoomHandler?.ZoomFactor ?? 1f;
            _textBox = new TextBox
            {
                Text = immediateCharacter != '\0' ? immediateCharacter.ToString() : text,
                Location = Point.Round(editLocation),
                Width = Math.Max(60, (int)(element.Width * zoom) + 20),
                Font = _control.Font,
                BorderStyle = BorderStyle.FixedSingle
            };
            _textBox.KeyDown += OnKeyDown;
            _textBox.LostFocus += OnLostFocus;
            _control.Controls.Add(_textBox);
            _textBox.Focus();
            _textBox.SelectionStart = _textBox.Text.Length;
            return true;
        }

        /// <summary>Closes the text box; with apply a changed text goes to the editor.</summary>
        internal void ExitTextEditMode(bool apply)
        {
            TextBox textBox = _textBox;
            if (textBox == null)
            {
                return;
            }
            _textBox = null;
            textBox.KeyDown -= OnKeyDown;
            textBox.LostFocus -= OnLostFocus;
            string text = textBox.Text;
            _control.Controls.Remove(textBox);
            textBox.Dispose();
            ILayoutElementBase element = _element;
            _element = null;
            if (apply && text != _originalText)
            {
                _control.LadderEditor.ChangeTextOfItem(text, element.Path, false);
            }
            _control.Focus();
        }

        /// <summary>The caret and selection in the text box while it is open.</summary>
        internal bool GetCurrentSelection(out int position, out int length)
        {
            position = _textBox?.SelectionStart ?? 0;
            length = _textBox?.SelectionLength ?? 0;
            return IsActive;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                ExitTextEditMode(true);
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                ExitTextEditMode(false);
            }
        }

        private void OnLostFocus(object sender, EventArgs e)
        {
            ExitTextEditMode(true);
        }
    }
}
