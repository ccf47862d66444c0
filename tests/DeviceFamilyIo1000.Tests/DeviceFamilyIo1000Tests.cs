using System.Linq;
using System.Reflection;
using Lanrovel.AddIn.SliceIO;
using Lanrovel.AddIn.SliceIO.DeviceView;
using Lanrovel.AddIn.SliceIO.ModuleView;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Model.Device;
using PELTELOR.ElreVia.Core.Components;
using PlcDesigner.DeviceFamilyio_1000.Contracts;
using SliceIO.Tests;
using Xunit;
using Can = Lanrovel.Implementations.SliceIO.Controls.IO1000Can;

namespace DeviceFamilyIo1000.Tests
{
    public class DeviceFamilyIo1000Tests
    {
        private static readonly IAddInManager AddInManager = new AddInManager();

        static DeviceFamilyIo1000Tests()
        {
            // The engineering system of the SliceIO pages (descriptions of the stations), with its add-in manager;
            // the PLC designer's engineering system provider then finds it started.
            SliceIOSystem.ModuleOfStation("X130S");
            SystemManager.RegisterInstance(AddInManager);
            Assembly.Load("Lanrovel.PlcDesigner.EngineeringSystemProvider.PlugIn");
            ILenzeio_1000 plugIn = ComponentManager.Singleton.GetSystemInstance<ILenzeio_1000>();
            ((ISystemInstanceRequiresInitialization)plugIn).OnAllSystemInstancesAvailable();
            Assert.Empty(AddInManager.AddIns.OfType<SliceIOAddIn>());
            MethodInfo init = plugIn.GetType().GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic);
            init.Invoke(plugIn, null);
            init.Invoke(plugIn, null);
        }

        private static IDevice StationOf(IDeviceModule module) => SystemManager.GetService<IDeviceModuleManager>().GetDevice(module);

        // The host creates the io_1000 device family plug-in; outside a PLC designer process it stays idle, and
        // its initialization (which the designer's process-name gate calls) registers the three SliceIO add-ins
        // with the engineering system's add-in manager, once.
        [Fact]
        public void TheHostCreatesTheIo1000PlugInWhoseInitializationRegistersTheSliceIOAddIns()
        {
            Assert.Single(AddInManager.AddIns.OfType<SliceIODeviceViewAddIn>());
            Assert.Single(AddInManager.AddIns.OfType<SliceIOModuleViewAddIn>());
            Assert.Single(AddInManager.AddIns.OfType<SliceIODiagnosticsAddIn>());
        }

        // An IO-1000 station (EtherCAT or CAN) gets the diagnosis and module configuration tabs, a module of it or of
        // a c550 the module tab, a c550 or another device none. The tab's page is the factory's for the station type,
        // initialized with the tab (the CAN station's diagnosis page; the others ask the help and strategy services
        // of the whole engineering system); another add-in's tab gives no page.
        [Fact]
        public void TheAddInsGiveAStationAndItsModulesTheTabsOfTheStationType()
        {
            var etherCatModule = SliceIOSystem.ModuleOfStation("X130S");
            var canModule = SliceIOSystem.ModuleOfStation("X110S");
            var c550Module = SliceIOSystem.ModuleOfStation("2550E");
            var otherModule = SliceIOSystem.ModuleOfStation("E94AMHE");
            var can = StationOf(canModule);

            Assert.Equal(new[] { "Lanrovel.SliceIO.Diagnosis", "Lanrovel.SliceIO.DeviceView" }, AddInManager.GetAddInControlDescriptions(StationOf(etherCatModule)).Select(t => t.SystemName));
            var tabs = AddInManager.GetAddInControlDescriptions(can).ToList();
            Assert.Equal(new[] { "Lanrovel.SliceIO.Diagnosis", "Lanrovel.SliceIO.DeviceView" }, tabs.Select(t => t.SystemName));
            foreach (var module in new[] { etherCatModule, canModule, c550Module })
            {
                Assert.Equal("Lanrovel.SliceIO.ModuleView", Assert.Single(AddInManager.GetAddInControlDescriptions(module)).SystemName);
            }

            Assert.Empty(AddInManager.GetAddInControlDescriptions(StationOf(c550Module)));
            Assert.Empty(AddInManager.GetAddInControlDescriptions(otherModule));
            Assert.Empty(AddInManager.GetAddInControlDescriptions(StationOf(otherModule)));

            var diagnosis = Assert.IsType<Can.DiagnosisBaseControl>(tabs[0].AddIn.GetControl(tabs[0], can));
            Assert.Same(tabs[0], diagnosis.AddInControlDescription);
            Assert.Null(tabs[0].AddIn.GetControl(tabs[1], can));
            Assert.Null(tabs[0].AddIn.GetControl(tabs[0], StationOf(c550Module)));
        }
    }
}
