/*
 * Keeps links between pairs of compatible devices, each device in at most one link, and raises
 * events when links are added or removed by callers. AddDeviceLink asks IApplicationLogic whether
 * the devices are compatible and then stores an OfflineOnlineDeviceLink in a DeviceLinkList.
 * Removal and lookups are delegated to that list. StartUp subscribes to project element removal,
 * so deleting devices, directly or inside removed folders, also drops their links.
 */
namespace Lanrovel.Implementations.ApplicationLogic {
  using Engineering;
  using Engineering.ApplicationLogic.Contracts.Services;
  using Engineering.ProjectManager.Contracts.Services;
  using Microsoft.Practices.Unity;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Model.Device;
  using Model.ProjectManager;

  [Component]
  internal class DeviceLinks : IDeviceLinks, IComponent {
    #region Fields
    /// <summary>
    /// Single store of all links; DeviceLinkList keeps each device in at most one link.
    /// </summary>
    private readonly DeviceLinkList<OfflineOnlineDeviceLink> deviceLinks = new DeviceLinkList<OfflineOnlineDeviceLink>();
    #endregion

    #region Properties
    /// <summary>
    /// Resolved lazily through SystemManager.InjectServices the first time it is read while null,
    /// like ApplicationLogic below.
    /// </summary>
    [Dependency]
    public IProjectManager ProjectManager {
      get {
        if (projectManager == null)
          SystemManager.InjectServices(this);

        return projectManager;
      }
      set { projectManager = value; }
    }
    [Dependency]
    public IApplicationLogic ApplicationLogic {
      get {
        if (applicationLogic == null)
          SystemManager.InjectServices(this);

        return applicationLogic;
      }
      set { applicationLogic = value; }
    }
    #endregion

    #region Implementation of IDeviceLinks

    /// <inheritdoc />
    public void AddDeviceLink(IDevice device1, IDevice device2, bool useSharedDeviceDescription = false) {
      // Incompatible devices throw before anything is stored or raised.
      if (!ApplicationLogic.AreDevicesCompatible(device1, device2)) {
        throw new ApplicationException("Devices are not compatible");
      }
      var offlineOnlineDeviceLink = new OfflineOnlineDeviceLink(device1, device2, useSharedDeviceDescription);
      // Any earlier link that involves either device is replaced here, and only DeviceLinkAdded is
      // raised, not DeviceLinkRemoved for the replaced links.
      deviceLinks.Add(offlineOnlineDeviceLink);
      OnDeviceLinkAdded(new DeviceLinksEventArgs(device1, device2));
    }

    /// <inheritdoc />
    public void RemoveLink(IDevice device) {
      // A null device throws ArgumentNullException from the list; the removed event fires only
      // when a link existed.
      var removedLink = deviceLinks.RemoveLink(device);
      if (removedLink != null)
        OnDeviceLinkRemoved(new DeviceLinksEventArgs(removedLink.OfflineDevice, removedLink.OnlineDevice));
    }

    /// <inheritdoc />
    public event EventHandler<DeviceLinksEventArgs> DeviceLinkAdded;

    /// <inheritdoc />
    public event EventHandler<DeviceLinksEventArgs> DeviceLinkRemoved;

    /// <inheritdoc />
    public bool HasLink(IDevice device) {
      return deviceLinks.Contains(device);
    }

    /// <inheritdoc />
    public IDevice GetLinkedDevice(IDevice device) {
      return deviceLinks.GetLinkedDevice(device);
    }

    /// <inheritdoc />
    public bool UseSharedDeviceDescription(IDevice device) {
      // Null or unlinked devices report false, so the link lookup below always finds a link.
      if (device == null || !HasLink(device)) {
        return false;
      }
      return deviceLinks.GetLink(device).UseSharedDeviceDescription;
    }
    #endregion

    #region Implementation of IComponent
    /// <inheritdoc />
    public void StartUp() {
      // Without an initialized SystemManager no handler is attached, and links of devices later
      // removed from the project are kept.
      if (SystemManager.IsInitialized) {
        ProjectManager.ProjectElementsRemoved += ProjectManagerOnProjectElementsRemoved;
      }
    }
    #endregion

    #region Event raiser
    protected virtual void OnDeviceLinkAdded(DeviceLinksEventArgs e) {
      DeviceLinkAdded?.Invoke(this, e);
    }

    protected virtual void OnDeviceLinkRemoved(DeviceLinksEventArgs e) {
      DeviceLinkRemoved?.Invoke(this, e);
    }
    #endregion

    #region Project manager event handler
    /// <summary>
    /// Links of removed devices are dropped without raising DeviceLinkRemoved.
    /// </summary>
    private void ProjectManagerOnProjectElementsRemoved(object sender, ProjectElementsEventArgs projectElementsEventArgs) {
      // ReSharper disable once PossibleMultipleEnumeration
      var removedDevices = GetRemovedDevices(projectElementsEventArgs.ProjectElements);
      deviceLinks.RemoveLinks(removedDevices);
    }
    #region Private methods
    /// <summary>
    /// Recurses into each removed folder through ProjectManager.GetElements, so devices nested at
    /// any depth are collected. An element that is both a device and a folder contributes itself
    /// and its contents.
    /// </summary>
    private IEnumerable<IDevice> GetRemovedDevices(IEnumerable<IProjectElement> projectElements) {
      var removedDevices = new List<IDevice>();
      foreach (var projectElement in projectElements) {
        if (projectElement is IDevice device) {
          removedDevices.Add(device);
        }

        if (projectElement is IFolder folder) {
          removedDevices.AddRange(GetRemovedDevices(ProjectManager.GetElements(folder)));
        }
      }

      return removedDevices;
    }

    #endregion
    #endregion

    #region Private fields
    private IProjectManager projectManager;

    private IApplicationLogic applicationLogic;
    #endregion
  }
}
