/*
 * Keeps the exception shown by the error dialog and derives a short message and the full ToString
 * text from it. CopyCommand puts the full text on the clipboard.
 */
using Lanrovel.Setup.Frame.Contracts;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Windows;
using System.Windows.Input;

namespace Lanrovel.Setup.Frame.Gui.Content.Dialogs.ErrorDialog
{
    public class ErrorDialogViewModel : BindableBase
    {
        private Exception error;

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorDialogViewModel"/> class.
        /// </summary>
        public ErrorDialogViewModel()
        {
            this.CopyCommand = new DelegateCommand(this.DoCopyError);
        }

        public ICommand CopyCommand { get; }

        public Exception Error
        {
            get => this.error;
            set
            {
                // Compares by reference, so assigning the same exception instance again raises no
                // notifications.
                if (this.error == value)
                {
                    return;
                }

                this.error = value;
                // Raises change notifications only for the two derived texts, since bindings read
                // these rather than Error.
                this.RaisePropertyChanged(nameof(this.ErrorMessage));
                this.RaisePropertyChanged(nameof(this.FullErrorText));
            }
        }

        public string ErrorMessage => this.error.GetFullErrorMessage();

        /// <summary>
        /// Becomes null when there is no exception; in that case copying passes null to the
        /// clipboard.
        /// </summary>
        public string FullErrorText => this.error?.ToString();

        private void DoCopyError()
        {
            Clipboard.SetText(this.FullErrorText);
        }
    }
}
