using Lanrovel.Safety.Common;
using System.Windows;
using System.Windows.Documents;

namespace Lanrovel.Safety.PrintSafetyParameterset
{
    /// <summary>
    /// Interaction logic for PrintPreview.xaml
    /// </summary>
    public partial class PrintPreview : Window
    {
        /// <summary>
        /// Constructor for PrintPreview class.
        /// </summary>
        public PrintPreview()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Get or set document
        /// </summary>
        public IDocumentPaginatorSource Document
        {
            get
            {
                return _viewer.Document;
            }

            set
            {
                // The document is passed straight to the viewer named in the XAML.
                _viewer.Document = value;
            }
        }
        /// <summary>
        /// To Disable find control while opening the print preview window
        /// </summary>
        /// <param name="sender">window details</param>
        /// <param name="e">event details for enabling find control for print preview window</param>
        private void PrintPreview_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The viewer's find control is hidden every time the window loads.
            this._viewer.FindControlVisibilty = Visibility.Collapsed;
        }
    }
}
