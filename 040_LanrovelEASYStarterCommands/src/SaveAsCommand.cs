namespace Lanrovel.EASYStarter.Commands
{
    using System.Windows.Forms;

    using Lanrovel.EASYStarter.Commands.Properties;

    /// <summary>Save a project with a new file name.</summary>
    public class SaveAsCommand : OpenSaveCommandBase
    {
        /// <summary>
        /// Gets the display text.
        /// </summary>
        public override string Text
        {
            get
            {
                return Resources.SaveAs;
            }
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        public override string Tooltip
        {
            get
            {
                return Resources.SaveAs;
            }
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Execute(object parameter)
        {
            this.SaveAs();
        }

        /// <summary>Determines if the command can execute.</summary>
        /// <param name="parameter">The command parameter.</param>
        /// <returns><c>true</c> if the command can execute, otherwise <c>false</c>.</returns>
        public override bool CanExecute(object parameter)
        {
            // The base checks run first, and Save As is offered only if they pass.
            if (!base.CanExecute(parameter))
            {
                return false;
            }

            // Whether Save As applies is decided by the base property.
            return this.CanExecuteSaveAs;
        }
    }
}
