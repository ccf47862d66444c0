/*
 * Joins an online and an offline folder tree into one device list: it merges their selections,
 * keeps a selection in only one tree at a time, and passes the result to the details panel, the
 * toolbar and the SelectionChanged event. Services are injected through the Dependency properties,
 * so nothing runs unless SystemManager is initialized. Events from device links, double axes,
 * connection information and device display names refresh link highlighting or the details of the
 * selected device. The display mode is held by the display info provider, and this class copies it
 * to both folder trees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Navigator.Contracts.Model;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.WpfInfrastructure;
using Lanrovel.Gui.DeviceToolbox.DeviceDetails;
using Lanrovel.Gui.DeviceToolbox.DeviceViewModel;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Microsoft.Practices.Unity;

namespace Lanrovel.Gui.DeviceTree.ViewModels
{
    /// <summary>
    ///     Provides interaction between the view and the model.
    /// </summary>
    internal class DeviceListViewModel : BindableObject, INavigationControl
    {
        /// <summary>
        /// Captures the thread that built the view model, so that SelectElements can move calls
        /// from other threads onto it.
        /// </summary>
        private readonly Dispatcher dispatcher;
        /// <summary>
        /// CurrentDisplayMode reads this dictionary by the provider's current mode, so that mode
        /// has to be one of the available modes or the lookup throws.
        /// </summary>
        private readonly Dictionary<DeviceDisplayMode, DisplayModeViewModel> displayModes = new Dictionary<DeviceDisplayMode, DisplayModeViewModel>();

        public DeviceListViewModel()
        {
            // If SystemManager is not initialized, every service and every get-only property,
            // including both folder trees, stays null.
            if(SystemManager.IsInitialized)
            {
               // Injection must come first, because InitializeDisplayModes and CurrentDisplayMode
               // use the injected DeviceDisplayInfoProvider.
               SystemManager.InjectServices(this);

               this.InitializeDisplayModes();

               this.Navigator.Register(this);

               this.dispatcher = Dispatcher.CurrentDispatcher;
               this.DetailsViewModel = new DetailsViewModel();
               this.ToolbarViewModel = new ToolbarViewModel(this);

               // Both trees start in the provider's current display mode, which is read through
               // the dictionary filled just above.
               this.OnlineFolders = new FoldersViewModel(true) { DisplayMode = this.CurrentDisplayMode.DeviceDisplayMode };
               this.OnlineFolders.SelectionChanged += this.OnlineFoldersOnSelectionChanged;
               this.OnlineFolders.ElementsChanged += this.OnlineElementsChanged;
               this.OfflineFolders = new FoldersViewModel(false) { DisplayMode = this.CurrentDisplayMode.DeviceDisplayMode };
               this.OfflineFolders.SelectionChanged += this.OfflineFoldersOnSelectionChanged;
               this.OfflineFolders.ElementsChanged += this.OfflineElementsChanged;

               this.DeviceLinks.DeviceLinkAdded += this.DeviceLinksChanged;
               this.DeviceLinks.DeviceLinkRemoved += this.DeviceLinksChanged;
               this.DoubleAxes.DoubleAxisLinkChanged += this.DoubleAxesOnDoubleAxisLinkChanged;

               this.OfflineFrameFacade.ConnectionInformationChanged += this.OnConnectionInformationChanged;

               this.DeviceManager.DeviceDisplayNameChanged += this.DeviceManagerOnDeviceDisplayNameChanged;
            }
        }

        private void InitializeDisplayModes()
        {
            // Dictionary.Add throws if the provider lists the same mode twice.
            foreach (var displayMode in this.DeviceDisplayInfoProvider.AvailableDeviceDisplayModes)
            {
                this.displayModes.Add(displayMode, new DisplayModeViewModel(displayMode));
            }
        }

        [Dependency]
        public INavigator Navigator { get; set; }

        [Dependency]
        public IDeviceDisplayInfoProvider DeviceDisplayInfoProvider { get; set; }

        [Dependency]
        public IDeviceLinks DeviceLinks { get; set; }

        [Dependency]
        public IDoubleAxes DoubleAxes { get; set; }

        [Dependency]
        public IOfflineFrameFacade OfflineFrameFacade { get; set; }

        [Dependency]
        public IDeviceManager DeviceManager { get; set; }

        public FoldersViewModel OnlineFolders { get; }

        public FoldersViewModel OfflineFolders { get; }

        public bool HasOnlineFolders => this.OnlineFolders.Elements.Any();
        public bool HasOfflineFolders => this.OfflineFolders.Elements.Any();

        public IEnumerable<DisplayModeViewModel> DisplayModes => this.displayModes.Values;

        public DisplayModeViewModel CurrentDisplayMode
        {
            get => this.displayModes[this.DeviceDisplayInfoProvider.CurrentDeviceDisplayMode];
            set
            {
                // The provider is written first, so the getter used below and in OnPropertyChanged
                // reads back the new mode.
                this.DeviceDisplayInfoProvider.CurrentDeviceDisplayMode = value.DeviceDisplayMode;

                this.OnPropertyChanged();

                // The null checks cover the case where the trees were never created because
                // SystemManager was not initialized.
                if (this.OnlineFolders != null)
                {
                    this.OnlineFolders.DisplayMode = this.CurrentDisplayMode.DeviceDisplayMode;
                }
                if (this.OfflineFolders != null)
                {
                    this.OfflineFolders.DisplayMode = this.CurrentDisplayMode.DeviceDisplayMode;
                }
            }
        }

        public DetailsViewModel DetailsViewModel { get; }

        public ToolbarViewModel ToolbarViewModel { get; }

        /// <summary>
        /// Selecting in one tree clears the other tree, so the selection only ever comes from one
        /// side.
        /// </summary>
        private void OfflineFoldersOnSelectionChanged(object sender, EventArgs e)
        {
            this.OnlineFolders.ClearSelection();
            this.OnSelectionChanged();
        }

        private void OnlineFoldersOnSelectionChanged(object sender, EventArgs eventArgs)
        {
            this.OfflineFolders.ClearSelection();
            this.OnSelectionChanged();
        }

        private void OnlineElementsChanged(object sender, EventArgs eventArgs)
        {
            this.OnPropertyChanged(nameof(this.HasOnlineFolders));
        }

        /// <summary>
        /// After the offline elements change, the details are rebuilt for the first selected
        /// element, even when several are selected. An offline device element also gets fresh
        /// display info.
        /// </summary>
        private void OfflineElementsChanged(object sender, EventArgs eventArgs)
        {
            this.OnPropertyChanged(nameof(this.HasOfflineFolders));

            if (this.SelectedElements.Count > 0)
            {
                this.DetailsViewModel.Update(this.GetElement(this.SelectedElements[0]));

                if (this.SelectedElements[0] is IDevice device && this.GetElement(device) is OfflineDevice deviceElement)
                    {
                        deviceElement.UpdateDisplayMode(this.DeviceDisplayInfoProvider.GetDeviceDisplayInfo(device));
                    }
            }
        }

        /// <summary>
        /// Builds a new list on each read, with online selections first and offline ones after, so
        /// every access reflects the current tree state.
        /// </summary>
        public ReadOnlyCollection<IProjectElement> SelectedElements
        {
            get
            {
                var selectedElements = new List<IProjectElement>(this.OnlineFolders.SelectedElements);
                selectedElements.AddRange(this.OfflineFolders.SelectedElements);

                return new ReadOnlyCollection<IProjectElement>(selectedElements);
            }
        }

        /// <summary>
        /// Returns an empty new list when the parent is null or is not a Folder in either tree.
        /// </summary>
        public IList<IProjectElement> GetSortedElements(IProjectElement parent)
        {
            if (parent != null && this.GetElement(parent) is Folder folderElement)
            {
                return folderElement.SortedElements;
            }

            return new List<IProjectElement>();
        }

        /// <summary>
        /// A null argument does nothing. A call from another thread is run synchronously on the
        /// captured dispatcher and then returns.
        /// </summary>
        public void SelectElements(IEnumerable<IProjectElement> elements)
        {
            if (elements == null)
            {
                return;
            }

            if (!this.dispatcher.CheckAccess())
            {
                this.dispatcher.Invoke(() => this.SelectElements(elements));
                return;
            }

            // The sequence is turned into a list once because it is passed to both trees.
            var projectElements = elements as IList<IProjectElement> ?? elements.ToList();
            // Both trees are cleared before selecting, so elements from an earlier selection in
            // either tree are dropped.
            this.OnlineFolders.ClearSelection();
            this.OfflineFolders.ClearSelection();
            this.OnlineFolders.SelectElements(projectElements);
            this.OfflineFolders.SelectElements(projectElements);
            // These commands depend on the selection, so their enabled state is checked again.
            this.ToolbarViewModel.SelectLinksCommand.RaiseCanExecuteChanged();
            this.ToolbarViewModel.RemoveLinkCommand.RaiseCanExecuteChanged();
            this.ToolbarViewModel.CombineSeparateDevicesCommand.RaiseCanExecuteChanged();

            this.UpdateSelectedDeviceLinks();
            this.OnSelectionChanged();
        }

        public event EventHandler<EventArgs> SelectionChanged;

        /// <summary>
        /// Order: link highlights, toolbar, details, then subscribers. For example, with two
        /// elements selected the details are cleared; with exactly one, they show that element.
        /// </summary>
        protected virtual void OnSelectionChanged()
        {
            this.UpdateSelectedDeviceLinks();
            this.ToolbarViewModel.OnSelectionChanged();
            
            if (this.SelectedElements.Count != 1)
            {
                this.DetailsViewModel.Clear();
            }
            else
            {
                this.DetailsViewModel.Update(this.GetElement(this.SelectedElements[0]));
            }

            this.SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Uses the tree element's text if the element is in either tree, and the project element's
        /// DisplayName otherwise.
        /// </summary>
        public string GetDisplayText(IProjectElement element)
        {
            var deviceViewModel = this.GetElement(element);
            if (deviceViewModel != null)
            {
                return deviceViewModel.Text;
            }
            else
            {
                return element.DisplayName;
            }
        }

        public event EventHandler DisplayTextsChanged;

        protected virtual void OnDisplayTextsChanged()
        {
            this.DisplayTextsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The online tree is searched first. The result is null if neither tree holds the element.
        /// </summary>
        private Element GetElement(IProjectElement projectElement)
        {
            return this.OnlineFolders.GetElement(projectElement) ?? this.OfflineFolders.GetElement(projectElement);
        }

        /// <summary>
        /// Adding and removing a link both refresh the link display in both trees and then reapply
        /// the selection highlights.
        /// </summary>
        private void DeviceLinksChanged(object o, DeviceLinksEventArgs deviceLinksEventArgs)
        {
            this.OnlineFolders.UpdateDeviceLinks();
            this.OfflineFolders.UpdateDeviceLinks();
            this.UpdateSelectedDeviceLinks();
        }

        /// <summary>
        /// A double-axis link change refreshes the links of the offline tree only.
        /// </summary>
        private void DoubleAxesOnDoubleAxisLinkChanged(object sender, DoubleAxisEventArgs e)
        {
            this.OfflineFolders.UpdateDeviceLinks();
        }

        /// <summary>
        /// Clears all link highlights, then marks each selected element and the device linked to it
        /// in both trees. The element itself is passed as null when it is not an IDevice.
        /// </summary>
        private void UpdateSelectedDeviceLinks()
        {
            this.OnlineFolders.ClearLinkSelection();
            this.OfflineFolders.ClearLinkSelection();
            foreach (var selectedElement in this.SelectedElements)
            {
                var selectedDevice = selectedElement as IDevice;
                this.OnlineFolders.SetLinkSelected(selectedDevice);
                this.OfflineFolders.SetLinkSelected(selectedDevice);

                var linkedDevice = this.DeviceLinks.GetLinkedDevice(selectedDevice);
                this.OnlineFolders.SetLinkSelected(linkedDevice);
                this.OfflineFolders.SetLinkSelected(linkedDevice);
            }
        }

        private void OnConnectionInformationChanged(object sender, ConnectionInformationEventArgs connectionInformationEventArgs)
        {
            // Acts only when exactly one element is selected and it is the same instance as the
            // event's device, compared by reference.
            if (this.SelectedElements.Count == 1 && ReferenceEquals(this.SelectedElements[0], connectionInformationEventArgs.Device))
            {
                var deviceElement = this.GetElement(connectionInformationEventArgs.Device) as Device;
                if (deviceElement != null)
                {
                    this.DetailsViewModel.Update(deviceElement);
                }

                deviceElement?.UpdateDisplayMode(this.DeviceDisplayInfoProvider.GetDeviceDisplayInfo(connectionInformationEventArgs.Device));
            }
        }

        private void DeviceManagerOnDeviceDisplayNameChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            if (this.SelectedElements.Count == 1 && ReferenceEquals(this.SelectedElements[0], deviceEventArgs.Device))
            {
                if (this.GetElement(deviceEventArgs.Device) is Element deviceElement)
                {
                    // When SystemManager.Main reports InvokeRequired, the details update runs
                    // through its Invoke; otherwise it runs directly on the current thread.
                    if (SystemManager.Main.InvokeRequired)
                    {
                        SystemManager.Main.Invoke((Action<Element>)this.DetailsViewModel.Update, new object[] { deviceElement });
                    }
                    else
                    {
                        this.DetailsViewModel.Update(deviceElement);
                    }
                }
            }
        }
    }
}
