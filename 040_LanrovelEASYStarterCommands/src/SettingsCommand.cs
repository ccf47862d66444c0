namespace Lanrovel.EASYStarter.Commands
{
    using System.Windows.Forms;

    using Lanrovel.EASYStarter.Commands.Properties;
    using Lanrovel.EASYStarter.Gui;

    /// <summary>Command to open EASYStarter  settings form</summary>
    public class SettingsCommand : CommandBase
    {
        /// <summary>
        /// Gets the display text.
        /// </summary>
        public override string Text
        {
            get { return Resources.Settings; }
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        public override string Tooltip
        {
            get { return Resources.SettingsTooltip; }
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Execute(object parameter)
        {
            using (var settingsForm = new SettingsForm())
            {
                settingsForm.ShowDialog(MainForm);
            }
        }

        /// <summary>Determines if the command can execute.</summary>
        /// <param name="parameter">The command parameter.</param>
        /// <returns><c>true</c> if the command can execute, otherwise <c>false</c>.</returns>
        public override bool CanExecute(object parameter)
        {
            // Settings are available at all times, even in view-only mode and with nothing
            // selected.
            return true;
        }
    }
}
