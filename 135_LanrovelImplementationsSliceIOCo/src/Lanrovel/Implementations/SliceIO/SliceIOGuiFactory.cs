/*
 * Chooses which SliceIO GUI control to build for a device or device module by reading the encoded
 * type from the device's description. Each Create method tests the device as IO1000EtherCAT first,
 * then IO1000Can, and for modules also IsC550, and builds the matching control. It returns null
 * when the input is null or nothing matches. The two manager properties fill themselves on first
 * read through the system's service injection, so the type tests and module lookup can run even if
 * no container has set them.
 */
namespace Lanrovel.Implementations.SliceIO
{
    using System;
    using System.ComponentModel;

    using ComponentAttribute = Engineering.ComponentAttribute;

    using Engineering.SliceIO.Contracts.Services;
    using Model.Device;

    using Engineering.Device.Contracts.Services;

    using Implementations.SliceIO.Controls.IO1000EtherCAT;
    using Implementations.SliceIO.Controls.IO1000Can;

    using DependencyAttribute = Microsoft.Practices.Unity.DependencyAttribute;

    /// <summary>
    /// Factory responsible for creating the GUI user controls of SliceIO.
    /// </summary>    
    [Component(Engineering.LifetimeType.Default)]
    internal class SliceIOGuiFactory : ISliceIOGuiFactory
    {
        /// <summary>
        /// Backing field for DescriptionManager; it stays null until the container sets it or the
        /// getter's injection call does.
        /// </summary>
        private IDescriptionManager descriptionManager = null;
        [Dependency]
        public IDescriptionManager DescriptionManager
        {
            get
            {
                if (this.descriptionManager == null)
                {
                    // When the field is null, the whole object is passed to InjectServices; the
                    // getter then returns whatever the field holds afterwards, which can still be
                    // null.
                    Engineering.SystemManager.InjectServices(this);
                }
                return this.descriptionManager;
            }
            set
            {
                this.descriptionManager = value;
            }
        }
        private IDeviceModuleManager deviceModuleManager = null;
        /// <summary>
        /// Hidden from property grids and designer serialization, so only injection or code sets
        /// this manager.
        /// </summary>
        [Dependency]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDeviceModuleManager DeviceModuleManager
        {
            get
            {
                if (this.deviceModuleManager == null)
                {
                    Engineering.SystemManager.InjectServices(this);
                }
                return this.deviceModuleManager;
            }
            set 
            { 
                this.deviceModuleManager = value;
            }
        }

        #region ISliceIOGuiFactory Interface

        /// <summary>
        /// Returns null both for a null device and for a device that fails both IO1000 tests, so
        /// callers must handle both cases.
        /// </summary>
        public ISliceIODiagnosisAddInControl CreateDiagnosisControl(IDevice device)
        {
            if (device != null)
            {
                ISliceIODiagnosisAddInControl control = null;

                if (this.IsIO1000EtherCAT(device))
                {
                    control = new Controls.IO1000EtherCAT.DiagnosticsControl();
                }
                else if (this.IsIO1000Can(device))
                {
                    control = new Controls.IO1000Can.DiagnosisBaseControl();
                }
                return control;
            }
            return null;
        }   

        public ISliceIOAddInControl CreateControl(IDevice device)
        {
            if (device != null)
            {
                ISliceIOAddInControl control = null;

                if (this.IsIO1000EtherCAT(device))
                {
                    control = new Controls.IO1000EtherCAT.ModulesConfiguration(); 
                }
                else if (this.IsIO1000Can(device))
                {
                    control = new Controls.IO1000Can.ModulesConfiguration(); 
                }

                return control;
            }
            return null;
        }

        /// <summary>
        /// Looks up the owning device through DeviceModuleManager before testing types; if that
        /// lookup gives null, every test returns false and the result is null.
        /// </summary>
        public ISliceIOModuleAddInControl CreateControl(IDeviceModule module)
        {
            if (module == null)
            {
                return null;
            }
            IDevice device = this.DeviceModuleManager.GetDevice(module);
            //IO-1000
            ISliceIOModuleAddInControl control = null;
            if (this.IsIO1000EtherCAT(device))
            {
                control = new Controls.IO1000EtherCAT.ModuleConfiguration() ;
            }
            else if (this.IsIO1000Can(device))
            {
                control = new Implementations.SliceIO.Controls.IO1000Can.ModuleConfiguration();
            }
            else if (this.IsC550(device))
            {
                // A device that passes IsC550 gets the same module configuration control as an
                // IO1000EtherCAT device.
                control = new Implementations.SliceIO.Controls.IO1000EtherCAT.ModuleConfiguration();
            }
            return control;
        }
        
        public bool IsIO1000Can(IDevice device)
        {
            if (device == null)
            {
                return false;
            }

            // Each type test fetches the description again, so one Create call may query the
            // description manager up to three times.
            IDeviceDescription description = this.DescriptionManager.GetDescription(device);
            if (description == null)
            {
                return false;
            }
            string encodedtype = description.Identity.EncodedType;
            // Exact match that ignores case, so "x110s" also passes; a null or empty encoded type
            // gives false.
            return (!string.IsNullOrEmpty(encodedtype) && encodedtype.Equals("X110S", StringComparison.OrdinalIgnoreCase));
        }

        public bool IsIO1000EtherCAT(IDevice device)
        {
            if (device == null)
            {
                return false;
            }

            IDeviceDescription description = this.DescriptionManager.GetDescription(device);
            if (description == null)
            {
                return false;
            }
            string encodedtype = description.Identity.EncodedType;
            return (!string.IsNullOrEmpty(encodedtype) && encodedtype.Equals("X130S", StringComparison.OrdinalIgnoreCase));
        }

        public bool IsC550(IDevice device)
        {
            if (device == null)
            {
                return false;
            }

            IDeviceDescription description = DescriptionManager.GetDescription(device);
            if (description == null)
            {
                return false;
            }

            string encodedtype = description.Identity.EncodedType;
            // Unlike the other tests, this is a prefix match using the default StartsWith
            // comparison, which is case- and culture-sensitive; a type such as "2550A" passes
            // here.
            if (encodedtype != null && (encodedtype.StartsWith("2550") || encodedtype.StartsWith("2520") || encodedtype.StartsWith("2750")))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
