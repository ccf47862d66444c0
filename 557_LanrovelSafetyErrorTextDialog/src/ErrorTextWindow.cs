/*
 * A window that shows the errors held by its view model and closes when its button is clicked.
 * AddErrorList passes the errors to that view model.
 */
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Windows;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.View;

namespace Lanrovel.Safety.ErrorTextDialog
{
    /// <summary>
    /// Interaction logic for ErrorTextWindow.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ErrorTextWindow : SafetyWindowBase, IErrorTextWindow
    {
        public ErrorTextWindow(ErrorListViewModel viewModel)
        {
            InitializeComponent();

            // AddErrorList later reads the view model back from this DataContext.
            this.DataContext = viewModel;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public void AddErrorList(IEnumerable<SafetyError> errorList)
        {
            var viewmodel = this.DataContext as ErrorListViewModel;
            // If the DataContext has been replaced by another type, the errors are silently
            // dropped.
            if (viewmodel != null)
            {
                viewmodel.AddErrorList(errorList);
            }
        }


    }
}
