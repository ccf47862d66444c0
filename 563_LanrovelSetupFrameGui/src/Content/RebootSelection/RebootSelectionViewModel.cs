using System.Windows.Controls;

using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Gui.Common.Events;

using Prism.Events;
using Prism.Mvvm;

namespace Lanrovel.Setup.Frame.Gui.Content.RebootSelection {
    /// <summary>
    /// The view model for the <see cref="UserControl" /> for selecting the behaviour at setup completion.
    /// </summary>
    public class RebootSelectionViewModel : BindableBase {
        private readonly ISetupController controller;

        /// <summary>
        /// Initializes a new instance of the <see cref="RebootSelectionViewModel"/> class.
        /// </summary>
        /// <param name="controller"> The <see cref="ISetupController" />.</param>
        public RebootSelectionViewModel(ISetupController controller) {
            this.controller = controller;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the setup performs an automatic reboot.
        /// </summary>
        public bool DoAutoReboot {
            // Without a controller, automatic reboot reads as false.
            get => this.controller?.IsRebootApproved ?? false;
            set {
                // Setting the current value again, or having no controller, sends nothing to the
                // controller and raises no change notification.
                if (this.DoAutoReboot == value || controller == null) return;

                this.controller.ApproveReboot(value);
                this.RaisePropertyChanged(nameof(this.DoAutoReboot));
            }
        }
    }
}
