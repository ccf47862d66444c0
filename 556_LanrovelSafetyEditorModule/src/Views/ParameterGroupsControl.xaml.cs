/*
 * Shows the parameter groups view. The view model, supplied by the container, becomes the data
 * context before the XAML loads, so bindings resolve against it from the start.
 */
using Lanrovel.Safety.EditorModule.ViewModels;
using System.Windows.Controls;

namespace Lanrovel.Safety.EditorModule.Views
{
    /// <summary>
    /// Interaction logic for ParameterGroupsControl.xaml
    /// </summary>
    public partial class ParameterGroupsControl : UserControl
    {
        public ParameterGroupsControl(ParameterGroupsViewModel viewmodel)
        {
            ViewModel = viewmodel;
            InitializeComponent();
        }

        public ParameterGroupsViewModel ViewModel
        {
            get { return DataContext as ParameterGroupsViewModel; }
            set { DataContext = value; }
        }
    }
}
