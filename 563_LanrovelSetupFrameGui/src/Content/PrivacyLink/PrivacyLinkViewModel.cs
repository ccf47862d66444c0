using System.Diagnostics;
using System.Windows.Input;

using Lanrovel.Setup.Frame.Contracts;

using Prism.Commands;
using Prism.Mvvm;

namespace Lanrovel.Setup.Frame.Gui.Content.PrivacyLink {
    /// <summary>
    /// Defines the view model for the privacy policy link.
    /// </summary>
    public class PrivacyLinkViewModel : BindableBase {
        private readonly ISetupController controller;

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="PrivacyLinkViewModel" />
        /// class.
        /// </summary>
        /// <param name="controller">
        /// The <see cref="ISetupController" />.
        /// </param>
        public PrivacyLinkViewModel(ISetupController controller) {
            this.controller = controller;

            this.ShowCommand = new DelegateCommand(this.OnShowPrivacyPolicy, this.CanExecuteShow);
        }

        /// <summary>
        /// Gets the <see cref="ICommand"/> for showing the privacy policy.
        /// </summary>
        public ICommand ShowCommand { get; }

        /// <summary>
        /// Blank or missing URLs keep the link disabled, and the null-conditional chain tolerates a
        /// null controller.
        /// </summary>
        private bool CanExecuteShow() {
            return !string.IsNullOrWhiteSpace(this.controller?.Messages?.PrivacyLinkUrl);
        }
        private void OnShowPrivacyPolicy() {
            // The URL is handed to the shell, which opens it with the default handler.
            Process.Start(this.controller.Messages.PrivacyLinkUrl);
        }
    }
}
