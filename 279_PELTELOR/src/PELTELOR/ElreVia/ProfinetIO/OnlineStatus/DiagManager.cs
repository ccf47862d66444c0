/*
 * Tracks the online state of one PROFINET master's slave devices and fetches a fresh device status
 * for each slave whose state word changes. A WatchpointMonitor created in the constructor raises
 * start and stop events. On start, a watchpoint goes on the monitoring parameter of each master
 * host-transport connector, and its callback compares the new per-slave flag array with the
 * previous one. Changed slaves wait in a queue that is drained one request at a time, each
 * completion publishing its result through FireStatusChange and sending the next. Stop clears the
 * flags, watchpoints, queue and remembered states and reports the application offline.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Extensibility;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    // all DiagManager objects are registered in the ModuleStates class for each PN master
    //////////////////////////////////////////////////////////////////////////
    internal class DiagManager
    {
        /// <summary>
        /// Shared by all instances; each constructor takes the current value as instanceNr and then
        /// increments it.
        /// </summary>
        private static uint instanceCount;
        private readonly uint instanceNr;

        private readonly WatchpointManager wm = new WatchpointManager();

        internal WatchpointMonitor watchpointMonitor;

        private readonly ProfinetServices _service = new ProfinetServices();
        /// <summary>
        /// One flag word per slave from the previous watchpoint value, indexed like
        /// pnConfig.slaveDevices; null until the first value after a start and reset to null on
        /// stop.
        /// </summary>
        private uint[] _deviceStates;
        /// <summary>
        /// FIFO of slaves waiting for a device status request; GetDeviceStatusFinished sends the
        /// next one, so the queue drains one request after another.
        /// </summary>
        private readonly List<PNDevice> _updatedDevices = new List<PNDevice>();

        private readonly int projectHandle;

        private Guid guid;

        internal DiagManager(int projectHandle, Guid guid)
        {
            instanceNr = instanceCount++;
            this.projectHandle = projectHandle;
            this.guid = guid;

            // Every status request sent later through GetStatusData uses this shared service set
            // to this master.
            this._service.MasterGuid = guid;

            this.InitMonitoring();
        }

        internal bool Online {
            get;
            set;
        }

        public void InitMonitoring()
    {
      // A new monitor is built on each call; after ResetMonitoring drops it, InitMonitoring must
      // run again before start or stop events arrive.
      watchpointMonitor = new WatchpointMonitor(this.projectHandle, this.guid);
            watchpointMonitor.StartMonitoring += StartMonitoring;
            watchpointMonitor.StopMonitoring += StopMonitoring;
            watchpointMonitor.Start();
        }

        /// <summary>
        /// The handlers are detached before Stop, so stopping here does not run StopMonitoring's
        /// cleanup of watchpoints, queue and flags.
        /// </summary>
        public void ResetMonitoring()
        {
            if (this.watchpointMonitor != null)
            {
                this.watchpointMonitor.StartMonitoring -= StartMonitoring;
                this.watchpointMonitor.StopMonitoring -= StopMonitoring;
                this.watchpointMonitor.Stop();
                this.watchpointMonitor = null;
            }
        }

        public void Unregister()
        {
        }

        internal void StartMonitoring(object sender, System.EventArgs e)
        {
            // Marks the manager online and reports the application online (project handle -1,
            // empty device GUID) before any watchpoint is created.
            this.Online = true;
            APEnvironment.ConfigController.FireStatusChange(this, new DeviceStatusEventArgs(this.watchpointMonitor.ApplicationGuid, true));

            PNIOConfig pnConfig;
            if (APEnvironment.ConfigController.PNConfigs.TryGetValue(this.guid, out pnConfig))
            {
                // Flags and status from an earlier session are cleared so that only values from
                // this session are shown.
                foreach (PNDevice device in pnConfig.slaveDevices)
                {
                    device.onlineFlags = 0;
                    device.onlineStatus = null;
                }
            }
            // Any exception while finding connectors or creating watchpoints is swallowed; the
            // manager stays online, possibly without watchpoints.
            try
            {
                IDeviceManagerInfo deviceManagerInfo = APEnvironment.DeviceMgr.CreateInfo(this.projectHandle, this.guid);
                IList<IConnector> connList = deviceManagerInfo.FindConnectors(ConfigManager.MODULETYPE_MASTER, ConnectorRole.HOST_TRANSPORT);
                foreach (IConnector conn in connList)
                {
                    IParameter watchpoint = conn.HostParameterSet.GetParameter(PnDeviceProvider2.MONITORING_PARAMETER_ID);
                    if (watchpoint != null)
                    {
                        // The callback runs on each value update; only values in Running state are
                        // processed.
                        this.wm.CreateWatchpoint(watchpoint, delegate(IOnlineVarRef varRef)
                        {
                            if (varRef.State == VarRefState.Running)
                            {
                                this.GetOnlineValue(varRef);
                            }
                        });
                    }
                }

            }
            catch
            {
            }
        }



    /// <summary>
    /// Turns the watchpoint value, an object array, into one flag word per slave, queues slaves
    /// whose word is diagnosis-relevant, then sends at most one status request.
    /// </summary>
    private void GetOnlineValue(IOnlineVarRef varRef)
    {
      uint[] onlineFlags = null;
      object[] values = varRef.Value as object[];
      if (values != null)
      {
        onlineFlags = new uint[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
          // Unboxing cast: each element must be a boxed uint.
          onlineFlags[i] = (uint)values[i];
        }
      }
      if (onlineFlags != null)
      {
        PNIOConfig pnConfig;

        if (APEnvironment.ConfigController.PNConfigs.TryGetValue(this.guid, out pnConfig))
        {
          for (int i = 0; i < values.Length; ++i)
          {
            // Array entries beyond the configured slave count are ignored.
            if (pnConfig.slaveDevices.Count > i)
            {
              bool diagRelevant = false;
              // On the first value after a start, a slave counts as changed only if a DiagMask bit
              // is set; later, any difference from the previous word counts, so an unchanged word
              // is skipped even with diagnosis bits set.
              if (_deviceStates == null)
              {
                diagRelevant = (onlineFlags[i] & DeviceStateFlags_profinetio.DiagMask) != 0;
              }
              else
              {
                diagRelevant = onlineFlags[i] != _deviceStates[i];
              }

              PNDevice dev = pnConfig.slaveDevices[i];
              dev.onlineFlags = onlineFlags[i];
              // Only SlaveConfig devices are queued, and each at most once while it waits.
              if (diagRelevant && dev is SlaveConfig && !_updatedDevices.Contains(dev))
              {
                _updatedDevices.Add(dev);
              }
            }
          }
        }
        // Kept for the next comparison.
        _deviceStates = onlineFlags;
      }

      // Takes the oldest queued slave and requests its status.
      if (_updatedDevices.Count > 0)
      {
        PNDevice dev = _updatedDevices[0];
        _updatedDevices.RemoveAt(0);

        GetStatusData(dev);
      }

    }

        /// <summary>
        /// Reverses StartMonitoring. Clearing _deviceStates makes the next session fall back to the
        /// DiagMask rule for its first value.
        /// </summary>
        internal void StopMonitoring(object sender, System.EventArgs e)
        {
            this.Online = false;

            PNIOConfig pnConfig;
            if (APEnvironment.ConfigController.PNConfigs.TryGetValue(this.guid, out pnConfig))
            {
                foreach (PNDevice device in pnConfig.slaveDevices)
                {
                    device.onlineFlags = 0;
                    device.onlineStatus = null;
                }
            }

            this.wm.RemoveWatchpoints();
            _updatedDevices.Clear();
            _deviceStates = null;
            APEnvironment.ConfigController.FireStatusChange(this, new DeviceStatusEventArgs(this.watchpointMonitor.ApplicationGuid, false));
        }
    
        /// <summary>
        /// Wraps the slave in a GetDeviceStatusCommand and sends it asynchronously;
        /// GetDeviceStatusFinished receives the outcome.
        /// </summary>
        private void GetStatusData(PNDevice pnDevice)
        {
            if (pnDevice != null)
            {
                GetDeviceStatusCommand command = null;
                SlaveConfig slave = null;
                if (pnDevice is SlaveConfig)
                {
                    slave = pnDevice as SlaveConfig;
                    command = new GetDeviceStatusCommand(slave);
                }
                // Only SlaveConfig devices are queued, so the command passed here is not null.
                _service.SendGetDeviceStatusService(command, GetDeviceStatusFinished);
            }
        }
        
        
        /// <summary>
        /// Completion callback. It recovers the command from the async state, copies the service
        /// error onto it and closes the service. It then stores the status on the device, publishes
        /// it with the device's project handle and GUID, and sends the next queued request.
        /// </summary>
        public void GetDeviceStatusFinished(IAsyncResult result)
        {
            GetDeviceStatusCommand command = null;
            ProfinetOnlineService service = null;
            if (result != null)
            {
                service = result.AsyncState as ProfinetOnlineService;
                if (service != null)
                {
                    command = service.service as GetDeviceStatusCommand;
                    if (command != null)
                    {
                        command.error = service.Error;
                    }
                }
            }

            if (_service != null)
            {
                _service.CloseService();
            }
            if (command != null)
            {
                DeviceStatusData statusData = command.result;
                PNDevice pnDevice = command.pnDevice;
                // Stored on the device so a status page opened later can show it without a new
                // request (see StatusPageController.RegisterWatchpoints).
                pnDevice.onlineStatus = statusData;

                DeviceStatusEventArgs args = new DeviceStatusEventArgs(pnDevice.projectHandle, pnDevice.guid);
                // The device form defaults to false, so Online is set for listeners to treat this
                // as a live status.
                args.Online = true;
                args.DeviceStatus = statusData;
                APEnvironment.ConfigController.FireStatusChange(this, args);

            }
            // Chains the next request, so queued slaves are processed one after another.
            if (_updatedDevices.Count > 0)
            {
                PNDevice dev = _updatedDevices[0];
                _updatedDevices.RemoveAt(0);

                GetStatusData(dev);
            }
        }
    } 
}
