/*
 * Code-behind for the device tree view; it only loads its XAML.
 */
namespace Lanrovel.Gui.DeviceTree.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DeviceTreeControl.xaml
    /// </summary>
    public partial class DeviceTreeControl : UserControl
    {
        public DeviceTreeControl()
        {
            this.InitializeComponent();
        }
    }
}
