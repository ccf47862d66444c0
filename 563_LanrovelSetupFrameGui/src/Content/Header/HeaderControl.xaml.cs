using Lanrovel.Setup.Frame.Gui.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Lanrovel.Setup.Frame.Gui.Content.Header
{
    /// <summary>
    /// Interaktionslogik für HeaderControl.xaml
    /// </summary>
    public partial class HeaderControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderControl"/> class.
        /// </summary>
        public HeaderControl()
        {
            try
            {
                this.UpdateLanguage();
                this.InitializeComponent();
            }
            catch
            {
#if DEBUG
                throw;
#endif
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderControl"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public HeaderControl(HeaderViewModel model)
            : this()
        {
            this.DataContext = model;
        }

        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Application.Current.MainWindow?.DragMove();
            }
        }
    }
}
