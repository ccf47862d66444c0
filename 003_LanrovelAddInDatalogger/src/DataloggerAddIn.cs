/*
 * Hosts the datalogger trend view as an add-in tab and keeps one cached control for each selected
 * device, plus one shared control under a fixed key for multi-device or folder selections.
 * GetControlDescriptions decides from the selection whether the tab is offered at all. GetControl
 * then builds or reuses a control in the static automationObjectList. ReleaseAddInControl and the
 * device-removed handler take controls out of that cache. Before a control is disposed, the
 * handler empties its context and pushes that to its session. StartUpAddIn must run before devices
 * are removed, since it subscribes the handler that ShutDownAddIn later unsubscribes.
 */
namespace Lanrovel.AddIn.Datalogger
{
    #region Using directives
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.AddInManagement.Contracts.Model;
    using Lanrovel.Engineering.AddInManagement.Contracts.Services;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.Navigator.Contracts.Services;
    using Lanrovel.AddIn.Datalogger.Properties;
    using Lanrovel.Engineering.ProjectManager.Contracts.Services;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.ProjectManager;
    using System;
    using System.Collections;
    using System.Collections.Generic;    
    using System.Linq;
    #endregion

    /// <summary>
    /// DataloggerAddIn.
    /// </summary>
    public class DataloggerAddIn : IAddIn
    {
        /// <summary>
        /// trendControlDescription
        /// </summary>
        private IAddInControlDescription trendControlDescription;

        /// <summary>
        /// Holds whether the all device is selected or not
        /// </summary>
        private bool isAllDeviceSelected;

        /// <summary>
        /// Key for deviceName
        /// </summary>
        private const string keyAllDevices = "AllDevices";

        /// <summary>
        /// Holds the number of device in the all selected device
        /// </summary>
        private int deviceCount;

        /// <summary>
        /// Holds the device manager.
        /// </summary>
        private IDeviceManager deviceManager;

        /// <summary>
        /// Holds the navigator.
        /// </summary>
        private INavigator navigator;

        /// <summary>
        /// Holds the connection manager.
        /// </summary>
        private IConnectionManager connectionManager;

        /// <summary>
        /// automationObjectList
        /// </summary>
        static Hashtable automationObjectList = new Hashtable();

        /// <summary>
        /// Gets the device manager.
        /// </summary>
        /// <value>The device manager.</value>
        public IDeviceManager DeviceManager
        {
            // Looks the service up lazily and keeps the first non-null result, so later reads skip
            // SystemManager.
            get
            {
                if (deviceManager == null)
                {
                    deviceManager = SystemManager.GetService<IDeviceManager>();
                }

                return deviceManager;
            }
        }

        /// <summary>
        /// Gets the navigator.
        /// </summary>
        /// <value>
        /// The navigator.
        /// </value>
        public INavigator Navigator => navigator ?? (navigator = SystemManager.GetService<INavigator>());

        /// <summary>
        /// Gets the connection manager.
        /// </summary>
        /// <value>The connection manager.</value>
        public IConnectionManager ConnectionManager => connectionManager ?? (connectionManager = SystemManager.GetService<IConnectionManager>());

        /// <summary>
        /// Starts up the add-in.
        /// </summary>
        public void StartUpAddIn()
        {
            // The counter is recomputed at the start of every removal event, so this reset only
            // sets a defined starting value.
            deviceCount = 0;
            // Without this subscription, per-device controls of removed devices would stay cached
            // and keep their sessions.
            DeviceManager.DevicesRemoved += DeviceManager_DeviceRemoved;
        }

        public void ShutDownAddIn()
        {
            // The cache is static, so clearing it drops the controls held for every instance of
            // the add-in, not just this one.
            if (automationObjectList != null && automationObjectList.Count > 0)
            {
                automationObjectList.Clear();
            }

            // Unsubscribing stops the handler from touching a cache that has just been emptied.
            DeviceManager.DevicesRemoved -= DeviceManager_DeviceRemoved;
        }

        /// <summary>
        /// Gets the <see cref="IAddInControlDescription" /> instance for the specified context. 
        /// </summary>
        /// <param name="context">An object that describes the context.</param>
        /// <returns>The <see cref="IAddInControlDescription" /> instance.</returns>
        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            // A multi-selection arrives as an enumerable. Only its first IDevice decides the
            // result: an offline first device hides the tab, any other state shows it, and later
            // items are never looked at.
            var contextAsEnumerable = context as IEnumerable; //just to check they are multiple seleccted item
            if(contextAsEnumerable != null)
            {
                foreach (var item in contextAsEnumerable)
                {
                    var deviceItem = item as IDevice;
                    if (deviceItem != null)
                    {
                        if (ConnectionManager.GetConnectionState(deviceItem) == ConnectionState.Offline)
                        {
                            return new ReadOnlyCollection<IAddInControlDescription>(new IAddInControlDescription[] { });
                        }
                        else
                        {
                            this.SetTrendControlDescription();
                            return new ReadOnlyCollection<IAddInControlDescription>(new IAddInControlDescription[] { this.trendControlDescription });
                        }
                    }
                }
               // An enumerable with no IDevice in it offers no tab.
               return null;
            }

            var onlineFolder = context as IOnlineFolder;
            // An online folder offers the tab only when the project manager reports at least one
            // device in it.
            if (onlineFolder != null && SystemManager.GetService<IProjectManager>().GetElementsByType<IDevice>(onlineFolder, false).Count > 00)
            {
                this.SetTrendControlDescription();
                return new ReadOnlyCollection<IAddInControlDescription>(new IAddInControlDescription[] { this.trendControlDescription });
            }

            //only the single items is selected
            if (context is IDevice)
            {
                this.SetTrendControlDescription();
                return new ReadOnlyCollection<IAddInControlDescription>(new IAddInControlDescription[] { this.trendControlDescription });
            }

            // Any other context, such as a non-device element, offers no tab.
            return null;
        }

        /// <summary>
        /// Set the trend control description.
        /// </summary>
        private void SetTrendControlDescription()
        {
            // The description is created once and shared by every context, which lets GetControl
            // recognise it by reference.
            if (this.trendControlDescription == null)
            {
                IAddInManager addInManager = SystemManager.GetService<IAddInManager>();
                // The name and the resource title identify the Trend tab; the number is passed to
                // the add-in manager unchanged.
                this.trendControlDescription = addInManager.CreateAddInControlDescription(this, "Lanrovel.DataLogger", Resources.TabPageNameTrend, 6000, null);
                // PerContext caching lets the host keep a separate control for each selection
                // context.
                this.trendControlDescription.CacheMode = CacheMode.PerContext;
            }
        }

        /// <summary>
        /// Gets the <see cref="IAddInControl" /> instance for the specified control description and context.
        /// </summary>
        /// <param name="controlDescription">The <see cref="IAddInControlDescription" /> instance.</param>
        /// <param name="context">An object that describes the context.</param>
        /// <returns>
        /// The <see cref="IAddInControl" /> instance.
        /// </returns>
        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            // Descriptions that belong to another add-in are not this add-in's to build.
            if (controlDescription == null || controlDescription.AddIn != this)
            {
                return null;
            }

            // Only the trend description produces a control; any other description of this add-in
            // yields null.
            if (this.trendControlDescription == controlDescription)
            {
                // The checks below run in order, and a later match overwrites an earlier one. A
                // context that matches none leaves addInContext null, and the method returns null.
                object addInContext = null;
                if (context is IDevice)
                {
                    addInContext = context;
                    this.isAllDeviceSelected = false;
                }

                // A multi-device selection goes to the shared control rather than to one cache
                // entry per device.
                if (context is IEnumerable<IProjectElement>)
                {
                    addInContext = context;
                    this.isAllDeviceSelected = true;
                }

                if (context is IFolder)
                {
                    // A folder is swapped for the navigator's current device selection, so the
                    // shared control sees devices, not the folder.
                    addInContext = new ReadOnlyCollection<IProjectElement>(this.Navigator.SelectedDevices);
                    this.isAllDeviceSelected = true;
                }

                if (addInContext != null)
                {
                    if (this.isAllDeviceSelected)
                    {
                        // The shared control sits under the string key. Its context is updated to
                        // the latest selection, so one control serves every multi-device or folder
                        // selection.
                        if (automationObjectList.Contains(keyAllDevices))
                        {
                            var alldeviceList = automationObjectList[keyAllDevices] as DataloggerAddInControl;
                            if (alldeviceList != null)
                            {
                                alldeviceList.Context = addInContext;
                            }

                            // If the entry under the key is not a DataloggerAddInControl, the cast
                            // yields null and that null is returned.
                            return alldeviceList;
                        }

                        var session = new Session(new Lanrovel.Datalogger.Implementations.Adapters.AutomationEntityImage(addInContext), "Datalogger.Strategy", "Datalogger.Adapters.cfg");
                        var alldataloggerAddInControl = new DataloggerAddInControl();
                        // Passing false marks the tool as not device-specific, because it covers
                        // several devices.
                        alldataloggerAddInControl.Initialize(controlDescription, addInContext, session, false);
                        automationObjectList.Add(keyAllDevices, alldataloggerAddInControl);
                        return alldataloggerAddInControl;
                    }
                    else
                    {
                        // Per-device entries are keyed by the device object itself. The same
                        // device therefore gets back the same control and session each time it is
                        // selected.
                        if (automationObjectList.Contains(addInContext))
                        {
                            var deviceControl = automationObjectList[addInContext] as DataloggerAddInControl;
                            if (deviceControl != null)
                            {
                                deviceControl.Context = addInContext;
                            }

                            return deviceControl;
                        }

                        var session = new Session(new Lanrovel.Datalogger.Implementations.Adapters.AutomationEntityImage(addInContext), "Datalogger.Strategy", "Datalogger.Adapters.cfg");
                        var dataloggerAddInControl = new DataloggerAddInControl();                        
                        // Passing true marks the tool as device-specific.
                        dataloggerAddInControl.Initialize(controlDescription, addInContext, session, true);
                        automationObjectList.Add(addInContext, dataloggerAddInControl);
                        return dataloggerAddInControl;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Releases the add-in control.
        /// </summary>
        /// <param name="addInControl">The <see cref="IAddInControl" />.</param>
        public void ReleaseAddInControl(IAddInControl addInControl)
        {
            // Controls that this add-in did not create are ignored.
            if(!(addInControl is DataloggerAddInControl dataloggerAddInControl))
            {
                return;
            }

            // Only per-device controls whose device has left the device manager are removed and
            // disposed. Controls for devices still present, and the shared control, stay cached
            // for reuse.
            if (dataloggerAddInControl.Context is IDevice device)
            {
                if (!DeviceManager.Devices.Contains(device))
                {
                    if (automationObjectList.Contains(device))
                    {
                        automationObjectList.Remove(device);
                    }

                    dataloggerAddInControl.Dispose();
                }
            }
        }

        /// <summary>
        /// Handles device removed
        /// </summary>
        /// <param name="sender">The device manager</param>
        /// <param name="e">EventArgs for device removed</param>
        private void DeviceManager_DeviceRemoved(object sender, DevicesEventArgs e)
        {
            // Runs only when something is cached. The drop test below compares against the count
            // before this removal: the devices left plus the devices removed.
            if (automationObjectList.Count > 0)
            {
                // Example: with 2 devices left after 1 is removed, deviceCount becomes 3.
                deviceCount = this.DeviceManager.Devices.Count + e.Devices.Count();
                IDevice devices = null;
                // Keys are gathered first and removed afterwards, because removing entries from a
                // Hashtable while enumerating it throws InvalidOperationException.
                var itemForRemoval = new ArrayList();
                foreach (DictionaryEntry deviceAdd in automationObjectList)
                {
                    // The shared entry is skipped here; it is handled separately below, depending
                    // on how many devices remain.
                    if (!deviceAdd.Key.ToString().Equals(keyAllDevices))
                    {
                        devices = deviceAdd.Key as IDevice;
                        if (!this.DeviceManager.Devices.Contains(devices))
                        {
                            itemForRemoval.Add(deviceAdd.Key);
                        }
                    }                    
                }

                if(itemForRemoval.Count > 0)
                {
                    foreach (var item in itemForRemoval)
                    {
                        var dataloggerAddInControl = automationObjectList[item] as DataloggerAddInControl;
                        if (dataloggerAddInControl != null)
                        {
                            // Emptying the context before UpdateSession makes the session switch
                            // to an empty element list before the control is disposed.
                            ClearDevices(dataloggerAddInControl);
                            dataloggerAddInControl.UpdateSession();
                            dataloggerAddInControl.Dispose();
                        }

                        automationObjectList.Remove(item);
                    }

                    itemForRemoval.Clear();
                }

                // Once no devices remain, the shared control is torn down the same way and its key
                // is removed. Because of that, the two checks below find no entry.
                if(this.DeviceManager.Devices.Count == 0 && automationObjectList != null && automationObjectList.Contains(keyAllDevices))
                {
                    var dataloggerAddInControl = automationObjectList[keyAllDevices] as DataloggerAddInControl;
                    if (dataloggerAddInControl != null)
                    {
                        ClearDevices(dataloggerAddInControl);
                        dataloggerAddInControl.UpdateSession();
                        dataloggerAddInControl.Dispose();
                    }                    
                    automationObjectList.Remove(keyAllDevices);
                }

                // The Hashtable indexer returns null for a missing key instead of throwing, so no
                // Contains check is needed here.
                if(this.DeviceManager.Devices.Count > 0 && automationObjectList[keyAllDevices] != null)
                {
                    var dataloggerAddInControl = automationObjectList[keyAllDevices] as DataloggerAddInControl;
                    if(dataloggerAddInControl != null)
                    {
                        // The shared control's session is refreshed from its context after the
                        // devices change.
                        dataloggerAddInControl.UpdateSession();
                    }                    
                }

                // Stops logging when removals leave at most one device. Example: 2 devices, 1
                // removed: deviceCount is 2 and Count is 1, so StopDatalogger(true) runs. Example:
                // 3 devices, 1 removed: Count is 2, so nothing stops. Example: all devices
                // removed: the shared entry is already gone, so nothing runs.
                if(this.DeviceManager.Devices.Count < deviceCount && this.DeviceManager.Devices.Count <= 1 && automationObjectList[keyAllDevices] != null)
                {
                    var dataloggerAddInControl = automationObjectList[keyAllDevices] as DataloggerAddInControl;
                    if(dataloggerAddInControl != null)
                    {
                        // The flag is true only when exactly one device remains.
                        dataloggerAddInControl.StopDatalogger(this.DeviceManager.Devices.Count == 1 ? true : false);
                    }
                }

                deviceCount = this.DeviceManager.Devices.Count;
            }
        }

        /// <summary>
        /// The empty object collection is the marker that UpdateSession turns into an empty device
        /// list for the session.
        /// </summary>
        private void ClearDevices(DataloggerAddInControl dataloggerAddincontrol)
        {
            dataloggerAddincontrol.Context = new ReadOnlyCollection<object>(new object[] { });
        }
    }
}
