/*
 * Passes four dependency properties (button mode, caption, icon and message) through to the view
 * model held in DataContext. Each property's change callback copies the new value into the
 * matching view model property. The view model must be in DataContext, for example through the
 * second constructor, before any of these properties change, because the callbacks write through
 * it directly. WPF runs a change callback only when the value really changes, so the defaults (Ok,
 * empty text, Info, empty text) never reach the view model unless it already holds them.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lanrovel.Setup.Frame.Gui.Content.Dialogs.ConfirmationDialog
{
    /// <summary>
    /// Interaktionslogik für ConfirmationDialogControl.xaml
    /// </summary>
    public partial class ConfirmationDialogControl : UserControl
    {
        /// <summary>
        /// Copies a new button set into ViewModel.Buttons. Setting Ok while the value is still the
        /// default runs no callback.
        /// </summary>
        public static readonly DependencyProperty ButtonModeProperty = DependencyProperty.Register(
            nameof(ConfirmationDialogControl.ButtonMode),
            typeof(DialogButtons),
            typeof(ConfirmationDialogControl),
            new PropertyMetadata(DialogButtons.Ok, (sender, e) => ((ConfirmationDialogControl)sender).ViewModel.Buttons = (DialogButtons)e.NewValue));

        /// <summary>
        /// The `as string` cast forwards a null caption as null rather than empty text.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register(
            nameof(ConfirmationDialogControl.Caption),
            typeof(string),
            typeof(ConfirmationDialogControl),
            new PropertyMetadata(string.Empty, (sender, e) => ((ConfirmationDialogControl)sender).ViewModel.Caption = e.NewValue as string));

        /// <summary>
        /// Copies a new icon into ViewModel.Icon. Info is the default and is not forwarded by
        /// itself.
        /// </summary>
        public static readonly DependencyProperty IconTypeProperty = DependencyProperty.Register(
            nameof(ConfirmationDialogControl.IconType),
            typeof(DialogIcon),
            typeof(ConfirmationDialogControl),
            new PropertyMetadata(DialogIcon.Info, (sender, e) => ((ConfirmationDialogControl)sender).ViewModel.Icon = (DialogIcon)e.NewValue));

        /// <summary>
        /// Copies a new message into ViewModel.Message. As with the caption, null passes through
        /// unchanged.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
            nameof(ConfirmationDialogControl.Message),
            typeof(string),
            typeof(ConfirmationDialogControl),
            new PropertyMetadata(string.Empty, (sender, e) => ((ConfirmationDialogControl)sender).ViewModel.Message = e.NewValue as string));

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmationDialogControl"/> class.
        /// </summary>
        public ConfirmationDialogControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmationDialogControl"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public ConfirmationDialogControl(ConfirmationDialogViewModel viewModel)
            : this()
        {
            // Sets DataContext after InitializeComponent has run, so later property changes reach
            // this view model.
            this.DataContext = viewModel;
        }

        public DialogButtons ButtonMode
        {
            get => (DialogButtons)this.GetValue(ConfirmationDialogControl.ButtonModeProperty);
            set => this.SetValue(ConfirmationDialogControl.ButtonModeProperty, value);
        }

        public string Caption
        {
            get => (string)this.GetValue(ConfirmationDialogControl.CaptionProperty);
            set => this.SetValue(ConfirmationDialogControl.CaptionProperty, value);
        }

        public DialogIcon IconType
        {
            get => (DialogIcon)this.GetValue(ConfirmationDialogControl.IconTypeProperty);
            set => this.SetValue(ConfirmationDialogControl.IconTypeProperty, value);
        }

        public string Message
        {
            get => (string)this.GetValue(ConfirmationDialogControl.MessageProperty);
            set => this.SetValue(ConfirmationDialogControl.MessageProperty, value);
        }

        /// <summary>
        /// Uses a direct cast, which throws if DataContext holds another type. When DataContext is
        /// null, every callback above depends on this being set first.
        /// </summary>
        private ConfirmationDialogViewModel ViewModel => (ConfirmationDialogViewModel)this.DataContext;
    }
}
