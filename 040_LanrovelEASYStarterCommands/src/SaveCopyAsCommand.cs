namespace Lanrovel.EASYStarter.Commands
{
    using System.Windows.Forms;

    using Lanrovel.EASYStarter.Commands.Properties;
    using Lanrovel.Model.ProjectManager;

    /// <summary>Save a project with a new file name.</summary>
    public class SaveCopyAsCommand : OpenSaveCommandBase
    {
        /// <summary>
        /// Gets the display text.
        /// </summary>
        public override string Text
        {
            get
            {
                return Resources.SaveCopyAs;
            }
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        public override string Tooltip
        {
            get
            {
                return Resources.SaveCopyAs;
            }
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Execute(object parameter)
        {
            this.SaveCopyAs();
        }

        /// <summary>Determines if the command can execute.</summary>
        /// <param name="parameter">The command parameter.</param>
        /// <returns><c>true</c> if the command can execute, otherwise <c>false</c>.</returns>
        public override bool CanExecute(object parameter)
        {
            // The base checks run first; after that at least one offline element must be selected.
            if (!base.CanExecute(parameter))
            {
                return false;
            }

            // An empty selection or a selection of online elements only disables the command.
            foreach (IProjectElement element in this.Navigator.SelectedElements)
            {
                // In case the selected device is offline, display save copy as option
                if (OfflineFrameFacade.IsOfflineElement(element))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
