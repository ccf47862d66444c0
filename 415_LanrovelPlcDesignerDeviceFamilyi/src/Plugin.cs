/*
 * When the host reports that all system instances are available, checks the current process name
 * and, for a matching host, runs a one-time initialization that registers three slice IO add-ins
 * (device view, module view and diagnostics) with the add-in manager. The manager comes from
 * APEnvironment, whose dependency bag is built on first access.
 */
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Components;

using PlcDesigner.DeviceFamilyio_1000.Contracts;

using Lanrovel.AddIn.SliceIO;
using Lanrovel.AddIn.SliceIO.DeviceView;
using Lanrovel.AddIn.SliceIO.ModuleView;

namespace Lanrovel.PlcDesigner.DeviceFamilyio_1000.Plugin
{
    [TypeGuid("{ECEBFB9B-2D57-4603-885A-F32B2B7B6DF1}")]
    [SystemInterface("PlcDesigner.DeviceFamilyio_1000.Contracts.ILenzeio_1000")]
    class Plugin : ILenzeio_1000, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Static, so registration happens at most once per process, even across several Plugin
        /// instances.
        /// </summary>
        private static bool _isInitialized;

        private void RegisterAddIn()
        {
            // Register IO Device View Add-In
            var sliceIODeviceViewAddIn = new SliceIODeviceViewAddIn();
            APEnvironment.EngineeringSystemProvider.AddInManager.RegisterAddIn(sliceIODeviceViewAddIn);

            // Register IO Module View Add-In
            var sliceIOModuleViewAddIn = new SliceIOModuleViewAddIn();
            APEnvironment.EngineeringSystemProvider.AddInManager.RegisterAddIn(sliceIOModuleViewAddIn);

            // Register Diagnostics Add-In
            var sliceIODiagnosticsAddIn = new SliceIODiagnosticsAddIn();
            APEnvironment.EngineeringSystemProvider.AddInManager.RegisterAddIn(sliceIODiagnosticsAddIn);
        }

        private bool AreAllReferencedPlugInsAvailable()
        {
            return true;
        }

        public void OnAllSystemInstancesAvailable()
        {
            // The name test is a case-insensitive substring match, so any process whose name
            // contains either text qualifies; other hosts skip registration entirely.
            var processName = Process.GetCurrentProcess().ProcessName;

            // If this is PLC Designer instance
            if (processName.IndexOf("PlcDesigner", System.StringComparison.OrdinalIgnoreCase) >= 0
                || processName.IndexOf("ElreVia", System.StringComparison.OrdinalIgnoreCase) >= 0)
            {
                Init();
            }
        }

        private void Init()
        {
            if (_isInitialized)
                return;
            // The flag is set before the availability check, so a failed check is not retried on
            // later calls.
            _isInitialized = true;

            if (!AreAllReferencedPlugInsAvailable())
                return;

            RegisterAddIn();
        }
    }
}
