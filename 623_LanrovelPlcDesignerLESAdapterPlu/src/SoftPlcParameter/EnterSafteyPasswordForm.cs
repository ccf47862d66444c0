/*
 * Dialog that asks for a password twice and exposes the first entry through Password. Each text
 * change in either box re-evaluates IsValid to enable or disable OK. The checkbox switches masking
 * for both boxes together.
 */
using System;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.SoftPlcParameter
{
    public partial class EnterSafteyPasswordForm : Form
    {
        public EnterSafteyPasswordForm()
        {
            InitializeComponent();
        }

        public string Password { get { return this.tbPassword.Text; } }


        private void tbPassword_TextChanged(object sender, EventArgs e)
        {
            btOk.Enabled = IsValid();
        }

        private void tbConfirmPassword_TextChanged(object sender, EventArgs e)
        {
            btOk.Enabled = IsValid();
        }

        private bool IsValid()
        {
            // An empty password is never valid, even when both boxes are empty and therefore
            // equal.
            if (tbPassword.Text.Length == 0)
                return false;

            return tbPassword.Text == tbConfirmPassword.Text;
        }

        private void chShowPassword_CheckedChanged(object sender, EventArgs e)
        {
            // A password character of (char)0 turns masking off, so the text shows in plain form.
            tbPassword.PasswordChar = chShowPassword.Checked ? (char)0 : '*';
            tbConfirmPassword.PasswordChar = tbPassword.PasswordChar;
        }
    }
}
