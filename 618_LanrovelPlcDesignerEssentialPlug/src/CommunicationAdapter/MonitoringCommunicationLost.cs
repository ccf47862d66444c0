/*
 * Keeps a per-device "communication lost" flag keyed by device object GUID, which the monitoring
 * service consults before sending requests. Construction subscribes to the online manager, so
 * every login attempt and every logout resets that device's flag to false. A device never recorded
 * counts as not lost.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.PlcDesigner.Essential.Contracts.MonitoringService;

namespace Lanrovel.PlcDesigner.Essential.Plugin.CommunicationAdapter
{
  /// <summary>
  /// Implements the interface for the communication response time to error message. (timeout by service response)
  /// </summary>
  class MonitoringCommunicationLost : IMonitoringCommunicationLost
  {
    private readonly Dictionary<Guid, bool> devices = new Dictionary<Guid, bool>();

    public MonitoringCommunicationLost()
    {
      // The cast throws if the online manager does not implement IOnlineManager15.
      APEnvironment.OnlineMgr.AfterDeviceLogout += OnlineMgr_AfterDeviceLogout;
      ((IOnlineManager15)APEnvironment.OnlineMgr).BeforeDeviceLogin += OnlineMgr_BeforeDeviceLogin;
    }

    private void OnlineMgr_BeforeDeviceLogin(object sender, OnlineCancelEventArgs e)
    {
      // Clearing the flag before login lets requests to the device go out again after a reconnect.
      SetCommunicationLostState(e.ObjectGuid, false);
    }

    private void OnlineMgr_AfterDeviceLogout(object sender, OnlineEventArgs e)
    {
      SetCommunicationLostState(e.GuidObject, false);
    }

    /// <summary>
    /// Adds an entry for an unknown device or overwrites the existing one, so setting a flag twice
    /// leaves a single entry.
    /// </summary>
    public void SetCommunicationLostState(Guid guidDevice, bool state)
    {
      if (!devices.ContainsKey(guidDevice))
      {
        devices.Add(guidDevice, state);
        return;
      }
      devices[guidDevice] = state;
    }

    /// <summary>
    /// An absent GUID reads as false, the same as a device whose flag was reset.
    /// </summary>
    public bool IsCommunicationLost(Guid guidDevice)
    {
      if (devices.TryGetValue(guidDevice, out bool value))
      {
        return value;
      }
      return false;
    }

    public void DeleteAll()
    {
      devices.Clear();
    }

    public void Delete(Guid guidDevice)
    {
      if (devices.ContainsKey(guidDevice))
      {
        devices.Remove(guidDevice);
      }
    }
  }
}
