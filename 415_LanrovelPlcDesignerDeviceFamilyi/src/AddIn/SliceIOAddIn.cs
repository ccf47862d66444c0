using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.SliceIO.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.SliceIO
{
    /// <summary>
    /// Declared by no part, written from its caller (the io_1000 device family plug-in registers the three SliceIO
    /// add-ins with the add-in manager): what the three share. Each gives one tab, for the contexts it accepts, whose
    /// page the SliceIO GUI factory creates for the station type.
    /// </summary>
    public abstract class SliceIOAddIn : IAddIn
    {
        /// <summary>
        /// Created once and reused, because GetControl matches the description by reference.
        /// </summary>
        private IAddInControlDescription controlDescription;

        protected static ISliceIOGuiFactory GuiFactory => SystemManager.GetService<ISliceIOGuiFactory>();

        protected abstract string SystemName { get; }

        protected abstract string Text { get; }

        protected abstract int DisplayOrder { get; }

        /// <summary>Whether the context is a device or module this add-in gives its tab to.</summary>
        protected abstract bool Accepts(object context);

        /// <summary>The page for the context, initialized with the description; null where the factory has none.</summary>
        protected abstract IAddInControl CreateControl(IAddInControlDescription description, object context);

        /// <summary>An IO-1000 station, EtherCAT or CAN.</summary>
        protected static bool IsStation(IDevice device)
        {
            return device != null && (GuiFactory.IsIO1000EtherCAT(device) || GuiFactory.IsIO1000Can(device));
        }

        public void StartUpAddIn()
        {
        }

        public void ShutDownAddIn()
        {
        }

        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            if (!this.Accepts(context))
            {
                return null;
            }

            if (this.controlDescription == null)
            {
                this.controlDescription = SystemManager.GetService<IAddInManager>().CreateAddInControlDescription(this, this.SystemName, this.Text, this.DisplayOrder, null);
            }

            return new ReadOnlyCollection<IAddInControlDescription>(new List<IAddInControlDescription> { this.controlDescription });
        }

        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            if (controlDescription == null || controlDescription != this.controlDescription || !this.Accepts(context))
            {
                return null;
            }

            return this.CreateControl(controlDescription, context);
        }

        public void ReleaseAddInControl(IAddInControl addInControl)
        {
            (addInControl as System.Windows.Forms.UserControl)?.Dispose();
        }
    }

    /// <summary>
    /// Declared by no part, written from its caller: the Diagnosis tab of an IO-1000 station.
    /// </summary>
    public class SliceIODiagnosticsAddIn : SliceIOAddIn
    {
        protected override string SystemName => "Lanrovel.SliceIO.Diagnosis";

        protected override string Text => Gui.Common.CommonResources.TabPageNameDiagnosis;

        protected override int DisplayOrder => 1000;

        protected override bool Accepts(object context) => IsStation(context as IDevice);

        protected override IAddInControl CreateControl(IAddInControlDescription description, object context)
        {
            var device = (IDevice)context;
            ISliceIODiagnosisAddInControl control = GuiFactory.CreateDiagnosisControl(device);
            control?.Initialize(description, device);
            return control;
        }
    }
}

namespace Lanrovel.AddIn.SliceIO.DeviceView
{
    using Lanrovel.Engineering.AddInManagement.Contracts.Model;
    using Lanrovel.Engineering.SliceIO.Contracts.Services;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Declared by no part, written from its caller: the Settings tab of an IO-1000 station, its module configuration.
    /// </summary>
    public class SliceIODeviceViewAddIn : SliceIOAddIn
    {
        protected override string SystemName => "Lanrovel.SliceIO.DeviceView";

        protected override string Text => Gui.Common.CommonResources.TabPageNameSettings;

        protected override int DisplayOrder => 1400;

        protected override bool Accepts(object context) => IsStation(context as IDevice);

        protected override IAddInControl CreateControl(IAddInControlDescription description, object context)
        {
            var device = (IDevice)context;
            ISliceIOAddInControl control = GuiFactory.CreateControl(device);
            control?.Initialize(description, device);
            return control;
        }
    }
}

namespace Lanrovel.AddIn.SliceIO.ModuleView
{
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.AddInManagement.Contracts.Model;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.SliceIO.Contracts.Services;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Declared by no part, written from its caller: the Settings tab of a module of an IO-1000 station or of a c550
    /// (whose modules the factory gives the EtherCAT module page).
    /// </summary>
    public class SliceIOModuleViewAddIn : SliceIOAddIn
    {
        protected override string SystemName => "Lanrovel.SliceIO.ModuleView";

        protected override string Text => Gui.Common.CommonResources.TabPageNameSettings;

        protected override int DisplayOrder => 1400;

        protected override bool Accepts(object context)
        {
            if (!(context is IDeviceModule module))
            {
                return false;
            }

            IDevice device = SystemManager.GetService<IDeviceModuleManager>().GetDevice(module);
            return IsStation(device) || GuiFactory.IsC550(device);
        }

        protected override IAddInControl CreateControl(IAddInControlDescription description, object context)
        {
            var module = (IDeviceModule)context;
            ISliceIOModuleAddInControl control = GuiFactory.CreateControl(module);
            control?.Initialize(description, module);
            return control;
        }
    }
}
