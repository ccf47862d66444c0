namespace Lanrovel.Safety.VerificationsModule.ViewModels
{
    using System.Windows;

    /// <summary>
    /// As a Freezable resource it inherits the window's DataContext. DataGrid columns, which are
    /// outside the visual tree, can then bind through Data.
    /// </summary>
    public class BindingProxy : Freezable
    {
        // Using a DependencyProperty as the backing store for Data.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register(
            "Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        public object Data
        {
            get
            {
                return GetValue(DataProperty);
            }

            set
            {
                SetValue(DataProperty, value);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }
    }
}
