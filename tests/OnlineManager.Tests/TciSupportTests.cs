using System;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.ProfinetIO.TCI;
using Xunit;

namespace OnlineManager.Tests
{
   public class TciSupportTests
   {
      static TciSupportTests()
      {
         // The host loads the plug-in assemblies of its installation.
         Assembly.Load("PELTELOR.ElreVia.OnlineManager");
         Assembly.Load("TCISupport");
      }

      [Fact]
      public void TheHostCreatesTheIpcManagerForAControllerWhoseProtocolTheProfinetComServiceSupports()
      {
         // The device editor asks for the starter as a system instance; a controller guid of none is refused.
         var starter = (IInterProcessCommunicationManagerStarter)ComponentManager.Singleton.GetSharedInstance(typeof(IInterProcessCommunicationManagerStarter));
         Assert.Throws<InvalidOperationException>(() => starter.CreateCommunicationManager(Guid.Empty));

         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "t", Path.GetTempPath());
         TestProjectManager.PrimaryHandle = nProject;

         // 279's PROFINET com service factory serves PROFINET controllers (device type 80) only: for another device
         // the channel offers no PROFINET protocol, and the manager is refused.
         Guid otherGuid = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), CreateDevice(81), "PN_Device", -1);
         Assert.Throws<InvalidOperationException>(() => starter.CreateCommunicationManager(otherGuid));

         Guid controllerGuid = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), CreateDevice(80), "PN_Controller", -1);
         IInterProcessCommunicationManager manager = starter.CreateCommunicationManager(controllerGuid);
         try
         {
            // The manager listens for the device tools.
            using (var client = ConnectToManager())
            {
               Assert.True(client.Connected);
            }

            // A tool that closes its connection ends the session.
            Assert.True(SpinWait.SpinUntil(() => !manager.IsListening, 5000));
         }
         finally
         {
            manager.IsListening = false;
         }
      }

      private static IDeviceObject4 CreateDevice(int type)
      {
         return Mock.Of<IDeviceObject4>(d => d.DeviceIdentification == Mock.Of<PELTELOR.ElreVia.Core.Device.IDeviceIdentification>(i => i.Type == type));
      }

      private static TcpClient ConnectToManager()
      {
         // The manager listens on this machine at the port of its configuration (63551 where none is set).
         for (int nTry = 0; ; nTry++)
         {
            try
            {
               var client = new TcpClient("127.0.0.1", 63551);
               client.ReceiveTimeout = 10000;
               return client;
            }
            catch (SocketException) when (nTry < 50)
            {
               Thread.Sleep(100);
            }
         }
      }
   }
}
