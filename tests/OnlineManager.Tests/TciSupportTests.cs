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
      public void TheHostCreatesTheIpcManagerWhichCarriesADeviceToolsConnectToTheProfinetComServiceAndItsAnswerBack()
      {
         // The device editor asks for the starter as a system instance; a controller guid of none is refused.
         var starter = (IInterProcessCommunicationManagerStarter)ComponentManager.Singleton.GetSharedInstance(typeof(IInterProcessCommunicationManagerStarter));
         Assert.Throws<InvalidOperationException>(() => starter.CreateCommunicationManager(Guid.Empty));

         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "t", Path.GetTempPath());
         TestProjectManager.PrimaryHandle = nProject;
         Guid controllerGuid = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), Mock.Of<IDeviceObject4>(), "PN_Controller", -1);
         IInterProcessCommunicationManager manager = starter.CreateCommunicationManager(controllerGuid);
         try
         {
            using (var client = ConnectToManager())
            using (var stream = client.GetStream())
            {
               Guid invokeId = Guid.NewGuid();
               Send(stream, 1, invokeId, "<ConnectRequest/>");
               Assert.Equal(TestFdtComService.ConnectResponse, Receive(stream, 1, invokeId));
               Assert.Equal("<ConnectRequest/>", TestFdtComService.LastFrame);

               // A transaction finds its com service by the communication reference the connect answer gave.
               Guid transactionId = Guid.NewGuid();
               string transaction = "<Transaction communicationReference=\"{0c4d9a1e-2b3f-4a5c-9d6e-7f8091a2b3c4}\"/>";
               Send(stream, 3, transactionId, transaction);
               Assert.Equal(transaction, Receive(stream, 3, transactionId));
               Assert.Equal(transaction, TestFdtComService.LastFrame);
            }
         }
         finally
         {
            manager.IsListening = false;
         }
      }

      /// <summary>A frame: version 1, its kind, the payload's length, the invoke id, the payload.</summary>
      private static void Send(Stream stream, byte kind, Guid invokeId, string text)
      {
         byte[] payload = Encoding.UTF8.GetBytes(text);
         var writer = new BinaryWriter(stream);
         writer.Write((byte)1);
         writer.Write(kind);
         writer.Write(payload.Length);
         writer.Write(invokeId.ToByteArray());
         writer.Write(payload);
         writer.Flush();
      }

      private static string Receive(Stream stream, byte kind, Guid invokeId)
      {
         var reader = new BinaryReader(stream);
         Assert.Equal(1, reader.ReadByte());
         Assert.Equal(kind, reader.ReadByte());
         int length = reader.ReadInt32();
         Assert.Equal(invokeId, new Guid(reader.ReadBytes(16)));
         return Encoding.UTF8.GetString(reader.ReadBytes(length));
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

   /// <summary>The PROFINET com service factory (its part is not in this test's output): it serves every device.</summary>
   [TypeGuid("{6f1c2d3e-4a5b-4c6d-8e7f-90a1b2c3d4e5}")]
   public class TestProfinetFdtServiceFactory : IFdtServiceFactory2
   {
      public Guid GetBusCategory => new Guid("DFC98364-DAB8-493B-BB92-23B3F92FEBCD");
      public bool GetMatch(IDeviceObject device) => true;
      public void GetSupportedProtocol(out Guid busCategory, out string busCategoryName, out string comType)
      {
         busCategory = GetBusCategory;
         busCategoryName = "Profinet IO";
         comType = "IO Controller";
      }
      public IFdtComService CreateFdtService(IDeviceObject device) => throw new NotSupportedException();
      public IFdtComService CreateFdtService(IDeviceObject device, IFdtComServiceCallback callback) => new TestFdtComService();
   }

   /// <summary>
   /// A com service whose device answers a connect at once with a communication reference, and a
   /// transaction with its own frame.
   /// </summary>
   public class TestFdtComService : IFdtComService2
   {
      public const string ConnectResponse = "<ConnectResponse communicationReference=\"{0c4d9a1e-2b3f-4a5c-9d6e-7f8091a2b3c4}\"/>";
      public static string LastFrame;
      private IFdtComServiceCallback _callback;
      public bool ConnectRequest(IFdtComServiceCallback callback, string invokeId, string fieldbusFrame, IOnlineDevice onlineDevice)
      {
         LastFrame = fieldbusFrame;
         _callback = callback;
         callback.ConnectResponse(invokeId, ConnectResponse);
         return true;
      }
      public bool ConnectRequest(IFdtComServiceCallback callback, string invokeId, string fieldbusFrame) => throw new NotSupportedException();
      public void Abort(string fieldbusFrame) { }
      public bool DisConnectRequest(string invokeId, string fieldbusFrame) => false;
      public bool TransactionRequest(string invokeId, string fieldbusFrame)
      {
         LastFrame = fieldbusFrame;
         _callback.TransactionResponse(invokeId, fieldbusFrame);
         return true;
      }
   }
}
