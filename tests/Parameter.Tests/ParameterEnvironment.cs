/*
 * Builds the shared environment for the parameter tests. The parameter file manager and parameter
 * set transfer modules are added to the static SystemManager and started once, and the device-side
 * services are registered as Moq doubles. Tests call Start first; later calls only clear
 * DeviceLog, so the registrations and any setups on ParameterManager carry over from test to test.
 * CreateDevice ties a mock device to the strategy objects a test hands in, and StrategyManager
 * looks them up by type. Value builds a parameter value mock, and Handler records transfer errors
 * and messages.
 */
using System.Collections.Generic;
using Engineering.ComponentModel.DeviceStrategies;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Implementations.ParameterFileManager;
using Lanrovel.Implementations.ParameterSetTransfer;
using Lanrovel.Model.Device;
using Moq;

// The modules go into the one static SystemManager, so the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Parameter.Tests
{
    /// <summary>
    /// The start as 310's Initializer does it for these parts: their modules are added to the
    /// SystemManager and started; the device side (strategies, states, parameters) is doubled.
    /// </summary>
    internal static class ParameterEnvironment
    {
        /// <summary>
        /// Keyed by the mock device instance from CreateDevice. Entries are never removed, so every
        /// device made in the process stays.
        /// </summary>
        public static readonly Dictionary<IDevice, object[]> Strategies = new Dictionary<IDevice, object[]>();

        /// <summary>
        /// Controller and application state changes, recorded as "controller " or "application "
        /// followed by the state and cleared on every Start.
        /// </summary>
        public static readonly List<string> DeviceLog = new List<string>();

        /// <summary>
        /// One mock for the whole process, so setups a test adds stay in force for later tests.
        /// </summary>
        public static readonly Mock<IParameterManager> ParameterManager = new Mock<IParameterManager>();

        private static bool started;

        public static void Start()
        {
            DeviceLog.Clear();
            // A second Start leaves SystemManager and its registrations as the first one made them
            // and only clears the log.
            if (started)
            {
                return;
            }

            started = true;
            var controllerState = new Mock<IControllerState>();
            // Every device reports a controller state, and below, read-write application state
            // access.
            controllerState.Setup(c => c.HasControllerState(It.IsAny<IDevice>())).Returns(true);
            controllerState.Setup(c => c.SetControllerState(It.IsAny<IDevice>(), It.IsAny<ControllerState>())).Callback<IDevice, ControllerState>((d, s) => DeviceLog.Add("controller " + s));
            var applicationState = new Mock<IApplicationState>();
            applicationState.Setup(a => a.HasApplicationState(It.IsAny<IDevice>())).Returns(ApplicationStateAccess.ReadWrite);
            applicationState.Setup(a => a.SetApplicationState(It.IsAny<IDevice>(), It.IsAny<ApplicationState>())).Callback<IDevice, ApplicationState>((d, s) => DeviceLog.Add("application " + s));

            SystemManager.Initialize()
                .Add(new ParameterFileManagerModule())
                .Add(new ParameterSetTransferModule());
            SystemManager.Startup();
            SystemManager.RegisterInstance(controllerState.Object);
            SystemManager.RegisterInstance(applicationState.Object);
            SystemManager.RegisterInstance<IDeviceStrategyManager>(new StrategyManager());
            SystemManager.RegisterInstance(ParameterManager.Object);
            SystemManager.RegisterInstance(new Mock<IDescriptionManager>().Object);
            SystemManager.RegisterInstance(new Mock<ILxdDescriptionManager>().Object);
            SystemManager.RegisterInstance(new Mock<IDeviceModuleManager>().Object);
            var deviceManager = new Mock<IDeviceManager>();
            // Every device is named "Axis 1".
            deviceManager.Setup(m => m.GetDeviceName(It.IsAny<IDevice>())).Returns("Axis 1");
            SystemManager.RegisterInstance(deviceManager.Object);
        }

        public static IDevice CreateDevice(params object[] strategies)
        {
            // Each call gives a new mock, so two devices with the same strategies are still two
            // separate keys.
            var device = new Mock<IDevice>().Object;
            Strategies[device] = strategies;
            return device;
        }

        /// <summary>
        /// The defaults make a writable, verified value, and IsValid is always true. ValueDataType
        /// is value's runtime type, so value must not be null.
        /// </summary>
        public static IParameterValue Value(ParameterId id, object value, ParameterAttributes attributes = ParameterAttributes.AccessWrite, bool verified = true)
        {
            var parameter = new Mock<IParameter>();
            parameter.Setup(p => p.Id).Returns(id);
            parameter.Setup(p => p.Attributes).Returns(attributes);
            parameter.Setup(p => p.ValueDataType).Returns(value.GetType());
            var parameterValue = new Mock<IParameterValue>();
            parameterValue.Setup(v => v.Parameter).Returns(parameter.Object);
            parameterValue.Setup(v => v.Value).Returns(value);
            parameterValue.Setup(v => v.IsValid).Returns(true);
            parameterValue.Setup(v => v.IsVerified).Returns(verified);
            return parameterValue.Object;
        }

        /// <summary>
        /// Progress and plain messages both land in Messages and errors land in Errors; the finish
        /// and abort notices are ignored.
        /// </summary>
        public class Handler : ITransferMessageHandler
        {
            public readonly List<string> Errors = new List<string>();
            public readonly List<string> Messages = new List<string>();

            public void NotifyProgress(ITransfer transfer, int current, int max, string message) => Messages.Add(message);

            public void NotifyError(ITransfer transfer, string message) => Errors.Add(message);

            public void NotifyFinished(ITransfer transfer) { }

            public void NotifyProcessFinished(ITransferProcess transferProcess) { }

            public void NotifyMessage(ITransfer transfer, string message, bool preventAutoClose = false) => Messages.Add(message);

            public void NotifyAborting(ITransferProcess transferProcess) { }
        }

        /// <summary>Hands out the strategies a test gave its device, as a device description would name them.</summary>
        private class StrategyManager : IDeviceStrategyManager
        {
            /// <summary>
            /// Returns the first strategy, in the order the test passed them, that is a T. A null
            /// device, a device not made by CreateDevice, or no match gives null. Example:
            /// CreateDevice(a, b) with both a and b implementing T returns a.
            /// </summary>
            public T GetStrategy<T>(IDevice device) where T : class
            {
                object[] strategies;
                if (device != null && Strategies.TryGetValue(device, out strategies))
                {
                    foreach (var strategy in strategies)
                    {
                        if (strategy is T)
                        {
                            return (T)strategy;
                        }
                    }
                }

                return null;
            }

            /// <summary>
            /// Descriptions yield no strategies here, and the two Add methods register nothing and
            /// return this manager so calls can chain.
            /// </summary>
            public T GetStrategy<T>(IDeviceDescription deviceDescription) where T : class => null;

            public IDeviceStrategyManager AddDeviceStrategies(IDeviceStrategiesRegistrar registrar) => this;

            public IDeviceStrategyManager AddFunctionStrategyFactory(IFunctionStrategyFactory factory) => this;
        }
    }
}
