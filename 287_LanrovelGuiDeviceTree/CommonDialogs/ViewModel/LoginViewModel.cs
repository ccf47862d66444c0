namespace Lanrovel.Wpf.CommonDialogs.ViewModel
{
    /// <summary>
    /// The data of the login dialog: a prompt, the user name and password entered, and whether the
    /// device was skipped. Skip is offered only where the caller allows it; HideSkip and HideCancel
    /// hide those buttons.
    /// </summary>
    public class LoginViewModel
    {
        public LoginViewModel(string text, bool allowSkip = false)
        {
            this.Text = text;
            this.AllowSkip = allowSkip;
        }

        public string Text { get; }

        public bool AllowSkip { get; }

        public bool HideSkip { get; set; }

        public bool HideCancel { get; set; }

        public bool ShowSkip => this.AllowSkip && !this.HideSkip;

        public bool ShowCancel => !this.HideCancel;

        public string Username { get; set; }

        public string Password { get; set; }

        public bool SkipDevice { get; set; }

        /// <summary>How the user chose to log in; user name and password unless chosen otherwise.</summary>
        public SelectableLoginMode SelectedLoginMode { get; set; }
    }

    /// <summary>The login kinds the login dialog offers (the identification list reads the choice).</summary>
    public enum SelectableLoginMode
    {
        UsernamePassword,
        Anonymous,
        Basic128Rsa15
    }
}
