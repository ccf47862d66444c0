/*
 * Hosts the install directory view; when its Loaded handler runs, it casts DataContext to
 * InstallDirectoryViewModel and has it calculate disk space, so the figures are current when first
 * shown.
 */
using System.Windows;
using System.Windows.Controls;
using Lanrovel.Setup.Frame.Gui.Common;

namespace Lanrovel.Setup.Frame.Gui.Content.InstallDirectory
{
    public partial class InstallDirectoryControl : UserControl
    {
        #region Ctor

        public InstallDirectoryControl()
        {
            this.UpdateLanguage();
            this.InitializeComponent();
        }

        public InstallDirectoryControl(InstallDirectoryViewModel viewmodel)
        : this()
        {
            this.DataContext = viewmodel;
        }

        #endregion Ctor

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A DataContext of another type makes this cast throw.
            var viewModel = (InstallDirectoryViewModel)this.DataContext;
            viewModel.CalculateDiskSpace();
        }
    }
}
