using System.Collections.Generic;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using _3S.ElreVia.DeviceScan;
using Xunit;

namespace DeviceScan.Tests
{
   public class CustomScanServiceTests
   {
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
         ScanReply reply = new ScanReply(TargetByteOrder.MostSignificantByteFirst);
         reply.Data(1, (ushort)0);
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
         Assert.Null(connectors[0].GetParameter(9));
         Assert.Equal(0x0452, connectors[1].DeviceType);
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
