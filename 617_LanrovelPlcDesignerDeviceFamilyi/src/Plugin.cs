/*
 * Entry point of the device-family plug-in in the host's system-instance model. When the host
 * reports that all system instances are available and the process name matches, Init registers the
 * add-in, the device and function strategies and an object-added handler. If the utilities,
 * essential and LES-adapter services are all present, it also registers the easy export/import
 * service. The handler changes the factory settings of newly added EtherCAT slave devices whose ID
 * starts with 3B_690. A static flag keeps Init from running more than once.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.AddIn.Devicei500;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceI500.Strategies.DeviceStrategies;
using Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies;
using Engineering;
using Engineering.ComponentModel;
using Engineering.ComponentModel.DeviceStrategies;
using Engineering.ComponentModel.FunctionStrategies;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.DeviceFamilyi5xx.Contracts;
using Lanrovel.PlcDesigner.DeviceFamilyi5xx.Plugin.EasyExportImport;
using Lanrovel.PlcDesigner.DeviceFamilyi5xx.Plugin.DeviceStrategy;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;

namespace Lanrovel.PlcDesigner.DeviceFamilyi5xx.Plugin
{
    [TypeGuid("{1328E759-706E-485A-B6E7-30261A216DAC}")]
    [SystemInterface("Lanrovel.PlcDesigner.DeviceFamilyi5xx.Contracts.IDeviceFamilyi5xx")]
    public class Plugin : ILanrovelDeviceFamilyi5xx, ISystemInstanceRequiresInitialization
    {
        #region Fields
        /// <summary>
        /// Static, so the guard covers every Plugin instance; it is set before registration, so a
        /// failure partway through still blocks a second attempt.
        /// </summary>
        private static bool _isInitialized;
        #endregion Fields

        private void Init()
        {
            if (_isInitialized)
                return;
            _isInitialized = true;

            // These registrations run before the dependency check, so they happen even when an
            // optional service is missing.
            RegisterAddIn();
            RegisterDeviceSpecificStratagies();
            RegisterEvents();

            if (!AreAllReferencedPlugInsAvailable())
                return;

            if (APEnvironment.LanrovelLesAdapter != null)
                APEnvironment.LanrovelLesAdapter.RegisterEasyExportImportFunction(new EasyExportImportService());
        }

        private void RegisterEvents()
        {
            // Subscribed once under the Init guard; the handler runs for every object added to any
            // project.
            APEnvironment.ObjectMgr.ObjectAdded += ObjectMgr_ObjectAdded;
        }
        private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            // Every added object is read back, and only device objects go further.
            IMetaObject cMetaObjOfObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
            IDeviceObject deviceObject = cMetaObjOfObject.Object as IDeviceObject;
            if (deviceObject != null)
            {
                if (DeviceEtcSlaveFilter(deviceObject))
                {
                    // The GUID is that of the object just added.
                    SlaveParameterStrategy.ChangeFactorySettingForSlave(cMetaObjOfObject.ObjectGuid);
                }
            }
        }

        /// <summary>
        /// True only when utilities are present, the device type equals the EtherCAT-slave type
        /// number and the ID begins with "3B_690" under ordinal comparison; "3B_6901" passes,
        /// "X3B_690" does not.
        /// </summary>
        private bool DeviceEtcSlaveFilter(IDeviceObject devObj)
        {
            if (APEnvironment.LanrovelUtilities == null)
                return false;
            return devObj.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave && devObj.DeviceIdentification.Id.IndexOf("3B_690", StringComparison.Ordinal) == 0;
        }

        private void RegisterAddIn()
        {
            IAddInManager addInManager = APEnvironment.EngineeringSystemProvider.AddInManager;

            Devicei500AddIn myAddIn = new Devicei500AddIn();
            addInManager.RegisterAddIn(myAddIn);
        }

        private void RegisterDeviceSpecificStratagies()
        {
            IDeviceStrategyManager deviceStrategyManager = APEnvironment.EngineeringSystemProvider.DeviceStrategyManager;

            deviceStrategyManager.AddDeviceStrategies(new DeviceStrategiesRegistrarI500());
            deviceStrategyManager.AddFunctionStrategyFactory(new FunctionStrategyFactoryI500());
        }

        /// <summary>
        /// All three services must be non-null for the export/import registration to happen.
        /// </summary>
        private bool AreAllReferencedPlugInsAvailable()
        {
            return APEnvironment.LanrovelUtilities != null &&
                    APEnvironment.LanrovelEssential != null &&
                    APEnvironment.LanrovelLesAdapter != null;
        }

        /// <summary>
        /// Init runs only inside a host process whose name contains "PlcDesigner" or "ElreVia",
        /// case-insensitive; other hosts loading the assembly skip registration.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            var process = Process.GetCurrentProcess();
            var processName = process.ProcessName;
            if (processName.IndexOf("PlcDesigner", StringComparison.OrdinalIgnoreCase) >= 0 || processName.IndexOf("ElreVia", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                Init();
            }
        }
    }
}
