/*
 * Tests the scan service obtained from the component manager in three ways. It parses a scanned
 * tag tree into connectors. It scans over a service call that finishes synchronously. It rejects a
 * reply that must raise ApplicationNotLoggedInException. Replies are built with ScanReply, and the
 * asynchronous test puts mocked online and root devices into the service's private fields by
 * reflection before scanning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceScan;
using Moq;
using Xunit;

namespace DeviceScan.Tests
{
   public class CustomScanServiceTests
   {
      /// <summary>
      /// Points the component manager at the test assembly's folder, which is also the plug-in
      /// folder, then asks for the ICustomScanService2 instance. Both setters run on each call,
      /// before the lookup that depends on them.
      /// </summary>
      private static ICustomScanService2 GetScanService()
      {
         // The plug-ins (this part and the parts it references) sit beside the tests.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(CustomScanServiceTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         return ComponentManager.Singleton.GetSystemInstance<ICustomScanService2>();
      }

      [Fact]
      public void ParseScanResultReadsTheConnectorsAndTheirParametersInTheTargetByteOrder()
      {
         // This is a big-endian target, so the parameter bytes 0x12, 0x34 must come back as
         // 0x1234.
         ScanReply reply = new ScanReply(TargetByteOrder.MostSignificantByteFirst);
         reply.Data(1, (ushort)0);
         // Complex returns the new child and Data returns the tag it was called on, so the four
         // chained Data calls become siblings inside the complex tag 129.
         reply.Complex(129)
            .Data(2, (ushort)0x0451, (ushort)2)
            .Data(3, 7, (ushort)2, (ushort)TypeClass.T_UINT, new byte[] { 0x12, 0x34 })
            .Data(3, 8, (ushort)4, (ushort)TypeClass.T_STRING, Encoding.ASCII.GetBytes("IO1\0"))
            .Data(2, (ushort)0x0452, (ushort)0);

         List<IScanConnector> connectors = GetScanService().ParseScanResult(reply);

         Assert.Equal(2, connectors.Count);
         Assert.Equal(0x0451, connectors[0].DeviceType);
         Assert.Equal(2, connectors[0].NumParameters);
         Assert.Equal((ushort)0x1234, connectors[0].GetParameter(7).Data.ReadUInt16());
         Assert.Equal("IO1", connectors[0].GetParameter(8).Data.ReadString());
         // A parameter id the connector does not hold gives null, not an exception.
         Assert.Null(connectors[0].GetParameter(9));
         Assert.Equal(0x0452, connectors[1].DeviceType);
      }

      /// <summary>A device that answers the scan at once, and calls the callback as well, gives one report.</summary>
      [Fact]
      public void ScanAsyncReportsASynchronouslyCompletedReplyOnce()
      {
         // DefaultValue.Mock makes members without a setup return mocks instead of null.
         var device = new Mock<IOnlineDevice> { DefaultValue = DefaultValue.Mock };
         device.Setup(d => d.IsConnected).Returns(true);
         // The callback runs inside BeginExecuteService, before that call returns, on a result
         // that also reports synchronous completion. Both completion paths therefore see a
         // finished call at once.
         device.Setup(d => d.BeginExecuteService(It.IsAny<IServiceWriter>(), It.IsAny<AsyncCallback>(), It.IsAny<object>()))
            .Returns((IServiceWriter service, AsyncCallback callback, object state) =>
            {
               IAsyncResult result = new DoneResult(state);
               callback(result);
               return result;
            });
         device.Setup(d => d.EndExecuteService(It.IsAny<IAsyncResult>())).Returns(() =>
         {
            ScanReply reply = new ScanReply(TargetByteOrder.LeastSignificantByteFirst);
            reply.Data(1, (ushort)0);
            return reply;
         });
         var root = new Mock<IDeviceObject>();
         // The root has no connectors, and the lambda builds a fresh enumerator on each call.
         root.Setup(d => d.Connectors.GetEnumerator()).Returns(() => new object[0].GetEnumerator());
         ICustomScanService2 scanService = GetScanService();
         // The devices are injected by private field name. If a field is renamed, GetField returns
         // null and SetValue throws NullReferenceException.
         scanService.GetType().GetField("onlineDevice", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(scanService, device.Object);
         scanService.GetType().GetField("rootDevice", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(scanService, root.Object);
         int nReports = 0;

         scanService.ScanAsync(0x10, (connectors, errorCode) => nReports++);

         // Exactly one report must come out, even though both the callback and the synchronous
         // return saw the finished call.
         Assert.Equal(1, nReports);
      }

      private sealed class DoneResult : IAsyncResult
      {
         public DoneResult(object state) { AsyncState = state; }
         public object AsyncState { get; }
         public System.Threading.WaitHandle AsyncWaitHandle => null;
         public bool CompletedSynchronously => true;
         public bool IsCompleted => true;
      }

      [Fact]
      public void ParseScanResultRefusesTheReplyOfADeviceWhoseApplicationIsNotLoggedIn()
      {
         ScanReply reply = new ScanReply(TargetByteOrder.LeastSignificantByteFirst);
         reply.Data(65407, (ushort)0x17);

         ApplicationNotLoggedInException e = Assert.Throws<ApplicationNotLoggedInException>(() => GetScanService().ParseScanResult(reply));
         Assert.Equal("No login function found!", e.Message);
      }
   }
}
