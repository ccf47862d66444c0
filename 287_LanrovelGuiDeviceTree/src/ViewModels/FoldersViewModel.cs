/*
 * Builds and maintains a tree of view-model elements that mirrors project elements, either as the
 * online view or the offline view depending on a constructor flag. Once the system manager is
 * initialized, injected services are subscribed to. Project additions and removals create or
 * remove tree elements. Modified-state, connection and saved-state events update flags on matching
 * elements. Display-mode and offline-save events re-run a recursive refresh that updates display
 * info and sorts folders. Lookups walk the tree recursively, comparing ProjectElement by
 * reference. Selections from the tree view are checked against mixing rules: an invalid selection
 * is undone from lastValidSelection, and SelectionChanged fires only when the selected set differs
 * from that snapshot.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Lanrovel.Engineering.ApplicationLogic.Contracts;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ParameterStateManager.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.WpfInfrastructure;
using Lanrovel.Gui.DeviceToolbox.DeviceViewModel;
using Lanrovel.Gui.DeviceTree.Rename;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Microsoft.Practices.Unity;
using IParameterStateManager = Lanrovel.Engineering.ParameterStateManager.Contracts.Services.IParameterStateManager;
using UnidentifiedDevice = Lanrovel.Gui.DeviceToolbox.DeviceViewModel.UnidentifiedDevice;

namespace Lanrovel.Gui.DeviceTree.ViewModels
{
    /// <summary>
    /// Passes null as parent to the base Folder, so this object is the root of the tree, and
    /// elements whose Parent is this object are top-level.
    /// </summary>
    internal class FoldersViewModel : Folder
    {
        #region Fields

        /// <summary>
        /// Captured in the constructor; handlers that may run off the UI thread use it to marshal
        /// their work back.
        /// </summary>
        private readonly Dispatcher dispatcher;
        /// <summary>
        /// Decides which element kinds CreateElement builds: online folders and connected devices,
        /// or offline folders and disconnected devices.
        /// </summary>
        private readonly bool showOnlineFolders;
        /// <summary>
        /// Set by AddElement when a top-level offline folder is created and cleared when that
        /// folder is removed; its Children are handed to the offline frame facade.
        /// </summary>
        private OfflineFolder offlineFolder;
        private OnlineFolder onlineFolder;
        /// <summary>
        /// Bound collection of items selected in the tree view; ValidateSelection counts its items
        /// by type.
        /// </summary>
        private ObservableCollection<object> selectedItems = new ObservableCollection<object>();
        /// <summary>
        /// Snapshot of the last selection that passed validation and was reported. It is used to
        /// restore the tree after an invalid selection and to suppress repeated SelectionChanged
        /// events.
        /// </summary>
        private readonly List<Element> lastValidSelection = new List<Element>();

        #endregion Fields

        #region Constructors

        public FoldersViewModel(bool showOnlineFolders)
            : base(null)
        {
            this.showOnlineFolders = showOnlineFolders;
            // Dispatcher.CurrentDispatcher belongs to the constructing thread, so constructing on
            // the UI thread is what makes the later marshalling target that thread.
            dispatcher = Dispatcher.CurrentDispatcher;

            // When the system manager is not initialized, the [Dependency] properties stay unset
            // and no events are hooked, so the tree does not follow project changes.
            if (Engineering.SystemManager.IsInitialized)
            {
                // Injection must come first because every subscription below goes through the
                // injected properties.
                Engineering.SystemManager.InjectServices(this);

                ProjectManager.ProjectElementAdded += ProjectManagerOnProjectElementAdded;
                ProjectManager.ProjectElementsRemoved += ProjectManagerOnProjectElementsRemoved;
                ProjectManager.IsModifiedChanged += ProjectManager_IsModifiedChanged;

                ParameterStateManager.ParametersSavedStateChanged += ParameterStateManagerOnParametersSavedStateChanged;
                ConnectionManager.ConnectionStateChanged += ConnectionManagerOnConnectionStateChanged;
                OfflineFrameFacade.OfflineDataSaved += OfflineDataSaved;
                DeviceDisplayInfoProvider.DeviceDisplayModeChanged += DisplayNamesOnDeviceDisplayModeChanged;
                DeviceManager.DeviceDisplayNameChanged += DeviceManagerOnDeviceDisplayNameChanged;
            }

            SelectionChangedCommand = new DelegateCommand(TreeViewSelectedItemsChanged);
            RenameCommand = new RenameCommand();
        }
        #endregion Constructors

        #region Properties

        [Dependency]
        public IProjectManager ProjectManager { get; set; }

        [Dependency]
        public IConnectionManager ConnectionManager { get; set; }

        [Dependency]
        public IParameterStateManager ParameterStateManager { get; set; }

        [Dependency]
        public IOfflineFrameFacade OfflineFrameFacade { get; set; }

        [Dependency]
        public IDeviceDisplayInfoProvider DeviceDisplayInfoProvider { get; set; }

        [Dependency]
        public IDeviceManager DeviceManager { get; set; }

        public DeviceDisplayMode DisplayMode
        {
            get { return DeviceDisplayInfoProvider.CurrentDeviceDisplayMode; }
            set { DeviceDisplayInfoProvider.CurrentDeviceDisplayMode = value; }
        }

        /// <summary>
        /// The setter swaps the collection and then calls OnSelectionChanged, which compares the
        /// IsSelected flags in the tree, not the new collection's contents, with
        /// lastValidSelection.
        /// </summary>
        public ObservableCollection<object> SelectedItems
        {
            get { return selectedItems; }
            set
            {
                selectedItems = value;
                OnSelectionChanged();
            }
        }

        /// <summary>
        /// Clears the IsSelected flags in the whole tree and the snapshot. It leaves selectedItems
        /// untouched and raises no SelectionChanged.
        /// </summary>
        public void ClearSelection()
        {
           ClearSelection(Elements);
            lastValidSelection.Clear();
        }

        #endregion Properties

        #region Private Methods

        public event EventHandler ElementsChanged;

        public void UpdateDeviceLinks()
        {
            foreach (var element in GetAllElements(Elements))
            {
                (element as Device)?.UpdateDeviceLinkState();
            }
        }

        public void ClearLinkSelection()
        {
            foreach (var element in GetAllElements(Elements))
            {
                var device = element as Device;
                if (device != null)
                {
                    device.IsLinkedDeviceSelected = false;
                }
            }
        }

        /// <summary>
        /// Marks only the first element found for the device and leaves other marks alone, so
        /// ClearLinkSelection is needed to reset earlier marks.
        /// </summary>
        public void SetLinkSelected(IDevice device)
        {
            var element = FindElement(Elements, device) as Device;
            if (element != null)
            {
                element.IsLinkedDeviceSelected = true;
            }
        }

        public Element GetElement(IProjectElement projectElement)
        {
            return FindElement(Elements, projectElement);
        }

        /// <summary>
        /// Returns a flat list: all direct elements first, then each folder's descendants appended
        /// in turn. For example, root [A(folder holding a1), B] gives [A, B, a1]. The input is
        /// materialized so it can be enumerated twice.
        /// </summary>
        private IEnumerable<Element> GetAllElements(IEnumerable<Element> elements)
        {
            var allElements = new List<Element>();
            var elementsList = elements as IList<Element> ?? elements.ToList();
            allElements.AddRange(elementsList);

            foreach (var element in elementsList)
            {
                var folder = element as Folder;
                if (folder != null)
                {
                    allElements.AddRange(GetAllElements(folder.Elements));
                }
            }
            return allElements;
        }

        /// <summary>
        /// Refreshes display info through the whole tree, then sorts the root's own children.
        /// </summary>
        private void UpdateTreeElements()
        {
            UpdateTreeElements(Elements);
            Sort();
        }

        private void UpdateTreeElements(IEnumerable<Element> elements)
        {
            // Selected elements are gathered from the whole tree before folders are re-sorted, and
            // their IsSelected flags are set again at the end. This call repeats at each recursion
            // level.
            var selectedElements = GetSelectedElements(Elements);
            foreach (var element in elements)
            {
                var device = element as Device;
                device?.UpdateDisplayMode(this.DeviceDisplayInfoProvider.GetDeviceDisplayInfo(device.ProjectElement as IDevice));

                var folder = element as Folder;
                if (folder != null)
                {
                    UpdateTreeElements(folder.Elements);
                    // Each folder is sorted only after its own children have been refreshed.
                    folder.Sort();
                    // Only the offline folder's children are handed to the facade's view.
                    if (folder == offlineFolder)
                    {
                        OfflineFrameFacade.OfflineDevicesCollectionView = folder.Children;
                    }
                }
            }

            foreach (var selectedElement in selectedElements)
            {
                selectedElement.IsSelected = true;
            }
        }

        #endregion


        #region Event Handlers

        private void ProjectManagerOnProjectElementAdded(object sender,
                                                         ProjectElementEventArgs projectElementEventArgs)
        {
            // Invoke is synchronous, so the raising thread waits until the element has been added
            // on the dispatcher thread.
            dispatcher.Invoke(new Action(() => AddElement(projectElementEventArgs.ProjectElement)));
        }

        private void ProjectManagerOnProjectElementsRemoved(object sender,
                                                            ProjectElementsEventArgs projectElementsEventArgs)
        {
            foreach (var projectElement in projectElementsEventArgs.ProjectElements)
            {
                var element = FindElement(Elements, projectElement);
                if (element == null)
                {
                    continue;
                }

                // Top-level elements have no parent or have this root as parent. Only the online
                // and offline folders get special handling here, including clearing their tracking
                // fields.
                if (element.Parent == null || element.Parent == this)
                {
                    if (element is OnlineFolder)
                    {
                        Remove(onlineFolder);
                        onlineFolder = null;
                    }
                    if (element is OfflineFolder)
                    {
                        Remove(offlineFolder);
                        OfflineFrameFacade.OfflineDevicesCollectionView = offlineFolder?.Children;
                        offlineFolder = null;
                    }

                    OnPropertyChanged("RootElements");
                }
                else
                {
                    var parentFolder = element.Parent as Folder;
                    if (parentFolder != null)
                    {
                        parentFolder.Remove(element);
                    }
                }

                // Runs for every found element, top-level or nested, so removed elements and their
                // descendants can't be restored as a selection later.
                RemoveFromSelection(element);
            }

            OnElementsChanged();
        }
        

        /// <summary>
        /// Removes the element and, recursively, every element under it from both the bound
        /// selection and the snapshot.
        /// </summary>
        private void RemoveFromSelection(Element element)
        {
            if (selectedItems.Contains(element))
            {
                selectedItems.Remove(element);
            }

            if (lastValidSelection.Contains(element))
            {
                lastValidSelection.Remove(element);
            }

            var folder = element as Folder;
            if (folder != null)
            {
                foreach (var childElement in folder.Elements)
                {
                    RemoveFromSelection(childElement);
                }
            }
        }

        /// <summary>
        /// Elements whose parent is the current project are attached to the root only if they are
        /// online or offline folders; the offline folder is inserted at index 0 so it comes first.
        /// Any other element joins the tree folder that matches its parent, and is dropped if no
        /// such folder exists. ElementsChanged still fires whenever CreateElement returned an
        /// element.
        /// </summary>
        private void AddElement(IProjectElement projectElement)
        {
            var parent = ProjectManager.GetParent(projectElement);
            var newElement = CreateElement(projectElement);
            if (newElement == null)
            {
                return;
            }

            if (parent == ProjectManager.CurrentProject)
            {
                var newOnlineFolder = newElement as OnlineFolder;
                if (newOnlineFolder != null)
                {
                    onlineFolder = newOnlineFolder;
                    AddChild(onlineFolder);
                }

                var newOfflineFolder = newElement as OfflineFolder;
                if (newOfflineFolder != null)
                {
                    offlineFolder = newOfflineFolder;
                    InsertChild(0, offlineFolder);
                    OfflineFrameFacade.OfflineDevicesCollectionView = offlineFolder.Children;
                }
            }
            else
            {
                var parentFolder = FindElement(Elements, parent) as Folder;
                if (parentFolder != null)
                {
                    parentFolder.AddChild(newElement);
                }
            }

            OnElementsChanged();
        }

        /// <summary>
        /// Depth-first, pre-order search that returns the first element whose ProjectElement is the
        /// same reference, or null when there is no match.
        /// </summary>
        private Element FindElement(IEnumerable<Element> elements, IProjectElement searchedElement)
        {
            foreach (var element in elements)
            {
                if (element.ProjectElement == searchedElement)
                {
                    return element;
                }
                var folder = element as Folder;
                if (folder != null)
                {
                    var childElement = FindElement(folder.Elements, searchedElement);
                    if (childElement != null)
                    {
                        return childElement;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null for project elements that don't belong in this view. For example, in the
        /// online view a device whose state is Disconnected gets no element; in the offline view a
        /// device in any other state gets none. When several checks match, the later assignment
        /// wins.
        /// </summary>
        private Element CreateElement(IProjectElement projectElement)
        {
            Element createdElement = null;
            if (showOnlineFolders)
            {
                var onlineFolder = projectElement as IOnlineFolder;
                if (onlineFolder != null)
                {
                    createdElement = new OnlineFolder(onlineFolder) {IsExpanded = true};
                }

                var playgroundDevice = projectElement as IDevice;
                if (playgroundDevice != null)
                {
                    var displayInfo = DeviceDisplayInfoProvider.GetDeviceDisplayInfo(playgroundDevice);
                    if (ConnectionManager.GetConnectionState(playgroundDevice) != ConnectionState.Disconnected)
                    {
                        createdElement = new OnlineDevice(playgroundDevice, displayInfo);
                    }
                }

                // Checked after the IDevice test, so an element implementing both interfaces ends
                // up as an UnidentifiedDevice.
                var unidentifiedDevice = projectElement as IUnidentifiedDevice;
                if (unidentifiedDevice != null)
                {
                    createdElement = new UnidentifiedDevice(unidentifiedDevice);
                }
            }
            else
            {
                var offlineFolder = projectElement as IOfflineFolder;
                if (offlineFolder != null)
                {
                    createdElement = new OfflineFolder(offlineFolder, true) {IsExpanded = true};
                }

                var projectDevice = projectElement as IDevice;
                if (projectDevice != null)
                {
                    var displayInfo = DeviceDisplayInfoProvider.GetDeviceDisplayInfo(projectDevice);
                    if (ConnectionManager.GetConnectionState(projectDevice) == ConnectionState.Disconnected)
                    {
                        createdElement = new OfflineDevice(projectDevice, displayInfo, true);
                    }
                }
            }

            if (createdElement != null)
            {
                // New elements take their modified flag from the project manager with the second
                // argument true, the same argument used for devices in
                // ProjectManager_IsModifiedChanged.
                createdElement.IsModified = ProjectManager.IsModified(projectElement, true);
            }
            
            return createdElement;
        }

        private void ConnectionManagerOnConnectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            var element = FindElement(Elements, deviceEventArgs.Device) as OnlineDevice;
            if (element != null)
            {
                // Any state other than Connected counts as an error, not only Disconnected.
                element.HasError = (ConnectionManager.GetConnectionState(deviceEventArgs.Device) != ConnectionState.Connected);
            }
        }

        /// <summary>
        /// For a folder, the folder's own flag is queried with false. For any other element, the
        /// change is attributed to its owning device, found by walking up parents, and the device's
        /// flag is queried with true.
        /// </summary>
        private void ProjectManager_IsModifiedChanged(object sender, ProjectElementEventArgs e)
        {
            if (e.ProjectElement is IFolder)
            {
                var element = FindElement(Elements, e.ProjectElement);
                if (element != null)
                {
                    element.IsModified = ProjectManager.IsModified(e.ProjectElement, false);
                    return;
                }
            }
            else
            {
                var device = GetDevice(e.ProjectElement);
                var deviceElement = FindElement(Elements, device);
                if (deviceElement != null)
                {
                    deviceElement.IsModified = ProjectManager.IsModified(device, true);
                }
            }
        }

        /// <summary>
        /// Walks up the parent chain until it reaches an IDevice and returns it; returns null if
        /// the chain ends without one.
        /// </summary>
        private IProjectElement GetDevice(IProjectElement projectElement)
        {
            if (projectElement == null)
            {
                return null;
            }

            if (projectElement is IDevice)
            {
                return projectElement;
            }

            return GetDevice(ProjectManager.GetParent(projectElement));
        }

        /// <summary>
        /// Only online device elements are updated. A saved state of true clears
        /// IsParametersetChanged, false sets it, and an unknown (null) state also sets it.
        /// </summary>
        private void ParameterStateManagerOnParametersSavedStateChanged(object sender,
                                                                        ParametersSavedStateChangedEventArgs e)
        {
            foreach (var device in e.Devices)
            {
                var deviceElement = FindElement(this.Elements, device) as OnlineDevice;
                if (deviceElement != null)
                {
                    var state = ParameterStateManager.GetParametersSavedState(device);
                    if (state.HasValue)
                    {
                        deviceElement.IsParametersetChanged = !state.Value;
                    }
                    else
                    {
                        deviceElement.IsParametersetChanged = true;
                    }
                }
            }
        }
        #endregion

        #region Overrides of Folder

        /// <summary>
        /// The root shows no folder icons and never counts as online.
        /// </summary>
        public override string ClosedFolder
        {
            get { return null; }
        }

        public override string OpenedFolder
        {
            get { return null; }
        }

        public override bool IsOnline
        {
            get { return false; }
        }

        #endregion

        /// <summary>
        /// Builds a new snapshot on every read, in depth-first pre-order, from the IsSelected
        /// flags.
        /// </summary>
        public Engineering.ReadOnlyCollection<IProjectElement> SelectedElements
        {
            get { return new Engineering.ReadOnlyCollection<IProjectElement>(GetSelectedProjectElements(Elements)); }
        }

        public ICommand SelectionChangedCommand { get; }

        public ICommand RenameCommand { get; }

        /// <summary>
        /// Null input is ignored, and calls from other threads are re-invoked on the dispatcher.
        /// Every element found is selected and its ancestors are expanded so it becomes visible.
        /// Neither the snapshot nor SelectionChanged is updated here.
        /// </summary>
        public void SelectElements(IEnumerable<IProjectElement> elements)
        {
            if (elements == null)
            {
                return;
            }
            if (!dispatcher.CheckAccess())
            {
                dispatcher.Invoke(new Action(() => SelectElements(elements)));
                return;
            }

            ClearSelection(Elements);

            foreach (var element in elements)
            {
                var vm = FindElement(Elements, element);
                if (vm != null)
                {
                    vm.IsSelected = true;
                    ExpandParent(vm);
                }
            }
        }

        public event EventHandler<EventArgs> SelectionChanged;

        protected virtual void OnSelectionChanged()
        {
            // Equal counts plus no element outside the snapshot count as no change. For example,
            // if the snapshot is {A, B}, a current selection of {B, A} raises nothing, while {A,
            // C} raises the event.
            var currentSelection = GetSelectedElements(Elements).ToList();
            // check if selection is the same as the last valid selection
            if (currentSelection.Count == lastValidSelection.Count &&
                !currentSelection.Except(lastValidSelection).Any())
            {
                return;
            }

            lastValidSelection.Clear();
            // The snapshot is rebuilt by walking the tree a second time rather than copying
            // currentSelection.
            lastValidSelection.AddRange(GetSelectedElements(Elements));

            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        private IEnumerable<IProjectElement> GetSelectedProjectElements(IEnumerable<Element> elements)
        {
            var selectedProjectElements = new List<IProjectElement>();
            foreach (var element in elements)
            {
                if (element.IsSelected)
                {
                    // Devices and folders contribute their ProjectElement; unidentified devices
                    // contribute UnidentifiedDeviceObject instead.
                    if (element is Device || element is Folder)
                    {
                        selectedProjectElements.Add(element.ProjectElement);
                    }

                    var unidentifiedDevice = element as UnidentifiedDevice;
                    if (unidentifiedDevice != null)
                    {
                        selectedProjectElements.Add(unidentifiedDevice.UnidentifiedDeviceObject);
                    }
                }

                var folder = element as Folder;
                if (folder != null)
                {
                    selectedProjectElements.AddRange(GetSelectedProjectElements(folder.Elements));
                }
            }

            return selectedProjectElements;
        }
        
        private IEnumerable<Element> GetSelectedElements(IEnumerable<Element> elements)
        {
            var selectedElements = new List<Element>();
            foreach (var element in elements)
            {
                if (element.IsSelected)
                {
                    selectedElements.Add(element);
                }

                var folder = element as Folder;
                if (folder != null)
                {
                    selectedElements.AddRange(GetSelectedElements(folder.Elements));
                }
            }

            return selectedElements;
        }


        private void ClearSelection(IEnumerable<Element> elements)
        {
            foreach (var element in elements)
            {
                element.IsSelected = false;

                var folder = element as Folder;
                if (folder != null)
                {
                    ClearSelection(folder.Elements);
                }
            }
        }

        /// <summary>
        /// A valid selection is reported through OnSelectionChanged. An invalid one is undone by
        /// clearing all flags and re-selecting the snapshot; the bound SelectedItems collection is
        /// not rewritten here.
        /// </summary>
        private void TreeViewSelectedItemsChanged()
        {
            if (ValidateSelection())
            {
                OnSelectionChanged();
            }
            else
            {
                ClearSelection(Elements);
                foreach (var element in lastValidSelection)
                {
                    element.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Counts folders, online devices and offline devices among SelectedItems; items of other
        /// types are not counted and never cause a rejection. For example, one folder plus one
        /// offline device gives folderCount 1 and offlineDeviceCount 1, which the third rule
        /// rejects.
        /// </summary>
        private bool ValidateSelection()
        {
            int folderCount = 0;
            int onlineDeviceCount = 0;
            int offlineDeviceCount = 0;

            foreach (var selectedItem in SelectedItems)
            {
                if (selectedItem is Folder)
                {
                    folderCount++;
                }
                if (selectedItem is OnlineDevice)
                {
                    onlineDeviceCount++;
                }
                if (selectedItem is OfflineDevice)
                {
                    offlineDeviceCount++;
                }
            }

            //Only one folder can be selected at a time
            if (folderCount > 1)
            {
                return false;
            }
            //Online- and Offline devices cannot be mixed
            if (onlineDeviceCount > 0 && offlineDeviceCount > 0)
            {
                return false;
            }
            //Folders and devices cannot be mixed
            if (folderCount > 0 && (onlineDeviceCount + offlineDeviceCount) > 0)
            {
                return false;
            }

            return true;
        }

        protected virtual void OnElementsChanged()
        {
            ElementsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Re-invokes itself on the dispatcher when raised from another thread. The offline folder
        /// is updated only if it exists, but the full tree refresh runs in either case.
        /// </summary>
        private void OfflineDataSaved(object sender, EventArgs eventArgs)
        {
            if (!dispatcher.CheckAccess())
            {
                dispatcher.Invoke(new Action(() => OfflineDataSaved(sender, eventArgs)));
                return;
            }

            if (offlineFolder != null)
            {
                offlineFolder.Update();
                OnElementsChanged();
            }
            UpdateTreeElements();
        }

        private void DisplayNamesOnDeviceDisplayModeChanged(object sender, EventArgs eventArgs)
        {
            UpdateTreeElements();
        }

        /// <summary>
        /// Only the one device's element is refreshed, instead of the whole tree.
        /// </summary>
        private void DeviceManagerOnDeviceDisplayNameChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            var element = GetElement(deviceEventArgs.Device) as Device;
            element?.UpdateDisplayMode(this.DeviceDisplayInfoProvider.GetDeviceDisplayInfo(deviceEventArgs.Device));
        }

        /// <summary>
        /// Walks Parent links upward and sets IsExpanded on each Folder ancestor, stopping at the
        /// first parent that is not a Folder.
        /// </summary>
        private static void ExpandParent(Element element)
        {
            if (element == null)
            {
                return;
            }
            var parent = element.Parent as Folder;
            if (parent != null)
            {
                parent.IsExpanded = true;
                ExpandParent(parent);
            }
        }
    }
}
