using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;

namespace Lanrovel.AddIn.Device8400.FunctionExtensions.Export
{
    /// <summary>
    /// Asks for the named safety password before safety data is exported (declared by no part; written, plain, from
    /// the data export that opens it): OK closes the form only when the typed password, calculated as the safety
    /// manager stores it, equals the stored bytes; Cancel gives up.
    /// </summary>
    public class PasswordForm : Form
    {
        private readonly byte[] password;
        private readonly TextBox textBoxPassword = new TextBox { UseSystemPasswordChar = true, Width = 200 };
        private readonly Label labelWrong = new Label { Text = "The password is wrong.", AutoSize = true, Visible = false };

        public PasswordForm(string name, byte[] password)
        {
            this.password = password;
            Text = name;
            AutoSize = true;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            var buttonOk = new Button { Text = "OK" };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            var layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill };
            layout.Controls.Add(new Label { Text = name, AutoSize = true }, 0, 0);
            layout.Controls.Add(textBoxPassword, 1, 0);
            layout.Controls.Add(labelWrong, 1, 1);
            layout.Controls.Add(buttonOk, 0, 2);
            layout.Controls.Add(buttonCancel, 1, 2);
            Controls.Add(layout);
            buttonOk.Click += (sender, args) =>
            {
                labelWrong.Visible = !IsPasswordCorrect(textBoxPassword.Text);
                if (!labelWrong.Visible)
                {
                    DialogResult = DialogResult.OK;
                }
            };
        }

        /// <summary>Tells whether the text is the stored password; without a stored password any text is.</summary>
        public bool IsPasswordCorrect(string text)
        {
            return password == null || (SystemManager.GetService<ISafetyManager>().CalculateSafetyPassword(text) ?? new byte[0]).SequenceEqual(password);
        }
    }
}
