/*
 * A WPF control that starts and stops its view model's connection selection as the control enters
 * and leaves the visual tree.
 */
using System.Windows;
using System.Windows.Controls;


namespace Lanrovel.AddIn.EASYStarter.DeviceI500.Extras
{
    /// <summary>
    /// Interaction logic for ExtrasI500Control.xaml
    /// </summary>
    public partial class ExtrasI500Control : UserControl
    {
        public ExtrasI500Control()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The cast assumes DataContext is already an ExtrasI500ViewModel when Loaded fires; a null
        /// or other value throws here.
        /// </summary>
        private void FrameworkElement_OnLoaded(object sender, RoutedEventArgs e)
        {
            ((ExtrasI500ViewModel)DataContext).SelectConnectionViewModel.Load();
        }


        /// <summary>
        /// Pairs with the Loaded handler; WPF can raise both more than once, so Load and Unload may
        /// repeat.
        /// </summary>
        private void FrameworkElement_OnUnloaded(object sender, RoutedEventArgs e)
        {
            ((ExtrasI500ViewModel)DataContext).SelectConnectionViewModel.Unload();
        }
    }
}
