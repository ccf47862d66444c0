/*
 * Builds one engineering system that all monitor view tests share, in a static constructor. The
 * monitor window module and an add-in manager holding the global monitor add-in are added and
 * started, then Moq doubles for the navigator, parameters, connections, project data, controller
 * state and the other device services are registered. The helpers create device and parameter
 * doubles, store a device's monitor parameters through the real monitor window manager, and
 * simulate a navigator selection. Because the mocks and the system are static, setups made by one
 * test stay in place for the next.
 */
using System.Collections.Generic;
using Lanrovel.AddIn.GlobalMonitorView;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.MonitorWindowManager.Contracts.Services;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.ParameterStateManager.Contracts.Services;
using Lanrovel.Engineering.Password.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Implementations.MonitorWindowManager;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Moq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MonitorView.Tests
{
    /// <summary>
    /// The engineering system with the monitor window manager (172) and the add-in manager, the
    /// global monitor add-in registered as its host registers it; navigator, parameters,
    /// connections and project data come from Moq doubles.
    /// </summary>
    internal static class MonitorSystem
    {
        /// <summary>
        /// DefaultValue.Mock makes members without a setup return mocks instead of null, so code
        /// under test can read nested properties.
        /// </summary>
        public static readonly Mock<INavigator> Navigator = new Mock<INavigator> { DefaultValue = DefaultValue.Mock };
        public static readonly Mock<IParameterManager> ParameterManager = new Mock<IParameterManager>();
        public static readonly Mock<IConnectionManager> ConnectionManager = new Mock<IConnectionManager> { DefaultValue = DefaultValue.Mock };
        public static readonly Mock<IProjectManager> ProjectManager = new Mock<IProjectManager> { DefaultValue = DefaultValue.Mock };
        public static readonly Mock<IControllerState> ControllerState = new Mock<IControllerState> { DefaultValue = DefaultValue.Mock };
        /// <summary>
        /// A cache that makes GetDataElement return the same MonitorDataElement for an element on
        /// every call, creating it on the first request.
        /// </summary>
        private static readonly Dictionary<IProjectElement, MonitorDataElement> DataElements = new Dictionary<IProjectElement, MonitorDataElement>();

        static MonitorSystem()
        {
            // Modules are added before Startup. The add-in manager module receives a callback that
            // registers the global monitor add-in.
            SystemManager.Initialize()
                .Add(new MonitorWindowModule())
                .Add(new AddInManagerModule(addInManager => addInManager.RegisterAddIn(new GlobalMonitorViewAddIn())));
            SystemManager.Startup();
            // The lambda's result is the value of the assignment, so a first request stores a new
            // element and returns it.
            ProjectManager.Setup(m => m.GetDataElement<MonitorDataElement>(It.IsAny<IProjectElement>()))
                .Returns((IProjectElement element) => DataElements.TryGetValue(element, out var data) ? data : DataElements[element] = new MonitorDataElement());
            SystemManager.RegisterInstance(Navigator.Object);
            SystemManager.RegisterInstance(ParameterManager.Object);
            SystemManager.RegisterInstance(ConnectionManager.Object);
            SystemManager.RegisterInstance(ProjectManager.Object);
            SystemManager.RegisterInstance(ControllerState.Object);
            SystemManager.RegisterInstance(Mock.Of<ILxdDescriptionManager>());
            SystemManager.RegisterInstance(Mock.Of<IDescriptionWarnings>());
            // The other device services the status view and the tool pages ask for.
            SystemManager.RegisterInstance(Mock.Of<ISTOState>());
            SystemManager.RegisterInstance(Mock.Of<IDriveFaultState>());
            SystemManager.RegisterInstance(Mock.Of<IApplicationState>());
            SystemManager.RegisterInstance(Mock.Of<IProductCode>());
            SystemManager.RegisterInstance(Mock.Of<IDeviceManager>());
            SystemManager.RegisterInstance(Mock.Of<IParameterStateManager>());
            SystemManager.RegisterInstance(Mock.Of<IPasswordManager>());
            SystemManager.RegisterInstance(Mock.Of<IWriteAccessProtectionManager>());
        }

        public static IMonitorWindowManager MonitorWindowManager => SystemManager.GetService<IMonitorWindowManager>();

        /// <summary>A device whose monitor configuration holds the given parameters.</summary>
        public static IDevice Device(string name, params IParameter[] monitorParameters)
        {
            // Mock.Of with a predicate gives a device whose SystemName returns name.
            var device = Mock.Of<IDevice>(d => d.SystemName == name);
            foreach (var parameter in monitorParameters)
            {
                // Each parameter can be looked up from the device by its id and mapped back to the
                // device. A later setup with the same arguments replaces an earlier one.
                ParameterManager.Setup(m => m.GetParameter(device, parameter.Id)).Returns(parameter);
                ParameterManager.Setup(m => m.GetDevice(parameter)).Returns(device);
            }

            ConnectionManager.Setup(m => m.GetConnectionState(device)).Returns(ConnectionState.Online);
            // The stored list starts from the device description's (empty) defaults.
            MonitorWindowManager.GetMonitorParameters(device);
            // The real manager now holds the given parameters in the given order. With none given,
            // the list is empty.
            MonitorWindowManager.SetMonitorParameters(device, new ReadOnlyCollection<IParameter>(monitorParameters));
            return device;
        }

        /// <summary>
        /// The id is CodeId(code, 0), and the display name and full name are both name.
        /// </summary>
        public static IParameter Parameter(int code, string name, string unit) =>
            Mock.Of<IParameter>(p => p.Id == new CodeId(code, 0) && p.DisplayName == name && p.FullName == name && p.Unit == unit);

        /// <summary>
        /// A result marked as coming from the online data source, with the given text as its value
        /// text.
        /// </summary>
        public static IParameterResult Value(IParameter parameter, string valueText) =>
            Mock.Of<IParameterResult>(r => r.Parameter == parameter && r.DataSource == ParameterValueDataSource.Online && r.ParameterValue.ValueText == valueText);

        /// <summary>Selects the elements in the navigator and tells its subscribers.</summary>
        public static void Select(params IProjectElement[] elements)
        {
            Navigator.Setup(n => n.SelectedElements).Returns(new ReadOnlyCollection<IProjectElement>(elements));
            var devices = new List<IDevice>();
            foreach (var element in elements)
            {
                // Only elements that are devices go into SelectedDevices, in argument order.
                if (element is IDevice device) devices.Add(device);
            }

            Navigator.Setup(n => n.SelectedDevices).Returns(new ReadOnlyCollection<IDevice>(devices));
            // For any element, the sorted elements are the selection in the order given.
            Navigator.Setup(n => n.GetSortedElements(It.IsAny<IProjectElement>())).Returns(elements);
            // The event is raised last, so subscribers read the setups above.
            Navigator.Raise(n => n.SelectionChanged += null, System.EventArgs.Empty);
        }
    }
}
