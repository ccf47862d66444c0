using System.Windows.Controls;
using System.Windows.Data;

namespace Lanrovel.Common.Controls
{
    /// <summary>
    /// Chooses the communication path of a device (in no part, written from the extras views that
    /// show it): the connections of its data context's SelectConnectionViewModel, and the one
    /// selected.
    /// </summary>
    public class CommunicationPathControl : UserControl
    {
        public CommunicationPathControl()
        {
            var connections = new ComboBox();
            connections.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("SelectConnectionViewModel.Connections"));
            connections.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding("SelectConnectionViewModel.SelectedConnection") { Mode = BindingMode.TwoWay });
            this.Content = connections;
        }
    }
}
