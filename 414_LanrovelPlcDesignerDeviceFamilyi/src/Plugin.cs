using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Engineering.ComponentModel.DeviceStrategies;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceI700.Strategies.DeviceStrategies;
using Lanrovel.Engineering.DeviceI700.Strategies.FunctionStrategies;
using Lanrovel.PlcDesigner.DeviceFamilyi7xx.Contracts;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.AddIn.DeviceI700;
#if I700_ADDINS
using Lanrovel.AddIn.I700ControllerSettings;
#endif
using Lanrovel.AddIn.I700MotorCommissioning;
using Lanrovel.PlcDesigner.DeviceFamilyi7xx.Plugin.DoubleAxis;

namespace Lanrovel.PlcDesigner.DeviceFamilyi7xx.Plugin
{
    /// <summary>
    /// Implements an ELREVIA system instance.
    /// Every ELREVIA system class must contain these attributes:
    /// 1) Type guid attribute: this defines the Guid for the implemented system class.
    /// 2) SystemInterface attribute: This is a comma separeted list of system interfaces, wich are implemented by this system class.
    /// </summary>
    [TypeGuid("{A57E6FA9-C293-43FC-BAE7-3AF83CD885E4}")]
    [SystemInterface("Lanrovel.PlcDesigner.i7xx.Contracts.ILanrovelI7xx")]
    class Plugin : ILanrovelI7xx, ISystemInstanceRequiresInitialization
    {
        #region Private Fields

        /// <summary>
        /// Static, so the guard covers every instance the platform may create, not just this one.
        /// </summary>
        private static bool _isInitialized = false;
        private static DoubleAxisDeviceTree _doubleAxisDeviceTree;

        #endregion Private Members

        #region ISystemInstanceRequiresInitialization Implementation

        /// <summary>
        /// Method for checking whether all necessary plugins useful
        /// provide for this plugin in complete state or not.
        /// </summary>
        private void Init()
        {
            if(_isInitialized)
                return;

            // Set before any registration so a failure partway through is not retried on a later
            // call.
            _isInitialized = true;

            // Add-ins and strategies are registered before the dependency check, so they are
            // present even when utilities or Essential are missing.
            RegisterAddIn();
            RegisterDeviceSpecificStratagies();

            // Without utilities and Essential the double-axis tree and navigator icon are skipped,
            // and the rest of Init returns quietly.
            if(!AreAllReferencedPlugInsAvailable())
                return; // ...cannot run properly

            _doubleAxisDeviceTree = new DoubleAxisDeviceTree();

            if(APEnvironment.LanrovelEssential != null)
            {
                // The -1 argument is passed through unchanged to RegisterIconForNavigatorControl.
                APEnvironment.LanrovelEssential.RegisterIconForNavigatorControl(new IconForNavigatorControl(), -1);
            }
        }

        #endregion ISystemInstanceRequiresInitialization Implementation

        #region Private Members

        /// <summary>
        /// Register the AddIns in the AddInManager
        /// </summary>
        private void RegisterAddIn()
        {
            IAddInManager addInMgr = APEnvironment.EngineeringSystemProvider.AddInManager;

            var deviceI700Addin = new Devicei700AddIn();
            addInMgr.RegisterAddIn(deviceI700Addin);

#if I700_ADDINS
            var controllerSettingsAddin = new ControllerSettingsAddIn();
            addInMgr.RegisterAddIn(controllerSettingsAddin);

            var motorCommissioningAddin = new MotorCommissioningAddIn();
            addInMgr.RegisterAddIn(motorCommissioningAddin);
#endif
        }

        /// <summary>
        /// Register the DeviceSpecificStratagies in the DeviceStrategyManager
        /// </summary>
        private void RegisterDeviceSpecificStratagies()
        {
            IDeviceStrategyManager deviceStrategyMgr = APEnvironment.EngineeringSystemProvider.DeviceStrategyManager;

            var deviceStrategiesRegistrarI700 = new DeviceStrategiesRegistrarI700();
            deviceStrategyMgr.AddDeviceStrategies(deviceStrategiesRegistrarI700);

            var functionStrategyFactoryI700 = new FunctionStrategyFactoryI700();
            deviceStrategyMgr.AddFunctionStrategyFactory(functionStrategyFactoryI700);
        }

        /// <summary>
        /// Method for checking whether all necessary the environments
        /// are correctly configured so as functionality depending
        /// on that happens properly.
        /// </summary>
        /// <returns>
        /// True, if all the necessary components are available, otherwise false.
        /// </returns>
        private bool AreAllReferencedPlugInsAvailable()
        {
            // Calling these getters throws if the optional provider itself was not injected; null
            // is only returned when the provider exists but yields no instance.
            return APEnvironment.LanrovelUtilities != null && APEnvironment.LanrovelEssential != null;
        }

        #endregion Private Members

        #region ISystemInstanceRequiresInitialization Members

        public void OnAllSystemInstancesAvailable()
        {
            string currentExe = Process.GetCurrentProcess().ProcessName;

            // Initialises only inside a process whose name contains "PlcDesigner" or "ElreVia",
            // ignoring case, so other hosts loading the plug-in get no registrations.
            if(currentExe.IndexOf("PlcDesigner", StringComparison.OrdinalIgnoreCase) >= 0 || currentExe.IndexOf("ElreVia", StringComparison.OrdinalIgnoreCase) >= 0)
                Init();
        }

        #endregion ISystemInstanceRequiresInitialization Members
    }
}
