using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;

using Lanrovel.AddIn.Trend.Properties;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Model;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Model;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.Security.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using Lanrovel.Datalogger.Implementations.Adapters;
using Lanrovel.GUI.HelpManager;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.AddIn.Trend
{
  /// <summary>
  /// Implementation of the trend add-in.
  /// </summary>
  public class DataloggerAddIn : IAddIn
  {
    /// <summary>
    /// The trend control description.
    /// </summary>
    private IAddInControlDescription trendControlDescription;
    
    /// <summary>
    /// true if the "All Devices" tab page is selected; otherwise false.
    /// </summary>
    private bool isAllDeviceSelected;

    /// <summary>
    /// Key string to access the automation objects.
    /// </summary>
    private const string keyAllDevices = "AllDevices";

    // Cache for commonly used services
    private IDeviceManager deviceManager;
    private INavigator navigator;
    private IConnectionManager connectionManager;

    /// <summary>
    /// Gets the device manager service.
    /// </summary>
    /// <value>The device manager service.</value>
    [SuppressMessage("Microsoft.Maintainability", "CA1819:PropertiesShouldNotReturnArrays")]
    public IDeviceManager DeviceManager
    {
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
    /// Keyed either by the device object for a per-device view or by the "AllDevices" string for
    /// the shared view, so one map holds both kinds. Being static, it is shared by every instance
    /// of the add-in.
    /// </summary>
    private static Hashtable automationObjectList = new Hashtable();

    /// <summary>
    /// Gets the navigator service.
    /// </summary>
    /// <value>The navigator service.</value>
    public INavigator Navigator
    {
      get { return navigator ?? (navigator = SystemManager.GetService<INavigator>()); }
    }

    /// <summary>
    /// Gets the connection manager service.
    /// </summary>
    /// <value>The connection manager service.</value>
    public IConnectionManager ConnectionManager
    {
      get { return connectionManager ?? (connectionManager = SystemManager.GetService<IConnectionManager>()); }
    }

    #region IAddIn Members

    public void StartUpAddIn()
    {
      // The handler is detached in ShutDownAddIn; keep the two in step or a shut-down add-in would
      // keep reacting to device removal.
      DeviceManager.DevicesRemoved += this.DeviceManager_DeviceRemoved;
    }

    public void ShutDownAddIn()
    {
      // The static map is emptied on shutdown without disposing the controls it holds.
      if (automationObjectList != null && automationObjectList.Count > 0)
      {
        automationObjectList.Clear();
      }

      DeviceManager.DevicesRemoved -= this.DeviceManager_DeviceRemoved;
    }

    /// <summary>
    /// Gets the list of add-in control descriptions for a specific context.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>The list of add-in control descriptions for the context.</returns>
    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Is called by host.")]
    public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
    {
      // Only the first device in a collection decides the result: a disconnected first device
      // hides the tab for the whole selection. A collection without any device yields null, not an
      // empty list.
      if (context is IEnumerable contextAsIEnumerable)
      {
        foreach (var resultElement in contextAsIEnumerable)
        {
          if (resultElement is IDevice device)
          {
            // Only a disconnected device hides the tab; any other state shows it.
            if (ConnectionManager.GetConnectionState(device) == ConnectionState.Disconnected)
            {
              return new ReadOnlyCollection<IAddInControlDescription>(Array.Empty<IAddInControlDescription>());
            }

            // The description is created once and reused, so every context gets the same instance,
            // which GetControl later checks by reference.
            this.SetTrendControlDescription();
            return new ReadOnlyCollection<IAddInControlDescription>(new[] { this.trendControlDescription });
          }
        }

        // Null here means the add-in offers nothing for this context, the same as the fall-through
        // at the end.
        return null;
      }

      // Allow for online folder
      if (context is IOnlineFolder folder &&
          SystemManager.GetService<IProjectManager>()
                       .GetElementsByType<IDevice>(folder, false)
                       .Count > 0)
      {
        this.SetTrendControlDescription();
        return new ReadOnlyCollection<IAddInControlDescription>(new[] { this.trendControlDescription });
      }

      // Allow for single device
      if (context is IDevice) 
      { 
        this.SetTrendControlDescription();
        return new ReadOnlyCollection<IAddInControlDescription>(new[] { this.trendControlDescription });
      }

      return null;
    }

    /// <summary>
    /// Sets the trend control description.
    /// </summary>
    private void SetTrendControlDescription()
    {
      // Built lazily because the add-in manager service is fetched on the first request for a
      // description.
      if (this.trendControlDescription == null)
      {
        var addInManager = SystemManager.GetService<IAddInManager>();
        this.trendControlDescription = addInManager.CreateAddInControlDescription(
          this,
          "Lanrovel.DataLogger",
          Resources.TabPageNameTrend,
          6000,
          null);
        // KeepAlive keeps the control between tab switches; ReleaseAddInControl disposes it only
        // once its device has left the project.
        this.trendControlDescription.CacheMode = CacheMode.KeepAlive;
        this.trendControlDescription.RequiredUserRight = UserRight.Execute;
      }
    }
    
    /// <summary>
    /// Gets the control for a control description.
    /// </summary>
    /// <param name="controlDescription">The control description.</param>
    /// <param name="context">The context.</param>
    /// <returns>The control for the control description.</returns>
    public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
    {
      // Check control description
      if (controlDescription is null || controlDescription.AddIn != this)
      {
        return null;
      }

      // TrendControl
      if (this.trendControlDescription == controlDescription)
      {
        object deviceContext = null;

        // These checks are not exclusive and run in order, so a later match overrides an earlier
        // one. A folder context always replaces the given context with the navigator's current
        // selection.
        if (context is IDevice)
        {
          // Session for a single device
          deviceContext = context;
          this.isAllDeviceSelected = false;
        }

        if (context is IEnumerable<IProjectElement>)
        {
          deviceContext = context;
          this.isAllDeviceSelected = true;
        }

        if (context is IFolder)
        {
          // Session for devices selected
          deviceContext = new ReadOnlyCollection<IProjectElement>((IEnumerable<IProjectElement>)this.Navigator.SelectedDevices);
          this.isAllDeviceSelected = true;
        }

        // Any other context type leaves deviceContext null, and the method returns null.
        if (deviceContext != null)
        {
          if (this.isAllDeviceSelected)
          {
            // At most one shared view exists. A later request reuses it and only swaps its
            // context, so the session made on the first call is kept.
            if (automationObjectList.Contains(keyAllDevices))
            {
              // Get control for existing session (all devices)
              var trendControl = automationObjectList[keyAllDevices] as DataloggerAddInControl;
              if (trendControl != null)
              {
                trendControl.Context = deviceContext;
              }

              return trendControl;
            }

            // Session for (all) devices
            var session = new Session(new AutomationEntityImage(deviceContext), "Datalogger.Strategy", "Datalogger.Adapters.cfg");
            var trendAddInControl = new DataloggerAddInControl();
            trendAddInControl.Initialize(controlDescription, deviceContext, session, false);
            // Hashtable.Add throws on a duplicate key; the Contains check above keeps this to the
            // first call.
            automationObjectList.Add(keyAllDevices, trendAddInControl);

            return trendAddInControl;
          }

          // Per-device views are found by the device object, so it is key equality on that object
          // that maps a device back to its view.
          if (automationObjectList.Contains(deviceContext))
          {
            // Get control for existing session
            var trendControl = automationObjectList[deviceContext] as DataloggerAddInControl;
            if (trendControl != null)
            {
              trendControl.Context = deviceContext;
            }

            return trendControl;
          }

          // Session for a single device
          var deviceSession = new Session(new AutomationEntityImage(deviceContext), "Datalogger.Strategy", "Datalogger.Adapters.cfg");
          var deviceAddInControl = new DataloggerAddInControl();
          // The last argument marks the view as device-specific; the shared view above passes
          // false.
          deviceAddInControl.Initialize(controlDescription, deviceContext, deviceSession, true);
          automationObjectList.Add(deviceContext, deviceAddInControl);

          return deviceAddInControl;
        }
      }

      return null;
    }

    /// <summary>
    /// Releases an add-in control.
    /// </summary>
    /// <param name="addInControl">The add-in control to release.</param>
    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Is called by host.")]
    public void ReleaseAddInControl(IAddInControl addInControl)
    {
      if (!(addInControl is DataloggerAddInControl diagnosisControl))
      {
        return;
      }

      // Only a view whose device has left the project is dropped and disposed. Other views stay
      // cached so they can be shown again.
      if (diagnosisControl.Context is IDevice device && !this.DeviceManager.Devices.Contains(device))
      {
        if (automationObjectList.Contains(device))
        {
          automationObjectList.Remove(device);
        }

        diagnosisControl.Dispose();
      }
    }

    #endregion

    #region Event Handling
    /// <summary>
    /// Event handler OnDevicesRemovedFromDevicePane:
    /// to handle the removal of devices from tab pane
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="eventArgs">EventArgs</param>
    private void DeviceManager_DeviceRemoved( object sender, DevicesEventArgs eventArgs )
    {
      if (automationObjectList.Count > 0)
      {
        // The check below compares against the count before this removal: the devices left plus
        // the devices removed.
        int deviceCountBefore = this.DeviceManager.Devices.Count + eventArgs.Devices.Count();
        var device         = default(IDevice);
        var removedDevices = new ArrayList();

        // AutomationObjectList has entities of singleDevice and all Devices
        foreach( DictionaryEntry entry in automationObjectList )
        {
          // Calls ToString() on each key, so a key whose ToString() equals "AllDevices" is skipped
          // as well.
          if (entry.Key.ToString().Equals(keyAllDevices))
          {
            // don't check for All Devices tabpage
            continue;
          }

          // A non-device key gives null here, and Contains is then asked for null.
          device = entry.Key as IDevice;

          // Keys are gathered first and removed afterwards, because removing from a Hashtable
          // while enumerating it throws.
          if (!this.DeviceManager.Devices.Contains(device))
          {
            removedDevices.Add(entry.Key);
          }
        }

        // Close control for Removed devices from AutomationObjectList
          foreach (var removedDevice in removedDevices)
          {
            if (automationObjectList[removedDevice] is DataloggerAddInControl trendControl)
            {
              // The context is emptied before UpdateSession so the session gets an empty element
              // list, not the removed device.
              this.ClearDevices(trendControl);
              trendControl.UpdateSession();
              trendControl.Dispose();
            }

            automationObjectList.Remove(removedDevice);
          }

        removedDevices.Clear();

        // With no devices left, the shared view is closed the same way; otherwise its session is
        // refreshed from the project.
        if (this.DeviceManager.Devices.Count == 0)
        {
          // close All Devices tabpage
          if (automationObjectList != null && automationObjectList.Contains(keyAllDevices))
          {
            if (automationObjectList[keyAllDevices] is DataloggerAddInControl trendControl)
            {
              this.ClearDevices(trendControl);
              trendControl.UpdateSession();
              trendControl.Dispose();
            }

            automationObjectList.Remove(keyAllDevices);
          }
        }
        else
        {
          // A missing key gives null from a Hashtable indexer, not an exception, so this check is
          // enough.
          if (automationObjectList[keyAllDevices] != null)
          {
            if (automationObjectList[keyAllDevices] is DataloggerAddInControl trendControl)
            {
              trendControl.UpdateSession();
            }
          }
        }

        // Stop the All Devices datalogger since at most a single device is left
        if (this.DeviceManager.Devices.Count < deviceCountBefore && this.DeviceManager.Devices.Count <= 1)
        {
          if (automationObjectList[keyAllDevices] != null)
          {
            if (automationObjectList[keyAllDevices] is DataloggerAddInControl trendControl)
            {
              trendControl.StopDatalogger( this.DeviceManager.Devices.Count == 1 );
            }
          }
        }
      }
    }

    /// <summary>
    /// Clears the Device List after device removal
    /// </summary>
    /// <param name="dataloggerAddincontrol">The Datalogger add in control</param>
    private void ClearDevices( DataloggerAddInControl dataloggerAddincontrol )
    {
      // An empty ReadOnlyCollection<object> is the marker UpdateSession looks for to clear the
      // session.
      dataloggerAddincontrol.Context = new ReadOnlyCollection<object>(Array.Empty<object>());
    }
    #endregion
  }
}
