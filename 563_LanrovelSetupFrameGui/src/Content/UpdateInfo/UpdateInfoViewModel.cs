namespace Lanrovel.Setup.Frame.Gui.Content.UpdateInfo
{
    using System;
    using System.Linq;

    using Lanrovel.Setup.Frame.Contracts;

    using Prism.Mvvm;

    /// <summary>Viewmodel for view <see cref="UpdateInfoControl"/>.</summary>
    /// <seealso cref="Prism.Mvvm.BindableBase" />
    public class UpdateInfoViewModel : BindableBase
    {
        #region Fields

        /// <summary>The setup controller instance.</summary>
        private readonly ISetupController controller;

        /// <summary>The packages.</summary>
        private readonly Lazy<PackageInfoViewModel[]> packages;

        /// <summary>The version helper instance.</summary>
        private readonly IVersionHelper versionHelper;
        #endregion Fields

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="UpdateInfoViewModel" /> class.</summary>
        /// <param name="controller">The setup controller instance.</param>
        /// <param name="versionHelper">The version helper service.</param>
        public UpdateInfoViewModel(ISetupController controller, IVersionHelper versionHelper)
        {
            this.controller = controller;
            this.versionHelper = versionHelper;
            // Lazy defers reading the controller content until Packages is first bound, and builds
            // the array only once; later changes to the package list are not reflected.
            this.packages = new Lazy<PackageInfoViewModel[]>(this.GetPackages);
        }
        #endregion Constructors

        #region Properties

        /// <summary>Gets the header.</summary>
        /// <value>The header.</value>
        public virtual string Header => string.Format(TextData.Header, this.versionHelper?.GetDisplayVersion(this.controller).Long);

        /// <summary>Gets the packages.</summary>
        /// <value>The packages.</value>
        public PackageInfoViewModel[] Packages => this.packages.Value;
        #endregion Properties

        #region Other methods

        /// <summary>Gets a list of all packages as <see cref="PackageInfoViewModel"/>.</summary>
        /// <returns>The list of all packages.</returns>
        protected virtual PackageInfoViewModel[] GetPackages()
        {
            // Packages are sorted by display name so the list order is stable regardless of the
            // order the controller reports them in.
            return this.controller.Content.Packages.OrderBy(c => c.DisplayName).Select(c => new PackageInfoViewModel(c)).ToArray();
        }
        #endregion Other methods
    }
}
