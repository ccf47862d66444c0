using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Lanrovel.Common.Controls;

namespace Lanrovel.AddIn.EASYStarter.DeviceI700.Extras
{
    /// <summary>
    /// The extras view of an i700 device (in no part, written from the add-in that shows it with
    /// an <see cref="ExtrasI700ViewModel"/>): its communication path, and the safety edit password
    /// where the device has safety. The connections are loaded while the view is shown.
    /// </summary>
    public class ExtrasI700Control : UserControl
    {
        public ExtrasI700Control()
        {
            var panel = new StackPanel();
            panel.Children.Add(new CommunicationPathControl());
            var password = new TextBox();
            password.SetBinding(TextBox.TextProperty, new Binding("EditPassword.Text") { Mode = BindingMode.TwoWay });
            password.SetBinding(UIElement.IsEnabledProperty, new Binding("HasSafety"));
            panel.Children.Add(password);
            this.Content = panel;
            this.Loaded += (sender, e) => ((ExtrasI700ViewModel)this.DataContext).SelectConnectionViewModel.Load();
            this.Unloaded += (sender, e) => ((ExtrasI700ViewModel)this.DataContext).SelectConnectionViewModel.Unload();
        }
    }
}
