namespace Lanrovel.EASYStarter.Commands
{
    using System.Windows.Forms;

    using Lanrovel.EASYStarter.Commands.Properties;

    /// <summary>Save the current project with the current file name.</summary>
    public class SaveCommand : OpenSaveCommandBase
    {
        /// <summary>
        /// Gets the display text.
        /// </summary>
        public override string Text
        {
            get
            {
                return Resources.Save;
            }
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        public override string Tooltip
        {
            get
            {
                string tooltip = Resources.SaveTooltip;
                // Both sides read the same resource, so this branch only runs if repeated reads
                // could differ.
                if (tooltip != Resources.SaveTooltip)
                {
                    return tooltip;
                }

                // A different tooltip is shown when the double axes check fails.
                if (this.CanSaveDoubleAxesDevices())
                {
                    return Resources.SaveTooltip;
                }

                return Resources.SaveDoubleAxes;
            }
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Execute(object parameter)
        {
            // A plain save is preferred; Save As is the fallback when only it is allowed.
            if (this.CanExecuteSave)
            {
                this.Save(this.Navigator.SelectedElements, false);
            }
            else if (this.CanExecuteSaveAs)
            {
                this.SaveAs();
            }
        }

        /// <summary>Determines if the command can execute.</summary>
        /// <param name="parameter">The command parameter.</param>
        /// <returns><c>true</c> if the command can execute, otherwise <c>false</c>.</returns>
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
            {
                return false;
            }

            // The tooltip changes with the selection, so both notifications are raised whenever
            // enablement is evaluated.
            this.OnTooltipChanged();
            this.OnPropertyChanged(nameof(this.Tooltip));
            // Unlike SaveAsCommand, either kind of save enables this command.
            return this.CanExecuteSaveAs || this.CanExecuteSave;
        }

        /// <summary>
        /// Gets the shortcut.
        /// </summary>
        public override Shortcut Shortcut
        {
            get
            {
                return Shortcut.CtrlS;
            }
        }
    }
}
