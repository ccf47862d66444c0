/*
 * Hosts the install view: the parameterless constructor calls UpdateLanguage before
 * InitializeComponent, and the other constructor also sets the given view model as DataContext.
 */
using System.Windows.Controls;
using Lanrovel.Setup.Frame.Gui.Common;

namespace Lanrovel.Setup.Frame.Gui.Content.Install
{
    public partial class InstallControl : UserControl
    {
        public InstallControl()
        {
            this.UpdateLanguage();
            this.InitializeComponent();
        }

        public InstallControl(InstallViewModel viewmodel)
        : this()
        {
            this.DataContext = viewmodel;
        }
    }
}
