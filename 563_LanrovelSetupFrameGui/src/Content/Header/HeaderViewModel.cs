using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Gui.Common;
using Prism.Mvvm;

namespace Lanrovel.Setup.Frame.Gui.Content.Header
{
    /// <summary>
    /// Class HeaderViewModel.
    /// Implements the <see cref="BindableBase" />
    /// </summary>
    /// <seealso cref="BindableBase" />
    public class HeaderViewModel : BindableBase
    {
        /// <summary>
        /// Kept as given; a null controller is tolerated so the design-time mockup can pass null.
        /// </summary>
        private readonly ISetupController controller;

        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderViewModel"/> class.
        /// </summary>
        /// <param name="controller">The controller.</param>
        public HeaderViewModel(ISetupController controller)
        {
            // No null check here, because ShowInternalTestState reads the controller through a
            // null-conditional.
            this.controller = controller;
        }

        /// <summary>
        /// Gets a value indicating whether [show internal test state].
        /// </summary>
        /// <value><c>true</c> if [show internal test state]; otherwise, <c>false</c>.</value>
        public virtual bool ShowInternalTestState => this.controller?.ReleaseState == ReleaseStateType.Internal;
    }
}
