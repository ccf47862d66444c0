using System.Windows;
using System.Windows.Controls;

namespace Lanrovel.Engineering.Gui.Wpf.CustomControls.Themes
{
    /// <summary>
    /// A button with a drop-down of menu items (the device list's toolbar names it); no part held it.
    /// The drop-down shows while <see cref="IsOpen"/> is true.
    /// </summary>
    public class SplitButton : ItemsControl
    {
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(SplitButton), new FrameworkPropertyMetadata(false));

        public bool IsOpen
        {
            get { return (bool)this.GetValue(IsOpenProperty); }
            set { this.SetValue(IsOpenProperty, value); }
        }
    }
}
