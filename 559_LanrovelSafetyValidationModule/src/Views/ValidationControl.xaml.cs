using System.Windows.Controls;
using Lanrovel.Safety.ValidationModule.ViewModels;

namespace Lanrovel.Safety.ValidationModule.Views
{
    /// <summary>
    /// Interaction logic for ValidationControl.xaml
    /// </summary>
    public partial class ValidationControl : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewmodel">A <see cref="ValidationViewModel"/> object as parameter for Dependency Injection.</param>
        public ValidationControl(ValidationViewModel viewmodel)
        {
            // The view model is set as DataContext before InitializeComponent, so bindings resolve
            // against it as soon as the markup loads.
            ViewModel = viewmodel;
            InitializeComponent();
        }

        // <summary>
        // Gets or sets the corresponding viewmodel.
        // </summary>
        public ValidationViewModel ViewModel
        {
            // Reads back through DataContext, so this returns null if DataContext is later
            // replaced by an object of another type.
            get { return DataContext as ValidationViewModel; }
            set { DataContext = value; }
        }
    }
}
