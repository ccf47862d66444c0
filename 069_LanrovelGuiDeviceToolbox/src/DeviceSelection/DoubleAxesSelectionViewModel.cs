/*
 * Lists the devices directly inside one offline folder as candidates to pair with a fixed device,
 * SelectedDevice, into a double axis. CreateElement disables a candidate, with a reason, when it
 * is the same device, lacks an IDoubleAxis strategy, already belongs to a double axis or cannot
 * form one with SelectedDevice. Selecting an entry sets SelectedDeviceInDialog and refreshes the
 * details panel. ApplyCommand, enabled only while SelectedDeviceInDialog is set, asks DoubleAxes
 * to pair the two devices and then runs the close action.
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
using Lanrovel.Gui.DeviceToolbox.Properties;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Microsoft.Practices.Unity;
using ConnectionState = Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState;

namespace Lanrovel.Gui.DeviceToolbox.DeviceSelection
{
    public class DoubleAxesSelectionViewModel : BindableObject
    {
        private readonly System.Action closeAction;
        private readonly ObservableCollection<Element> offlineElements = new ObservableCollection<Element>();

        public DoubleAxesSelectionViewModel(IOfflineFolder offlineFolder, IDevice offlineDevice, System.Action closeAction)
        {
            // Injection must come before the tree is built, because CreateElement uses the
            // injected services.
            if (Engineering.SystemManager.IsInitialized)
            {
                Engineering.SystemManager.InjectServices(this);
            }

            // Set before the tree is built, since CreateElement compares every candidate against
            // it.
            SelectedDevice = offlineDevice;
            DetailsViewModel = new DetailsViewModel();
            OfflineSelectionChangedCommand = new DelegateCommand(SelectionChanged);
            ApplyCommand = new DelegateCommand(Apply, CanApply);
            this.closeAction = closeAction;
            if (!(offlineFolder is null))
            {
                OfflineElements = new ListCollectionView(offlineElements) { CustomSort = new ElementComparer() };
                var offlineElement = CreateElement(offlineFolder);

                offlineElements.Add(offlineElement);
                BuildupProjectTree(offlineElement, offlineFolder);
            }
        }

        [Dependency] public IProjectManager ProjectManager { get; set; }

        [Dependency] public IConnectionManager ConnectionManager { get; set; }

        [Dependency] public IDeviceDisplayInfoProvider DeviceDisplayInfoProvider { get; set; }

        [Dependency] public IDeviceStrategyManager DeviceStrategyManager { get; set; }

        [Dependency] public IDoubleAxes DoubleAxes { get; set; }

        [Dependency] public IOfflineFrameFacade OfflineFrameFacade { get; set; }

        public DelegateCommand ApplyCommand { get; }
        public string CurrentDeviceName { get; set; }

        public DetailsViewModel DetailsViewModel { get; }

        public ListCollectionView OfflineElements { get; }

        public IDevice SelectedDeviceInDialog { get; private set; }

        public IDevice SelectedDevice { get; }

        public ICommand OfflineSelectionChangedCommand { get; }

        /// <summary>
        /// Checks only the root folder and its direct children, which is the whole tree because
        /// BuildupProjectTree skips subfolders. With no break, the last selected element wins, and
        /// a selected folder gives a null device.
        /// </summary>
        private void SelectionChanged()
        {
            var elements = new List<Element>();
            IDevice selectedDevice = null;
            if (offlineElements.SingleOrDefault() is Folder rootFolder)
            {
                elements.Add(rootFolder);
                elements.AddRange(rootFolder.Elements);
                foreach (var element in elements)
                {
                    if (!element.IsSelected)
                    {
                        continue;
                    }

                    DetailsViewModel.Update(element);
                    selectedDevice = element.ProjectElement as IDevice;
                }
            }

            SelectedDeviceInDialog = selectedDevice;
            ApplyCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Wraps offline folders and devices whose connection state is Offline; any other element,
        /// including a device that is not offline, yields null and is skipped by the caller.
        /// </summary>
        private Element CreateElement(IProjectElement projectElement)
        {
            Element element = null;
            if (projectElement is IOfflineFolder offlineFolder)
            {
                element = new OfflineFolder(offlineFolder, false) { IsExpanded = true };
            }

            if (projectElement is IDevice device)
            {
                var deviceDisplayInfo = DeviceDisplayInfoProvider.GetDeviceDisplayInfo(device);
                if (ConnectionManager.GetConnectionState(device) == ConnectionState.Offline)
                {
                    element = new OfflineDevice(device, deviceDisplayInfo, false);
                    // A device with the same SystemName as the fixed device cannot pair with
                    // itself.
                    if (device.SystemName == SelectedDevice.SystemName)
                    {
                        element.IsEnabled = false;
                        element.ReasonForDisabling = Resources.SameDoubleAxisDevice;
                    }

                    // These checks run after the same-device check and overwrite its reason when
                    // they fail, so the shown reason is the last one that applies. For example,
                    // the fixed device without an IDoubleAxis strategy reads NoDoubleAxesStrategy.
                    // The else-if chain stops at the first of these three that fails.
                    if (DeviceStrategyManager.GetStrategy<IDoubleAxis>(device) is null)
                    {
                        element.IsEnabled = false;
                        element.ReasonForDisabling = Resources.NoDoubleAxesStrategy;
                    }
                    else if (DoubleAxes.IsPartOfDoubleAxis(device))
                    {
                        element.IsEnabled = false;
                        element.ReasonForDisabling = Resources.AlreadyDoubleAxis;
                    }
                    else if (!DoubleAxes.CanFormDoubleAxis(SelectedDevice, device))
                    {
                        element.IsEnabled = false;
                        element.ReasonForDisabling = Resources.DoubleAxisMismatch;
                    }
                }
            }
            if (element != null)
            {
              element.IsModified = ProjectManager.IsModified(projectElement, true);
            }

            // Any disabling reason also marks the device as unsuitable for a double axis.
            if (element is OfflineDevice offlineElement && element.ReasonForDisabling != null)
            {
                offlineElement.IsNotDoubleAxesSuitable = true;
            }
            return element;
        }

        /// <summary>
        /// Adds each non-folder child of the offline folder and never enters subfolders, so the
        /// recursive call on a device returns at once. Children are flagged as belonging to this
        /// dialog, and the folder is sorted after all of them are added.
        /// </summary>
        private void BuildupProjectTree(Element element, IProjectElement projectElement)
        {
            if (element is null || projectElement is null)
            {
                return;
            }

            if (!(element is Folder folder))
            {
                return;
            }

            if (!(projectElement is IFolder dtmFolder))
            {
                return;
            }

            folder.IsExpanded = true;
            foreach (var child in ProjectManager.GetElements(dtmFolder))
            {
                if (child is IFolder)
                {
                    continue;
                }

                var childElement = CreateElement(child);
                if (childElement is null)
                {
                    continue;
                }

                childElement.IsDoubleAxesViewModelDevice = true;
                folder.AddChild(childElement);
                BuildupProjectTree(childElement, child);
            }

            folder.Sort();
        }

        private void Apply()
        {
            // The pairing is created here, before the window closes, so the caller does not have
            // to create it.
            DoubleAxes.AddDoubleAxis(SelectedDevice, SelectedDeviceInDialog);
            closeAction.Invoke();
        }

        private bool CanApply()
        {
            return !(SelectedDeviceInDialog is null);
        }
    }
}
