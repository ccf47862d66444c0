/*
 * Builds the program environment the transfer tests run in, and runs their transfers. Start
 * registers mocked controller and application state services that append each state change to
 * DeviceLog, and a StrategyManager that serves each device the strategies it was created with. It
 * then loads and starts the implementations found beside the test assembly. CreateDevice records a
 * device's strategies in Strategies, which StrategyManager reads. Run clears DeviceLog, runs one
 * transfer in its own process and blocks until the process finishes; all state is static and
 * shared between tests.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DorsaVo;
using Engineering.ComponentModel.DeviceStrategies;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.DataTransferManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Model.Device;
using Moq;

// The tests load the implementations into the one static SystemManager, so they run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Transfer.Tests
{
    /// <summary>
    /// The program's start as the Application Loader does it: the implementations beside the tests are
    /// loaded and started; the device side (its strategies, controller and application state) is doubled.
    /// </summary>
    internal static class TransferEnvironment
    {
        /// <summary>
        /// Keyed by the device object; an entry is added for each created device and none is
        /// removed.
        /// </summary>
        public static readonly Dictionary<IDevice, object[]> Strategies = new Dictionary<IDevice, object[]>();

        public static readonly List<string> DeviceLog = new List<string>();

        /// <summary>
        /// Set before the setup runs, so later calls return at once and the mocks and
        /// implementations are registered only once.
        /// </summary>
        private static bool started;

        public static void Start()
        {
            if (started)
            {
                return;
            }

            started = true;
            var controllerState = new Mock<IControllerState>();
            // Every device reports a controller state and read/write application state; each
            // change is logged as "controller <state>" or "application <state>".
            controllerState.Setup(c => c.HasControllerState(It.IsAny<IDevice>())).Returns(true);
            controllerState.Setup(c => c.SetControllerState(It.IsAny<IDevice>(), It.IsAny<ControllerState>())).Callback<IDevice, ControllerState>((d, s) => DeviceLog.Add("controller " + s));
            var applicationState = new Mock<IApplicationState>();
            applicationState.Setup(a => a.HasApplicationState(It.IsAny<IDevice>())).Returns(ApplicationStateAccess.ReadWrite);
            applicationState.Setup(a => a.SetApplicationState(It.IsAny<IDevice>(), It.IsAny<ApplicationState>())).Callback<IDevice, ApplicationState>((d, s) => DeviceLog.Add("application " + s));
            SystemManager.RegisterInstance(controllerState.Object);
            SystemManager.RegisterInstance(applicationState.Object);
            SystemManager.RegisterInstance<IDeviceStrategyManager>(new StrategyManager());
            // Errors raised while loading are passed to a handler that drops them.
            SystemManager.LoadImplementations(Path.GetDirectoryName(typeof(TransferEnvironment).Assembly.Location), ex => { });
            SystemManager.Startup();
        }

        public static IDevice CreateDevice(params object[] strategies)
        {
            // The device is made by the loaded object factory from a fresh LXDDevice holding an
            // LXDIdentity child.
            var lxdDevice = new LXDDevice(null);
            lxdDevice.CreateChild<LXDIdentity>();
            var device = SystemManager.GetService<IObjectFactory>().CreateDevice(lxdDevice);
            // Assigning by key replaces an earlier list for the same device.
            Strategies[device] = strategies;
            return device;
        }

        /// <summary>Runs the transfer on the data transfer manager and returns the errors it reported.</summary>
        public static Handler Run(ITransfer transfer)
        {
            // Cleared here, so after a run the log holds only that run's device steps.
            DeviceLog.Clear();
            var manager = SystemManager.GetService<IDataTransferManager>();
            var process = manager.CreateTransferProcess();
            manager.Add(process, transfer);
            var handler = new Handler();
            manager.Start(process, handler);
            // NotifyProcessFinished sets Done; if it is not set within 10000 ms the assertion
            // fails the test.
            Xunit.Assert.True(handler.Done.Wait(10000));
            // Read only after the process finished, from the process rather than from the
            // handler's callbacks.
            handler.Successful = process.Successful;
            return handler;
        }

        public class Handler : ITransferMessageHandler
        {
            public readonly List<string> Errors = new List<string>();
            public readonly List<string> Messages = new List<string>();
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public bool Successful;

            /// <summary>
            /// Progress and plain messages go into the same list, so tests see their texts in
            /// arrival order.
            /// </summary>
            public void NotifyProgress(ITransfer transfer, int current, int max, string message) => Messages.Add(message);

            public void NotifyError(ITransfer transfer, string message) => Errors.Add(message);

            public void NotifyFinished(ITransfer transfer) { }

            public void NotifyProcessFinished(ITransferProcess transferProcess) => Done.Set();

            public void NotifyMessage(ITransfer transfer, string message, bool preventAutoClose = false) => Messages.Add(message);

            public void NotifyAborting(ITransferProcess transferProcess) { }
        }

        /// <summary>Hands out the strategies a test gave its device, as a device description would name them.</summary>
        private class StrategyManager : IDeviceStrategyManager
        {
            /// <summary>
            /// Returns the first strategy in the device's list that is a T, in the order given to
            /// CreateDevice; a null device, an unknown device or no match gives null. A device made
            /// with a BinDownload gets it for the bin download strategy interface, while a device
            /// made with none gets null.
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
            /// Lookups by device description always find nothing, and the two Add methods return
            /// the manager without keeping what they are given.
            /// </summary>
            public T GetStrategy<T>(IDeviceDescription deviceDescription) where T : class => null;

            public IDeviceStrategyManager AddDeviceStrategies(IDeviceStrategiesRegistrar registrar) => this;

            public IDeviceStrategyManager AddFunctionStrategyFactory(IFunctionStrategyFactory factory) => this;
        }
    }
}
