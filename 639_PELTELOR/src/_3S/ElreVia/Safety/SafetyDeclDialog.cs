// Written from its callers (no part holds it): the dialog in which the auto-declaration of a safety editor offers a
// declaration (scope, name, type, initial value, comment) for the user to adjust before it is inserted.
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// A fixed-border dialog with no minimize or maximize button; callers read the five edited
    /// values through the properties below after it closes.
    /// </summary>
    public class SafetyDeclDialog : Form
    {
        private readonly TextBox _textScope = new TextBox();
        private readonly TextBox _textName = new TextBox();
        private readonly TextBox _textType = new TextBox();
        private readonly TextBox _textInitialValue = new TextBox();
        private readonly TextBox _textComment = new TextBox();

        public SafetyDeclDialog(string stScope, string stName, string stType, string stInitialValue, string stComment,
            IObject pouObject, ISafetyDeclarationEditor declarationEditor)
        {
            Text = StringsSafety.Decl;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            // The panel has two columns, so each AddRow call fills one row with a label and its
            // text box, and the two buttons added afterwards share the last row, with OK on the
            // left.
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            AddRow(layout, StringsSafety.DeclHeaderScope, _textScope, stScope);
            AddRow(layout, StringsSafety.DeclHeaderName, _textName, stName);
            AddRow(layout, StringsSafety.DeclHeaderType, _textType, stType);
            AddRow(layout, StringsSafety.DeclHeaderInitVal, _textInitialValue, stInitialValue);
            AddRow(layout, StringsSafety.DeclHeaderComment, _textComment, stComment);
            // Each button's DialogResult closes the form with that result when it is shown
            // modally, so no click handlers are needed.
            Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            layout.Controls.Add(buttonOk);
            layout.Controls.Add(buttonCancel);
            // Enter triggers OK and Escape triggers Cancel.
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            Controls.Add(layout);
            AutoSize = true;
        }

        private static void AddRow(TableLayoutPanel layout, string stLabel, TextBox textBox, string stValue)
        {
            layout.Controls.Add(new Label { Text = stLabel, AutoSize = true });
            // A null argument shows as an empty box, so the properties below never return null.
            textBox.Text = stValue ?? string.Empty;
            // Every box gets the same 240-pixel width, which sets the width of the second column.
            textBox.Width = 240;
            layout.Controls.Add(textBox);
        }

        public string VarScope { get { return _textScope.Text; } }

        /// <summary>
        /// Name and type are trimmed of leading and trailing whitespace, while scope, initial value
        /// and comment come back exactly as typed.
        /// </summary>
        public string VarName { get { return _textName.Text.Trim(); } }

        public string VarType { get { return _textType.Text.Trim(); } }

        public string InitialValue { get { return _textInitialValue.Text; } }

        public string VarComment { get { return _textComment.Text; } }
    }
}
