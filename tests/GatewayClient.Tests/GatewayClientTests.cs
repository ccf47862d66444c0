/*
 * Tests the default gateway client with hand-built native structures. TcpIpDriver lays out
 * parameter definitions in unmanaged memory the way the native driver enumeration hands them over.
 * The tests check that a GatewayDriver turns them into parameters and back into a native list,
 * that node and peer addresses convert to device addresses and back, that a request stream travels
 * in a PDU whose reply is read back, and that native error codes become the online manager's
 * exceptions.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.DefaultGatewayClient;
using Xunit;

namespace GatewayClient.Tests
{
   public class GatewayClientTests
   {
      /// <summary>
      /// The parameter definitions of a TCP/IP driver as the native EnumCommDrivers callback hands them.
      /// </summary>
      private static GatewayDriver TcpIpDriver()
      {
         // Each default value sits in its own unmanaged block, the host name as a UTF-16 string
         // and the numbers as BitConverter bytes; Timeout has no default.
         var definitions = new[]
         {
            Definition(1, ParamType.StringUnicode, "HostName", Marshal.StringToHGlobalUni("localhost")),
            Definition(2, ParamType.UInt16, "Port", Value(BitConverter.GetBytes((ushort)1217))),
            Definition(3, ParamType.Int32, "ConnectTimeSeconds", Value(BitConverter.GetBytes(7))),
            Definition(4, ParamType.UInt32, "Timeout", IntPtr.Zero),
         };
         int nSize = Marshal.SizeOf(typeof(PARAMETERDEFINITION));
         // The definitions go into one contiguous unmanaged block, entry i at nSize * i bytes from
         // its start, so pParams points at a packed array of nNumParams structures.
         var list = new PARAMDEFLIST { nNumParams = definitions.Length, pParams = Marshal.AllocHGlobal(nSize * definitions.Length) };
         for (int i = 0; i < definitions.Length; i++)
         {
            Marshal.StructureToPtr(definitions[i], new IntPtr(list.pParams.ToInt64() + nSize * i), false);
         }
         var guid = Utils.GUID_DRIVERTCPIP.ToByteArray();
         // Guid.ToByteArray stores the first three fields low byte first, which BitConverter reads
         // back on a little-endian machine, and the last eight bytes are copied unchanged.
         // DriverGuid is later asserted to give the original Guid back.
         var nativeGuid = new GUID { Data1 = BitConverter.ToUInt32(guid, 0), Data2 = BitConverter.ToUInt16(guid, 4), Data3 = BitConverter.ToUInt16(guid, 6), Data4 = new byte[8] };
         Array.Copy(guid, 8, nativeGuid.Data4, 0, 8);
         return new GatewayDriver(5, nativeGuid, "TCP/IP", list, 2);
      }

      private static PARAMETERDEFINITION Definition(uint id, ParamType type, string name, IntPtr pDefault) => new PARAMETERDEFINITION { dwParamId = id, dwType = (uint)type, name = name, description = name, pDefaultValue = pDefault };

      /// <summary>
      /// Copies the bytes into a newly allocated unmanaged block and returns its address, which the
      /// caller then holds.
      /// </summary>
      private static IntPtr Value(byte[] bytes)
      {
         IntPtr p = Marshal.AllocHGlobal(bytes.Length);
         Marshal.Copy(bytes, 0, p, bytes.Length);
         return p;
      }

      [Fact]
      public void TheHostFindsTheClientAndADriverTurnsItsPresetParametersIntoTheConnectList()
      {
         Assert.IsAssignableFrom<IGatewayClient>(ComponentManager.Singleton.CreateInstance(new Guid("{4bd7c207-e9d3-4f66-9361-898dceeec2b7}")));
         GatewayDriver driver = TcpIpDriver();
         Assert.Equal(Utils.GUID_DRIVERTCPIP, driver.DriverGuid);
         // The timeout comes from the ConnectTimeSeconds default of 7.
         Assert.Equal(7, driver.ConnectionTimeoutSeconds);

         IGatewayParams parameters = driver.CreateParams();
         Assert.Equal("localhost", parameters[1]);
         Assert.Equal((ushort)1217, parameters[2]);
         // BuildParamsList sends this changed value, not the driver's default.
         parameters[1] = "127.0.0.1";

         var list = new PARAMLIST();
         driver.BuildParamsList(parameters, ref list);
         try
         {
            Assert.Equal(3, list.nNumParams);   // the Timeout without a value is left out
            Assert.Equal("127.0.0.1", Marshal.PtrToStringUni(list.paramsList[0].pValue));
            Assert.Equal((uint)ParamType.UInt16, list.paramsList[1].dwType);
            Assert.Equal(1217, Marshal.ReadInt16(list.paramsList[1].pValue));
            Assert.Equal(3u, list.paramsList[2].dwParamId);
            Assert.Equal(7, Marshal.ReadInt32(list.paramsList[2].pValue));
         }
         finally
         {
            // The list holds the unmanaged values it built, so it is disposed even if an assertion
            // fails.
            list.Dispose();
         }

         parameters[1] = null;
         // Setting HostName to null stops the build, and the message names the parameter and its
         // id.
         var ex = Assert.Throws<GWConnectParamsException>(() => driver.BuildParamsList(parameters, ref list));
         Assert.Contains("'HostName' (1)", ex.Message);
      }

      [Fact]
      public void AScannedNodeAddressBecomesTheDeviceAndChannelAddress()
      {
         // Four bytes with usLength 2 form two parts of two bytes each, printed as four hex digits
         // apiece, so the node reads 0001.00A5.
         var node = new NODEADDR { address = Value(new byte[] { 0x00, 0x01, 0x00, 0xA5 }), usLength = 2 };
         try
         {
            IDeviceAddress address = new DeviceAddress(node.ToString());
            Assert.Equal("0001.00A5", address.ToString());
            Assert.True(new DeviceAddress("1").IsAncestorOf(address));
            Assert.False(address.IsValidAddress("1.G"));
            // 10000 in hex needs more than the two bytes a part holds here, so it is refused.
            Assert.Throws<InvalidDeviceAddress>(() => address.SetAddress("10000"));

            using (var peer = new PEERADDR(address))
            {
               var bytes = new byte[4];
               Marshal.Copy(peer.pAddress, bytes, 0, 4);
               Assert.Equal(2, peer.nLength);
               Assert.Equal(new byte[] { 0x00, 0x01, 0x00, 0xA5 }, bytes);
            }

            var service = (PELTELOR.ElreVia.GatewayService.IGatewayService)ComponentManager.Singleton.GetSharedInstance(typeof(PELTELOR.ElreVia.GatewayService.IGatewayService));
            // The target keeps the given address object itself and takes 0x10AB as its ident id.
            ITargetDescription2 target = service.CreateTargetDescription(address, new DeviceAddress(), 0x1000, 0x10AB, 0x03050000, "PLC_1", "Control", "Vendor");
            Assert.Equal(0x10AB, target.Ident.Id);
            Assert.Same(address, target.Address);
            Assert.Equal("Vendor", target.VendorName);
         }
         finally
         {
            node.Dispose();
         }
      }

      [Fact]
      public void ARequestStreamIsSentAsPduAndTheReplyIsReadBack()
      {
         var request = new NativeHeapOutStream(16);
         request.Write(new byte[] { 1, 2, 3 }, 0, 3);
         // The first 3 bytes plus 14 more would pass the 16-byte capacity, so this write throws
         // IOException.
         Assert.Throws<IOException>(() => request.Write(new byte[14], 0, 14));
         var result = new SendRequestAsyncResult(null, null, request, 8);
         Assert.Equal(3u, result._pduRequest.nCount);
         // The request PDU points at the stream's own buffer and counts only the 3 written bytes.
         Assert.Equal(request.Buffer, result._pduRequest.data);

         // the native client fills the reply PDU and reports success
         Marshal.Copy(new byte[] { 9, 8 }, 0, result._pduReply.data, 2);
         result._pduReply.nCount = 2;
         // SetResult completes the call and clears the request PDU's data pointer.
         result.SetResult(ERROR.ERR_OK, false);

         Assert.True(result.IsCompleted);
         Assert.Equal(IntPtr.Zero, result._pduRequest.data);
         var reply = new byte[4];
         Assert.Equal(2, result.Reply.Read(reply, 0, 4));
         // Read gives back the 2 reply bytes, and the rest of the 4-byte array stays zero.
         Assert.Equal(new byte[] { 9, 8, 0, 0 }, reply);
      }

      [Fact]
      public void NativeErrorsBecomeTheOnlineManagersExceptions()
      {
         // Known codes map to separate exception types, some with a fixed message. An unknown code
         // such as 0x7777 ends as a terminated connection with the code in hex in its message.
         var noChannel = Assert.Throws<DeviceNoMoreChannelsException>(() => Utils.ThrowResultException(ERROR.ERR_NO_FREE_SESSION));
         Assert.Equal("The device has no free communication channel.", noChannel.Message);
         Assert.Throws<GWNotConnectedException>(() => Utils.ThrowResultException(ERROR.ERR_NET_NOT_CONNECTED));
         Assert.Contains("ERR_TLS_TR_HANDSHAKE_FAILED", Assert.Throws<PELTELOR.ElreVia.Core.Security.TlsCommunicationException>(() => Utils.ThrowResultException(ERROR.ERR_TLS_TR_HANDSHAKE_FAILED)).Message);
         Assert.Equal(396, Assert.Throws<OnlineManager2Exception>(() => Utils.ThrowResultException(ERROR.ERR_CHS_ENCRYPTION_NOT_READY)).ErrorCode);
         Assert.Contains("0x7777", Assert.Throws<DeviceConnectionTerminatedException>(() => Utils.ThrowResultException((ERROR)0x7777)).Message);
      }
   }
}
