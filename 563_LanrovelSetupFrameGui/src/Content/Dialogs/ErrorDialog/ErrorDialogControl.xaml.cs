using System;
using System.Windows;
using System.Windows.Controls;

namespace Lanrovel.Setup.Frame.Gui.Content.Dialogs.ErrorDialog
{
    /// <summary>
    /// Interaktionslogik für ErrorDialogControl.xaml
    /// </summary>
    public partial class ErrorDialogControl : UserControl
    {
        /// <summary>
        /// The change callback forwards the value into the view model; it throws if DataContext is
        /// not an ErrorDialogViewModel when Error is set.
        /// </summary>
        public static readonly DependencyProperty ErrorProperty = DependencyProperty.Register(
            nameof(ErrorDialogControl.Error),
            typeof(Exception),
            typeof(ErrorDialogControl),
            new PropertyMetadata(null, (sender, e) => ((ErrorDialogControl)sender).ViewModel.Error = e.NewValue as Exception));

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorDialogControl"/> class.
        /// </summary>
        public ErrorDialogControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorDialogControl"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public ErrorDialogControl(ErrorDialogViewModel viewModel)
            : this()
        {
            // Must be assigned before Error is set, because the property callback reads
            // DataContext.
            this.DataContext = viewModel;
        }

        public Exception Error
        {
            get => (Exception)this.GetValue(ErrorDialogControl.ErrorProperty);
            set => this.SetValue(ErrorDialogControl.ErrorProperty, value);
        }

        /// <summary>
        /// This is a direct cast, so any other DataContext type throws InvalidCastException.
        /// </summary>
        private ErrorDialogViewModel ViewModel => (ErrorDialogViewModel)this.DataContext;
    }
}
