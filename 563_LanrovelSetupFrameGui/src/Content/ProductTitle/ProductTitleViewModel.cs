using System;
using System.Windows.Input;

using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Gui.Contracts;

using Prism.Commands;
using Prism.Mvvm;

namespace Lanrovel.Setup.Frame.Gui.Content.ProductTitle {
    /// <summary>
    /// Defines the view model for the product title display.
    /// </summary>
    public class ProductTitleViewModel : BindableBase {
        private readonly ISetupController controller;
        private readonly IDialogService dialogService;
        private readonly DelegateCommand openReadmeCommand;
        private readonly Lazy<LanrovelVersion> version;
        private readonly IVersionHelper versionHelper;
        
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ProductTitleViewModel" />
        /// class.
        /// </summary>
        /// <param name="controller">
        /// The <see cref="ISetupController" />.
        /// </param>
        /// <param name="versionHelper">The versionHelper.</param>
        public ProductTitleViewModel(ISetupController controller, IVersionHelper versionHelper, IDialogService dialogService) {
            this.dialogService = dialogService;

            this.controller = controller;
            this.versionHelper = versionHelper;

            // The version is resolved once, on first read. Without a helper, or with a null
            // result, it falls back to LanrovelVersion.Empty.
            this.version = new Lazy<LanrovelVersion>(() => versionHelper?.GetDisplayVersion(controller) ?? LanrovelVersion.Empty);

            // No CanExecute, so the command is always enabled even when no welcome message exists.
            this.openReadmeCommand = new DelegateCommand(this.OnShowReadme);
        }

        /// <summary>
        /// Gets the command for opening the readme.
        /// </summary>
        public ICommand OpenReadmeCommand => this.openReadmeCommand;

        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        public virtual string ProductName => this.controller?.Content?.SetupShortTitle;

        /// <summary>
        /// Gets the long product version.
        /// </summary>
        public virtual string ProductVersionLong => this.version.Value.Middle;

        /// <summary>
        /// Gets the short product version.
        /// </summary>
        public virtual string ProductVersionShort => this.version.Value.Short;


        /// <summary>
        /// Gets a value indicating whether the welcome message should be shown
        /// </summary>
        public virtual bool ShowWelcomeMessage => !string.IsNullOrEmpty(controller?.Messages?.WelcomeMessage);

        /// <summary>
        /// Async void as a command handler. The version is queried again here rather than taken
        /// from the cached value, and the dialog result is ignored.
        /// </summary>
        private async void OnShowReadme() {
            await this.dialogService.ShowConfirmationAsync($"{this.controller?.Messages?.ProductTitle} {this.versionHelper?.GetDisplayVersion(controller)}", this.controller?.Messages?.WelcomeMessage, DialogIcon.Info, DialogButtons.Ok | DialogButtons.CopyMessage | DialogButtons.Close);
        }
    }
}
