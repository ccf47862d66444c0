/*
 * Provides an attached property that places a Windows Forms UserControl into a WindowsFormsHost as
 * its child, so a Forms control can be set or bound from XAML.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace Lanrovel.MaintenanceTool.WelcomeDialog.Views
{
    /// <summary>
    /// This class will bind a windows forms control to a usercontrol
    /// </summary>
    public class UserControlBinding
    {
        public static readonly DependencyProperty UserControlProperty =
            DependencyProperty.RegisterAttached("UserControl", typeof(UserControl), typeof(UserControlBinding),
                new PropertyMetadata(null, OnUserControlChanged));

        public static void SetUserControl(DependencyObject element, UserControl value)
        {
            element.SetValue(UserControlProperty, value);
        }

        public static UserControl GetUserControl(DependencyObject element)
        {
            return (UserControl)element.GetValue(UserControlProperty);
        }

        private static void OnUserControlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // On any element other than a WindowsFormsHost the value is only stored; a null new
            // value clears the host's child.
            var host = d as WindowsFormsHost;
            if (host != null) host.Child = (System.Windows.Forms.UserControl)e.NewValue;
        }
    }
}
