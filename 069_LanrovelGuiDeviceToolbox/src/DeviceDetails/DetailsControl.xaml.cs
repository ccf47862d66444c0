using System.Windows.Controls;

namespace Lanrovel.Gui.DeviceToolbox.DeviceDetails
{
    /// <summary>
    /// Interaction logic for DetailsControl.xaml
    /// </summary>
    public partial class DetailsControl : UserControl
    {
        /// <summary>
        /// Carries no logic of its own; its DataContext is set to the hosting window's
        /// DetailsViewModel.
        /// </summary>
        public DetailsControl()
        {
            this.InitializeComponent();
        }
    }
}
