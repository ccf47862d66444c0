/*
 * Supplies fixed sample data for the update-info view when no setup controller or version helper
 * is available. The constructor passes null for both to the base class, and both members that
 * would use them are overridden. The Header override returns a constant string, so the base
 * version lookup never runs. The base Lazy field calls the virtual GetPackages on the first read
 * of Packages, which dispatches to this override. That keeps the base query, which dereferences
 * the null controller, from running.
 */
namespace Lanrovel.Setup.Frame.Gui.Content.UpdateInfo
{
    using System.Linq;

    using Lanrovel.Setup.Frame.Contracts;
    using Lanrovel.Setup.Frame.Contracts.Mockup;

    /// <summary>Mockup class of View Model <see cref="UpdateInfoViewModel"/>.</summary>
    /// <seealso cref="UpdateInfoViewModel" />
    public class UpdateInfoViewModelMockup : UpdateInfoViewModel
    {
        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="UpdateInfoViewModelMockup"/> class.</summary>
        public UpdateInfoViewModelMockup()
            : base(default(ISetupController), default(IVersionHelper))
        {
        }
        #endregion Constructors

        #region Properties

        /// <summary>Gets the header.</summary>
        /// <value>The header.</value>
        public override string Header => "Update to version 234234";

        #endregion Properties

        #region Other methods

        /// <summary>Gets a list of all packages as <see cref="PackageInfoViewModel"/>.</summary>
        /// <returns>The list of all packages.</returns>
        /// <inheritdoc />
        protected override PackageInfoViewModel[] GetPackages()
        {
            // Unlike the base method, this list is not ordered by DisplayName, so rows show in the
            // order written. The entries vary RelatedOperationType and RequestedState so that
            // several style and text variants appear. They include four packages that share the
            // name p2 and a last one whose RelatedOperation and RequestedState are left unset.
            return new IPackage[]
                       {
                           new MockupPackage("EASY Starter")
                               {
                                   // The display name goes to the constructor, and the remaining
                                   // values are set through the object initializer.
                                   RelatedVersion = "1.24.3.4",
                                   RelatedOperation = RelatedOperationType.MajorUpgrade,
                                   RequestedState = RequestStateType.None
                               },
                           new MockupPackage("Package manager IP Connection Manager and Friends")
                               {
                                   RelatedVersion = "1.32.3.4asdasd",
                                   RelatedOperation = RelatedOperationType.Install,
                                   RequestedState = RequestStateType.Install
                               },
                           new MockupPackage("p1")
                               {
                                   RelatedVersion = "1334.2.3.4",
                                   RelatedOperation = RelatedOperationType.Unknown,
                                   RequestedState = RequestStateType.Remove
                               },
                           new MockupPackage("p2") { RelatedVersion = "1.2.356.4", RelatedOperation = RelatedOperationType.SkipDowngrade },
                           new MockupPackage("p2") { RelatedVersion = "1.2.356.4", RelatedOperation = RelatedOperationType.NoAction },
                           new MockupPackage("p2") { RelatedVersion = "1.2.356.4", RelatedOperation = RelatedOperationType.Remove },
                           new MockupPackage("p2") { RelatedVersion = "1.2.356.4", RelatedOperation = RelatedOperationType.Cache },
                           new MockupPackage("p2 the last one is the longest sentence") { RelatedVersion = "1.2.356.4" }
                       }.Select(c => new PackageInfoViewModel(c)).ToArray();
        }
        #endregion Other methods
    }
}
