namespace Lanrovel.Setup.Frame.Gui.Content.RepairInfo
{
    using Lanrovel.Setup.Frame.Contracts;

    using Prism.Mvvm;

    /// <summary>A view model for the <see cref="RepairInfoControl"/>.</summary>
    /// <seealso cref="Prism.Mvvm.BindableBase" />
    public class RepairInfoViewModel : BindableBase
    {
        #region Fields

        /// <summary>The controller instance.</summary>
        private readonly ISetupController controller;

        /// <summary>The version helper instance.</summary>
        private readonly IVersionHelper versionHelper;
        #endregion Fields

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="RepairInfoViewModel"/> class.</summary>
        /// <param name="controller">The controller instance.</param>
        /// <param name="versionHelper">The version helper instance.</param>
        public RepairInfoViewModel(ISetupController controller, IVersionHelper versionHelper)
        {
            this.controller = controller;
            this.versionHelper = versionHelper;
        }
        #endregion Constructors

        #region Properties

        /// <summary>Gets the product name including the version.</summary>
        /// <value>The product name and version.</value>
        public virtual string Product => this.controller?.Messages?.ProductTitle + " " + this.versionHelper?.GetDisplayVersion(this.controller).Middle;
        #endregion Properties
    }
}
