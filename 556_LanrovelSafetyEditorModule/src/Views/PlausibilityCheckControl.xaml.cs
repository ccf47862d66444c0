/*
 * Shows the plausibility check view. The view model, supplied by the container, becomes the data
 * context before the XAML loads, so bindings resolve against it from the start.
 */
using Lanrovel.Safety.EditorModule.ViewModels;
using System.Windows.Controls;

namespace Lanrovel.Safety.EditorModule.Views
{
    /// <summary>
    /// Interaction logic for PlausibilityCheckControl.xaml
    /// </summary>
    public partial class PlausibilityCheckControl : UserControl
    {
        public PlausibilityCheckControl(PlausibilityCheckViewModel viewmodel)
        {
            ViewModel = viewmodel;
            InitializeComponent();
        }

        public PlausibilityCheckViewModel ViewModel
        {
            get { return DataContext as PlausibilityCheckViewModel; }
            set { DataContext = value; }
        }
    }
}
