/*
 * Shows the description box: the view model comes from the container and is set as data context
 * after the XAML loads, and the ViewModel property reads and writes that data context directly.
 */
using Lanrovel.Safety.Model;
using System.Windows.Controls;
using Prism.Events;
using Lanrovel.Safety.EditorModule.ViewModels;

namespace Lanrovel.Safety.EditorModule.Views
{
    /// <summary>
    /// Interaction logic for DescriptionBoxControl.xaml
    /// </summary>
    public partial class DescriptionBoxControl : UserControl
    {
        public DescriptionBoxControl(DescriptionBoxViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
        }

        internal DescriptionBoxViewModel ViewModel
        {
            get { return DataContext as DescriptionBoxViewModel; }
            set { DataContext = value; }
        }

        internal IEventAggregator EventAggregator { get; set; }
    }
}
