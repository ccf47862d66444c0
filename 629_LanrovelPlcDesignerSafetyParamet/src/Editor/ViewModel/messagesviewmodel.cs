/*
 * Holds the text and flags a messages view binds to when the safety editor shows a message or
 * error, plus two commands: one copies the error text to the clipboard, the other asks the owner
 * to reopen the safety editor through the delegate given at construction. Each settable property
 * raises PropertyChanged through its BindableObject base.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Lanrovel.Engineering.WpfInfrastructure;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Properties;

namespace Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Editor.ViewModel
{
    public class MessagesViewModel : BindableObject
    {
        #region Fields
        private bool isDescriptionMissing;
        private bool hasMessage;
        private string message;
        private bool hasError;
        private string error;
        private ICustomization customization;
        #endregion

        #region Constructor
        /// <summary>
        /// The delegate is kept only inside the TryAgain command, which invokes it with true each
        /// time it runs.
        /// </summary>
        public MessagesViewModel(Action<bool> reopenSafetyEditorAction)
        {
            // The lambda reads Error when the command executes, so it copies whatever error text
            // was set last.
            this.CopyToClipboardCommand = new DelegateCommand(() => Clipboard.SetText(this.Error));
            this.TryAgainCommand = new DelegateCommand(() => reopenSafetyEditorAction(true));
            this.customization = APEnvironment.EngineeringSystemProvider.Customization;
        }
        #endregion

        #region Bindable Properties
        /// <summary>
        /// Setters do not compare with the old value, so assigning the same value still notifies
        /// bindings.
        /// </summary>
        public bool IsDescriptionMissing
        {
            get
            {
                return this.isDescriptionMissing;
            }

            set
            {
                this.isDescriptionMissing = value;
                base.OnPropertyChanged(nameof(this.IsDescriptionMissing));
            }
        }

        public bool HasMessage
        {
            get
            {
                return this.hasMessage;
            }

            set
            {
                this.hasMessage = value;
                base.OnPropertyChanged(nameof(this.HasMessage));
            }
        }

        public bool HasError
        {
            get
            {
                return this.hasError;
            }

            set
            {
                this.hasError = value;
                base.OnPropertyChanged(nameof(this.HasError));
            }
        }

        public string Message
        {
            get
            {
                return this.message;
            }

            set
            {
                this.message = value;
                base.OnPropertyChanged(nameof(this.Message));
            }
        }

        public string Error
        {
            get
            {
                return this.error;
            }

            set
            {
                this.error = value;
                base.OnPropertyChanged(nameof(this.Error));
            }
        }

        /// <summary>
        /// Computed on every read from the resource text, with product names replaced by the
        /// customization service; no change notification is raised for it.
        /// </summary>
        public string PackageMissedSolution => customization.ReplaceProductNames(Resources.PackageMissedSolution);

        public ICommand CopyToClipboardCommand { get; }

        public ICommand TryAgainCommand { get; }
        #endregion
    }
}
