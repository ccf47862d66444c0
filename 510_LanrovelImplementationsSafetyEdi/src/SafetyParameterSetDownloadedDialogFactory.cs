namespace Lanrovel.Implementations.SafetyEditorController
{
    using System.Windows.Forms;
    using System.Windows.Input;

    /// <summary>
    /// Offers, after a successful safety parameter set download, to save the parameter set in the device
    /// with the given command.
    /// </summary>
    internal static class SafetyParameterSetDownloadedDialogFactory
    {
        public static DialogResult CreateDialog(ICommand saveCommand)
        {
            var answer = MessageBox.Show("The safety parameter set was downloaded. Save the parameter set in the device now?", "Safety parameter set", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (answer == DialogResult.Yes && saveCommand.CanExecute(null))
            {
                saveCommand.Execute(null);
            }

            return answer;
        }
    }
}
