/*
 * Declares what a dialog must expose: its form, a button, user name and password text boxes, and a
 * subject string.
 */
namespace PELTELOR.ElreVia.UserManagementUI
{
    interface IPasswordManagerHost
    {
        System.Windows.Forms.Form Dialog { get; }
		System.Windows.Forms.Button PasswordManagerButton { get; }
        System.Windows.Forms.TextBox UserNameTextBox { get; }
        System.Windows.Forms.TextBox PasswordTextBox { get; }
        string Subject { get; }
    }
}
