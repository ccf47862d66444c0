using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using DorsaVo;
using Lanrovel.Adapters.Communication.Simulation;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Implementations.ApplicationController;
using Lanrovel.Implementations.Communication;
using Lanrovel.Implementations.ConnectionManager;
using Lanrovel.Implementations.ProjectManager;
using Lanrovel.Model.Device;

namespace Connection.Tests
{
    /// <summary>
    /// The engineering system as the program starts it for the connection manager: the modules
    /// added to the SystemManager, the communication with the simulation adapter in its pool, and
    /// a device manager that lists <see cref="Devices"/> (its implementation is not in the build).
    /// The simulation holds a device for each of the connection ids "1" to "5".
    /// </summary>
    public sealed class ConnectionSystem : IDisposable
    {
        public static readonly List<IDevice> Devices = new List<IDevice>();

        private static readonly CommunicationAdapterSimulation simulation = new CommunicationAdapterSimulation();

        static ConnectionSystem()
        {
            for (var id = 1; id <= 5; id++)
            {
                simulation.CreateDevice(id.ToString(), new LXDDevice(null));
            }

            var pool = new CommunicationAdapterPool();
            pool.Register(simulation);
            SystemManager.RegisterInstance<ICommunicationAdapterPool>(pool);
            SystemManager.RegisterInstance<ICommunication>(new CommunicationComponent());
            SystemManager.RegisterInstance((IDeviceManager)new DeviceList().GetTransparentProxy());
            SystemManager.Initialize()
                .Add(new ProjectManagerModule())
                .Add(new ApplicationControllerModule())
                .Add(new ConnectionManagerModule());
            SystemManager.Startup();
        }

        public void Dispose()
        {
            simulation.ShutDown();
        }

        private class DeviceList : RealProxy
        {
            public DeviceList() : base(typeof(IDeviceManager))
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                if (call.MethodName != "get_Devices")
                {
                    return new ReturnMessage(new NotSupportedException(call.MethodName), call);
                }

                var type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                return new ReturnMessage(Activator.CreateInstance(type, Devices), null, 0, null, call);
            }
        }
    }
}
