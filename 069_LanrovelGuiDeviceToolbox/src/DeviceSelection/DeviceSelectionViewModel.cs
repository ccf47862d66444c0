/*
 * Backs a device-picking dialog with up to two trees, one built from an online folder and one from
 * an offline folder, each shown through a sorted ListCollectionView. The constructor wraps project
 * elements in Element objects via CreateElement and BuildupProjectTree, using the services
 * injected into the Unity [Dependency] properties. A selection in either tree sets SelectedDevice,
 * clears the other tree and refreshes the details panel. ApplyCommand is enabled only while a
 * device is selected and then runs the close action supplied by the window. SetDisabledElements
 * can be called after construction to hide or disable entries and build the CurrentDeviceName
 * text.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Strategies.i750;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.WpfInfrastructure;
using Lanrovel.Gui.DeviceToolbox.DeviceDetails;
using Lanrovel.Gui.DeviceToolbox.DeviceViewModel;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Microsoft.Practices.Unity;
using ConnectionState = Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState;

namespace Lanrovel.Gui.DeviceToolbox.DeviceSelection
{
    internal class DeviceSelectionViewModel : BindableObject
    {
        /// <summary>
        /// Supplied by the owning window; Apply invokes it to end the dialog once a device is
        /// chosen.
        /// </summary>
        private readonly System.Action closeAction;
        /// <summary>
        /// In the code here each collection only ever receives the single root element added by the
        /// constructor; nested entries live inside Folder elements.
        /// </summary>
        private readonly ObservableCollection<Element> onlineElements = new ObservableCollection<Element>();
        private readonly ObservableCollection<Element> offlineElements = new ObservableCollection<Element>();

        public DeviceSelectionViewModel(IOnlineFolder onlineFolder, IOfflineFolder offlineFolder, System.Action closeAction, bool showCurrentDeviceName, bool recursive = true)
        {
            this.ShowCurrentDeviceName = showCurrentDeviceName;
            this.closeAction = closeAction;
            // Injection fills the [Dependency] properties that CreateElement and
            // BuildupProjectTree use below, so it must run before the trees are built.
            if (Engineering.SystemManager.IsInitialized)
            {
                Engineering.SystemManager.InjectServices(this);
            }

            DetailsViewModel = new DetailsViewModel();
            // Both commands share SelectionChanged; the flag tells it which tree raised the event
            // so that the other tree can be cleared.
            OnlineSelectionChangedCommand = new DelegateCommand(() => { SelectionChanged(true); });
            OfflineSelectionChangedCommand = new DelegateCommand(() => { SelectionChanged(false); });
            ApplyCommand = new DelegateCommand(Apply, CanApply);
            // A null folder leaves the matching ListCollectionView null and its backing collection
            // empty, so HasOnlineElements or HasOfflineElements reports false.
            if (!(onlineFolder is null))
            {
                OnlineElements = new ListCollectionView(onlineElements) { CustomSort = new ElementComparer() };
                var onlineElement = CreateElement(onlineFolder);
                onlineElements.Add(onlineElement);
                BuildupProjectTree(onlineElement, onlineFolder, recursive);
            }

            if (!(offlineFolder is null))
            {
                OfflineElements = new ListCollectionView(offlineElements) { CustomSort = new ElementComparer() };
                var offlineElement = CreateElement(offlineFolder);
                offlineElements.Add(offlineElement);
                BuildupProjectTree(offlineElement, offlineFolder, recursive);
            }
        }

        [Dependency] public IProjectManager ProjectManager { get; set; }

        [Dependency] public IConnectionManager ConnectionManager { get; set; }

        [Dependency] public IDeviceDisplayInfoProvider DeviceDisplayInfoProvider { get; set; }

        public DetailsViewModel DetailsViewModel { get; }

        public ListCollectionView OnlineElements { get; }
        /// <summary>
        /// The backing collections are never null, so these reduce to whether the constructor added
        /// a root element.
        /// </summary>
        public bool HasOnlineElements => !(onlineElements is null) && onlineElements.Count > 0;
        public bool HasOfflineElements => !(offlineElements is null) && offlineElements.Count > 0;

        public ListCollectionView OfflineElements { get; }

        public IDevice SelectedDevice { get; private set; }

        public DelegateCommand ApplyCommand { get; }

        public ICommand OnlineSelectionChangedCommand { get; }

        public ICommand OfflineSelectionChangedCommand { get; }

        /// <summary>
        /// Acts only on tree elements whose project element is a key in disabledElements. With
        /// hideDevices such an element is hidden and skipped. Otherwise the active device is hidden
        /// when ShowCurrentDeviceName is false, and any other match is disabled, taking the
        /// dictionary text as its reason when that text is non-empty.
        /// </summary>
        public void SetDisabledElements(IProjectElement activeDevice,
            IDictionary<IProjectElement, string> disabledElements, bool hideDevices)
        {
            var list = GetAllElements(onlineElements).ToList();
            list.AddRange(GetAllElements(offlineElements));
            // Resolved from SystemManager here rather than through the injected
            // DeviceDisplayInfoProvider property.
            var deviceDisplayInfoProvider = Engineering.SystemManager.GetService<IDeviceDisplayInfoProvider>();
            var currentDeviceNameToJoin = new List<string>();
            foreach (var element in list)
            {
                if (!disabledElements.ContainsKey(element.ProjectElement))
                {
                    continue;
                }

                if (hideDevices)
                {
                    element.IsVisible = false;
                    continue;
                }

                if (element.ProjectElement.Equals(activeDevice) && !this.ShowCurrentDeviceName)
                {
                    element.IsVisible = false;
                }
                else
                {
                    element.IsEnabled = false;
                    if (!string.IsNullOrEmpty(disabledElements[element.ProjectElement]))
                    {
                        element.ReasonForDisabling = disabledElements[element.ProjectElement];
                    }
                }

                // Keys that match a tree element must be devices, because any other project
                // element makes this cast throw. Each entry reaching this point adds "DisplayText
                // (ProductName)"; for two devices the joined result reads "A (P1), B (P2)".
                var device = (IDevice)element.ProjectElement;
                currentDeviceNameToJoin.Add(string.Format("{0} ({1})", deviceDisplayInfoProvider.GetDeviceDisplayInfo(device).DeviceDisplayText, deviceDisplayInfoProvider.GetDeviceDisplayInfo(device).DeviceProductName));
            }
            this.CurrentDeviceName = string.Join(", ", currentDeviceNameToJoin.ToArray());
            // CurrentDeviceName and ShowCurrentDeviceName are plain auto-properties, so the
            // bindings are notified here by hand.
            OnPropertyChanged("CurrentDeviceName");
            OnPropertyChanged("ShowCurrentDeviceName");
        }

        public string CurrentDeviceName { get; set; }
        public bool ShowCurrentDeviceName { get; set; }

        /// <summary>
        /// Takes the first selected element, in depth-first order, from the tree that fired. It
        /// clears every selection in the other tree and shows the element in the details panel. A
        /// selected folder, or no selection at all, leaves SelectedDevice null, which disables
        /// ApplyCommand once it is re-evaluated.
        /// </summary>
        private void SelectionChanged(bool online)
        {
            var elements = GetAllElements(online ? onlineElements : offlineElements);
            IDevice selectedDevice = null;
            foreach (var element in elements)
            {
                if (!element.IsSelected)
                {
                    continue;
                }

                UnselectElements(online ? offlineElements : onlineElements);
                DetailsViewModel.Update(element);
                selectedDevice = element.ProjectElement as IDevice;
                break;
            }

            SelectedDevice = selectedDevice;
            OnPropertyChanged(nameof(SelectedDevice));
            ApplyCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Goes through GetAllElements so that entries nested in folders are cleared too.
        /// </summary>
        private void UnselectElements(IEnumerable<Element> elements)
        {
            foreach (var element in GetAllElements(elements))
            {
                element.IsSelected = false;
            }
        }

        /// <summary>
        /// Guards against a direct Execute call with no selection; CanApply already disables the
        /// command in that case.
        /// </summary>
        private void Apply()
        {
            if (SelectedDevice is null)
            {
                return;
            }

            closeAction.Invoke();
        }

        private bool CanApply()
        {
            return !(SelectedDevice is null);
        }

        /// <summary>
        /// Flattens a tree depth-first with each parent before its children, e.g. root, device A,
        /// subfolder F, device in F, device B.
        /// </summary>
        private IEnumerable<Element> GetAllElements(IEnumerable<Element> elementList)
        {
            var result = new List<Element>();
            foreach (var element in elementList)
            {
                result.Add(element);
                if (element is Folder folder)
                {
                    result.AddRange(GetAllElements(folder.Elements));
                }
            }

            return result;
        }

        /// <summary>
        /// With recursive set, subfolders are descended into. Without it, subfolders are skipped
        /// entirely, so only direct non-folder children appear. Non-folder elements return at once.
        /// </summary>
        private void BuildupProjectTree(Element element, IProjectElement projectElement, bool recursive)
        {
            if (element is null || projectElement is null)
            {
                return;
            }

            if (element is Folder folder && projectElement is IFolder dtmFolder)
            {
                folder.IsExpanded = true;
                foreach (var child in ProjectManager.GetElements(dtmFolder))
                {
                    if (!recursive && child is IFolder)
                    {
                        continue;
                    }

                    // Children of project types that CreateElement does not wrap come back null
                    // and are dropped.
                    var childElement = CreateElement(child);
                    if (childElement is null)
                    {
                        continue;
                    }

                    folder.AddChild(childElement);
                    if (recursive)
                    {
                        BuildupProjectTree(childElement, child, recursive);
                    }
                }
            }
        }

        /// <summary>
        /// Tests each interface in turn without else, so when an object matches several, the last
        /// match wins; for example, the IUnidentifiedDevice check overrides IDevice. Devices are
        /// classed by live connection state, not by the folder they came from. Any other type
        /// returns null.
        /// </summary>
        private Element CreateElement(IProjectElement projectElement)
        {
            Element element = null;
            if (projectElement is IOfflineFolder offlineFolder)
            {
                element = new OfflineFolder(offlineFolder, true) { IsExpanded = true };
            }

            if (projectElement is IOnlineFolder onlineFolder)
            {
                element = new OnlineFolder(onlineFolder) { IsExpanded = true };
            }

            if (projectElement is IDevice device)
            {
                var deviceDisplayInfo = DeviceDisplayInfoProvider.GetDeviceDisplayInfo(device);
                if (ConnectionManager.GetConnectionState(device) == ConnectionState.Offline)
                {
                    element = new OfflineDevice(device, deviceDisplayInfo, true);
                }
                else
                {
                    element = new OnlineDevice(device, deviceDisplayInfo);
                }
            }

            if (projectElement is IUnidentifiedDevice unidentifiedDevice)
            {
                element = new UnidentifiedDevice(unidentifiedDevice);
            }

            // IsModified is queried only for elements that were wrapped, so unsupported types
            // never reach the project manager.
            if (element != null)
            {
              element.IsModified = ProjectManager.IsModified(projectElement, true);
            }

            return element;
        }
    }
}
