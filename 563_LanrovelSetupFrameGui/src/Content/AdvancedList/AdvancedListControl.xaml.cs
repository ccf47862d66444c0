/*
 * Code-behind of the advanced package list. The controller constructor builds two group view
 * models over the same bundle content, one set to installed packages and one to not-installed
 * packages, and binds the two as an array.
 */
using System.Windows.Controls;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Gui.Content.AdvancedList.Controls.AdvancedListGroup;

namespace Lanrovel.Setup.Frame.Gui.Content.AdvancedList
{
    /// <summary>
    /// Lists the bundle's visible packages, one group for the installed ones and one for the others.
    /// </summary>
    public partial class AdvancedListControl : UserControl
    {
        public AdvancedListControl()
        {
            this.UpdateLanguage();
            InitializeComponent();
        }

        public AdvancedListControl(ISetupController controller) : this()
        {
            var installed = new AdvancedListGroupViewModel();
            var notInstalled = new AdvancedListGroupViewModel();
            installed.SetPackageState(CurrentStateType.Installed);
            notInstalled.SetPackageState(CurrentStateType.NotInstalled);
            // When no controller is given, controller?.Content passes null, so both groups get a
            // null bundle.
            installed.SetBundle(controller?.Content);
            notInstalled.SetBundle(controller?.Content);
            this.DataContext = new[] { installed, notInstalled };
        }
    }
}
