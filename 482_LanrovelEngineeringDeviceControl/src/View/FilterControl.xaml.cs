/*
 * Code-behind for a user control whose constructor only loads the XAML-defined content, so any
 * behavior it shows comes from that markup and its bindings.
 */
using System.Windows.Controls;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.View
{
    /// <summary>
    ///   Interaction logic for FilterControl.xaml
    /// </summary>
    public partial class FilterControl : UserControl
    {
        public FilterControl()
        {
            InitializeComponent();
        }
    }   
}
