using System.Linq;
using Lanrovel.EASYStarter.Commands;
using Lanrovel.Engineering.WpfInfrastructure;
using Resources = Lanrovel.Gui.DeviceTree.Properties.Resources;

namespace Lanrovel.Gui.DeviceTree.Rename
{
    /// <summary>
    /// Renames the one selected project element of the device tree through the project manager.
    /// The new name is the command parameter (the tree's in-place edit hands it on); without one,
    /// the toolbar's button asks for it in a <see cref="RenameWindow"/>.
    /// </summary>
    public class RenameCommand : CommandBase
    {
        public override string Text => Resources.Rename;

        public override string Tooltip => Resources.RenameTooltip;

        public void RaiseCanExecuteChanged()
        {
            this.OnCanExecuteChanged();
        }

        public override bool CanExecute(object parameter)
        {
            return base.CanExecute(parameter) && this.Navigator != null
                && this.Navigator.SelectedElements.Count(e => e != null) == 1;
        }

        public override void Execute(object parameter)
        {
            if (!this.CanExecute(parameter))
            {
                return;
            }

            var element = this.Navigator.SelectedElements.First(e => e != null);
            var name = (parameter as string ?? AskName(element.DisplayName))?.Trim();
            if (string.IsNullOrEmpty(name) || name == element.DisplayName)
            {
                return;
            }

            this.ProjectManager.SetDisplayName(element, name);
        }

        /// <summary>Returns the name entered in the rename window, or null when it was cancelled.</summary>
        private static string AskName(string name)
        {
            var window = new RenameWindow(name);
            WindowInteropProvider.SetOwnerFromMainForm(window);
            return window.ShowDialog() == true ? window.NewName : null;
        }
    }
}
