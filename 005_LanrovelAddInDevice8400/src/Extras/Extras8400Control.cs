using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Lanrovel.Common.Controls;

namespace Lanrovel.AddIn.Device8400.Extras
{
    /// <summary>
    /// The extras view of an 8400 device (in no part, written from its host and from the bindings of its
    /// <see cref="Extras8400ViewModel"/>): the communication path, the device password, the safety passwords where the
    /// device has safety, and which parameters a download leaves out. The connections are loaded while the view is shown.
    /// </summary>
    public class Extras8400Control : UserControl
    {
        public Extras8400Control()
        {
            var panel = new StackPanel();
            panel.Children.Add(new CommunicationPathControl());
            AddPassword(panel, "Device password", "DevicePassword.Text", null);
            AddPassword(panel, "Loader password", "LoaderPassword.Text", "HasSafety");
            AddPassword(panel, "Download password", "DownloadPassword.Text", "HasSafety");
            AddPassword(panel, "Edit password", "EditPassword.Text", "HasSafety");
            panel.Children.Add(Bound(new RadioButton { Content = "All parameters" }, ToggleButtonIsChecked, "AllParameters", null));
            panel.Children.Add(Bound(new RadioButton { Content = "Exclude parameters" }, ToggleButtonIsChecked, "ParameterExclusion", null));
            panel.Children.Add(Bound(new CheckBox { Content = "PC communication parameters" }, ToggleButtonIsChecked, "ExcludePcCommunicationParameter", "ParameterExclusion"));
            panel.Children.Add(Bound(new CheckBox { Content = "Motor parameters" }, ToggleButtonIsChecked, "ExcludeMotorParameter", "ParameterExclusion"));
            this.Content = panel;
            this.Loaded += (sender, e) => ((Extras8400ViewModel)this.DataContext).SelectConnectionViewModel.Load();
            this.Unloaded += (sender, e) => ((Extras8400ViewModel)this.DataContext).SelectConnectionViewModel.Unload();
        }

        private static DependencyProperty ToggleButtonIsChecked => System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty;

        private static void AddPassword(Panel panel, string label, string path, string enabledPath)
        {
            panel.Children.Add(new Label { Content = label });
            panel.Children.Add(Bound(new TextBox(), TextBox.TextProperty, path, enabledPath));
        }

        private static FrameworkElement Bound(FrameworkElement element, DependencyProperty property, string path, string enabledPath)
        {
            element.SetBinding(property, new Binding(path) { Mode = BindingMode.TwoWay });
            if (enabledPath != null)
            {
                element.SetBinding(UIElement.IsEnabledProperty, new Binding(enabledPath));
            }

            return element;
        }
    }
}
