/*
 * Asks a connected controller three yes/no questions: whether an SD card is present, whether the
 * power-good signal is set, and whether the ELREVIA web visualization runs. Each question is one
 * command number sent inside the monitoring command group provided by LanrovelEssential. Every
 * query first refuses a null or disconnected device and a device whose communication is flagged as
 * lost, then creates the service, executes it and decodes an integer result. The methods differ
 * only in how they map that result: the SD card and power-good queries accept anything except 0,
 * while the web-visu query accepts anything except -1 and 0.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Plugin.Properties;

namespace Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Plugin
{
    /// <summary>
    /// Used to monitor the target via different monitoring services
    /// </summary>
    class LanrovelMonitoringService
    {
        /// <summary>
        /// IsSdCardAvailable
        /// </summary>
        private const UInt16 CommandSrvGetSDcardAvaiable = 34;

        /// <summary>
        /// IsPowerGood
        /// </summary>
        private const UInt16 CommandSrvGetPowerGoodSignal = 35;

        /// <summary>
        /// IsCheckElreviaWebVisuActive
        /// </summary>
        private const UInt16 CommandSrvIsElreviaWebVisu = 36;

        /// <summary>
        /// Get SD-card available
        /// </summary>
        public static Boolean IsSdCardAvailable(IOnlineDevice onlineDevice)            
        {
            // A null or disconnected device returns false, which the download handlers in Plugin
            // treat as a failed check and use to cancel.
            if ((onlineDevice == null) || (!onlineDevice.IsConnected))
            {
                return false;
            }
            // The lost-communication test applies only to devices implementing IOnlineDevice10,
            // since only they expose DeviceObjectGuid; other devices go straight to the query.
            if (onlineDevice is IOnlineDevice10 onlineDevice10 &&
                APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(onlineDevice10.DeviceObjectGuid))
            {
                return false;
            }
            // Command 34 is created inside the LanrovelEssential monitoring command group, and the
            // writer is then executed by the same monitoring service.
            var cmdNumberWriter = onlineDevice.CreateService(
                APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor,
                CommandSrvGetSDcardAvaiable);
            IServiceReader resultReader;
            try
            {
                resultReader = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, cmdNumberWriter);
            }
            catch
            {
                // Any exception during execution counts as no SD card, so a communication error
                // blocks the caller just like a reported 0.
                return false;
            }

            // ReadServiceResult runs outside the try block, so an exception while decoding the
            // reply reaches the caller.
            var isSdCardFound = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ReadServiceResult(resultReader);
            switch (isSdCardFound)
            {
                // Only an explicit 0 means missing; -1 (service not on the target), 1 and any
                // other value return true, e.g. 2 returns true.
                case -1: // if service doesn't exist -> is supported
                case 1: // if SD-card is ok is supported
                default:
                    return true;
                case 0:
                    return false;
            }
        }

        /// <summary>
        /// Get PowerGood-signal
        /// </summary>
        /// <returns></returns>
        public static bool IsPowerGood(IOnlineDevice onlineDevice)
        {
            // Same guards and result mapping as IsSdCardAvailable, with command 35.
            if ((onlineDevice == null) || (!onlineDevice.IsConnected))
            {
                return false;
            }
            if (onlineDevice is IOnlineDevice10 onlineDevice10 &&
                APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(onlineDevice10.DeviceObjectGuid))
            {
                return false;
            }
            var cmdNumberWriter = onlineDevice.CreateService(
                APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor,
                CommandSrvGetPowerGoodSignal);

            IServiceReader resultReader;
            try
            {
                resultReader = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, cmdNumberWriter);
            }
            catch
            {
                // A failed execution returns false, which the download check turns into the
                // no-power-good cancel.
                return false;
            }

            var powerGoodSignal = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ReadServiceResult(resultReader);
            switch (powerGoodSignal)
            {
                // Only 0 reports a bad signal; targets without this service (-1) are let through.
                case -1: // if service doesn't exist -> is supported
                case 1: // if PowerGood is ok is supported
                default:
                    return true;
                case 0:
                    return false;
            }
        }

        /// <summary>
        /// Check if ELREVIA web visu is active and could be used
        /// </summary>
        /// <returns></returns>
        public static bool IsElreviaWebVisuActive(IOnlineDevice onlineDevice)
        {
            // Starts false and is returned unchanged by every early exit, so a missing,
            // disconnected or unreachable device counts as not active.
            var checkElreviaWebVisu = false;
            if ((onlineDevice == null) || (!onlineDevice.IsConnected))
            {
                return checkElreviaWebVisu;
            }
            if (onlineDevice is IOnlineDevice10 onlineDevice10 &&
                APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(onlineDevice10.DeviceObjectGuid))
            {
                return checkElreviaWebVisu;
            }
            // Command 36 asks whether the web visualization runs.
            var cmdNumberWriter = onlineDevice.CreateService(
                APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, 
                CommandSrvIsElreviaWebVisu);

            IServiceReader resultReader;
            try
            {
                resultReader = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, cmdNumberWriter);
            }
            catch
            {
                return checkElreviaWebVisu;
            }

            var tcWebserverInstalled = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ReadServiceResult(resultReader);
            switch (tcWebserverInstalled)
            {
                // Unlike the two other queries, a target without the service (-1) counts as not
                // supported here, so the login check in Plugin cancels for such targets.
                case -1: // if service doesn't exist -> NOT supported
                case 0:  // if ELREVIA Webvisu is not runing -> NOT supported
                    break;
                // 1 and any value other than -1 and 0, e.g. 2, report the web visualization as
                // usable.
                case 1: // if ELREVIA Webvisu is running the visu can be used
                default:
                    checkElreviaWebVisu = true;
                    break;
            }

            return checkElreviaWebVisu;
        }
    }
}
