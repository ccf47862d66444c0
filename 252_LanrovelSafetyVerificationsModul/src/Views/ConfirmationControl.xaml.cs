/*
 * Code-behind of a XAML user control; it only loads its markup.
 */
namespace Lanrovel.Safety.VerificationsModule.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaktionslogik für ConfirmationControl.xaml
    /// </summary>
    public partial class ConfirmationControl : UserControl
    {
        public ConfirmationControl()
        {
            InitializeComponent();
        }
    }
}
