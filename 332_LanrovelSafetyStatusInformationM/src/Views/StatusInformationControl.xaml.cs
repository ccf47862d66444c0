/*
 * Code-behind for the status bar view: the injected view model becomes the DataContext, then the
 * grid takes the status element's background.
 */
using Lanrovel.Safety.StatusInformationModule.ViewModels;
using System.Windows.Controls;


namespace Lanrovel.Safety.StatusInformationModule.Views
{
    public partial class StatusInformationControl : UserControl
    {
        public StatusInformationControl(StatusInformationViewModel viewmodel)
        {
            this.ViewModel = viewmodel;
            this.InitializeComponent();
            // Must follow InitializeComponent, which creates the named grid and status elements.
            this.grid.Background = this.status.Background;
        }

        public StatusInformationViewModel ViewModel
        {
            get { return this.DataContext as StatusInformationViewModel; }
            set { this.DataContext = value; }
        }
    }
}
