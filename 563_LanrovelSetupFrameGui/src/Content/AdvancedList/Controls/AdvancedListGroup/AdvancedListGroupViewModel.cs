/*
 * View model for one group of an advanced package list. It holds the packages of a bundle whose
 * current state matches a requested state and that are marked visible. SetBundle and
 * SetPackageState may be called in either order. The list is rebuilt once both a bundle and a
 * defined state exist, and again on each later call. A mockup subclass overrides the virtual list
 * and state with fixed sample data.
 */
using Lanrovel.Setup.Frame.Contracts;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Setup.Frame.Gui.Content.AdvancedList.Controls.AdvancedListGroup
{
    public class AdvancedListGroupViewModel : BindableBase
    {
        #region fields

        private bool isExpanded;

        private CurrentStateType requestedState;

        private IBundle bundle;

        #endregion

        #region constructors

        public AdvancedListGroupViewModel() : base()
        {
            // Groups start expanded and with no state, so nothing is filtered until
            // SetPackageState supplies one.
            isExpanded = true;
            RequestedState = CurrentStateType.Undefined;
            Packages = new List<IPackage>();
        }

        #endregion constructors

        #region mehtods

        public void SetBundle(IBundle bundleInfo)
        {
            bundle = bundleInfo;
            Initialize();
        }

        public void SetPackageState(CurrentStateType stateType)
        {
            RequestedState = stateType;
            Initialize();
        }

        private void Initialize()
        {
            // Until both inputs exist, the list keeps its previous contents, which at first is
            // empty, so HasContent is false.
            if (bundle == null || RequestedState == CurrentStateType.Undefined) return;

            Packages.Clear();
            // Keeps a package only if its current state equals the requested one and its settings
            // mode includes IsVisible; packages without settings count as mode None and are
            // hidden.
            Packages.AddRange(this.bundle.Packages.Where(c => c.GetCurrentStateType() == this.RequestedState && (c.Settings?.Mode ?? PackageModeFlags.None).HasFlag(PackageModeFlags.IsVisible)));
            // Packages is a plain List changed in place, so bindings learn of the new contents
            // only through these two notifications.
            RaisePropertyChanged(nameof(Packages));
            RaisePropertyChanged(nameof(HasContent));
        }

        #endregion methods

        #region properties

        public bool HasContent => Packages.Any();

        public bool IsExpanded
        {
            get => this.isExpanded;
            set => SetProperty(ref isExpanded, value);
        }

        /// <summary>
        /// Virtual and without a setter, so a subclass can return its own list; the base list is
        /// created once and refilled.
        /// </summary>
        public virtual List<IPackage> Packages { get; }

        public virtual CurrentStateType RequestedState
        {
            get => this.requestedState;
            private set => SetProperty(ref requestedState, value);
        }

        #endregion properties
    }

    /// <summary>
    /// Sample subclass with six fixed packages.
    /// </summary>
    public class AdvancedListGroupViewModelMockup : AdvancedListGroupViewModel
    {
        private class MockupPackage : IPackage
        {
            public MockupPackage(string displayName, string description, PackageStateType currentState, RelatedOperationType relatedOperation)
            {
                DisplayName = displayName;
                Description = description;
                CurrentState = currentState;
                RelatedOperation = relatedOperation;
            }

            public PackageStateType CurrentState { get; }

            public string Description { get; }

            public string DisplayName { get; }

            public long DownloadSize => 1234;

            public IEnumerable<IFeature> Features => System.Array.Empty<IFeature>();

            public PackageFlags Flags { get; set; }

            public bool HasInstallCondition => false;

            /// <summary>
            /// Id reuses the display name, so the distinct sample names double as ids.
            /// </summary>
            public string Id => DisplayName;

            public long InstalledSize => 1234;

            public long PackageSize => 1234;

            public string PackageType => "";

            public RelatedOperationType RelatedOperation { get; }

            public string RelatedVersion => "";

            public RequestStateType RequestedState { get; set; }

            public IPackageSettings Settings { get; set; }

            public string Version { get; set; }
        }

        public override List<IPackage> Packages
        {
            // A new list on each get means the base class's Clear and AddRange act on throwaway
            // copies and leave what bindings see unchanged.
            get => new List<IPackage>
            {
                new MockupPackage("Mockup 1", "Description of Mockup 1", PackageStateType.Installed, RelatedOperationType.Update),
                new MockupPackage("Mockup 2", "Description of Mockup 2", PackageStateType.NotInstalled, RelatedOperationType.Install),
                new MockupPackage("Mockup 3", "Description of Mockup 3", PackageStateType.Installed, RelatedOperationType.Remove),
                new MockupPackage("Mockup 4", "Description of Mockup 4", PackageStateType.Installed, RelatedOperationType.Update),
                new MockupPackage("Mockup 5", "Description of Mockup 5", PackageStateType.Installed, RelatedOperationType.Update),
                new MockupPackage("Mockup 6", "Description of Mockup 6", PackageStateType.Installed, RelatedOperationType.Update),
            };
        }



        /// <summary>
        /// Reports Installed no matter what SetPackageState passes, since only the getter is
        /// overridden and the base setter still writes the hidden field.
        /// </summary>
        public override CurrentStateType RequestedState => CurrentStateType.Installed;


    }
}
