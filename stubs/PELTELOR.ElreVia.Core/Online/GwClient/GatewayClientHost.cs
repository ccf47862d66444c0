// Stand-in for the IDE platform's gateway-client contracts (the host that loads the gateway client
// plug-ins is not rebuilt): the client, connection and channel interfaces that the online manager
// calls, the gateway service of the table driver, and the message category. Called members only.
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
   /// <summary>
   /// A gateway client plug-in: lists its drivers and opens connections to gateways through them.
   /// </summary>
   [ReleasedInterface]
   public interface IGatewayClient
   {
      IGatewayDriver[] GetGatewayDrivers();

      IGatewayConnection CreateConnection(IGatewayDriver driver, IGatewayParams parameter);
   }

   [ReleasedInterface]
   public interface IGatewayConnection2 : IGatewayConnection
   {
      IAsyncResult BeginResolveBlockDriverAddress(BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);

      void EndResolveBlockDriverAddress(IAsyncResult asyncResult);

      IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);

      void EndResolveAddress(IAsyncResult asyncResult);
   }

   [ReleasedInterface]
   public interface IGatewayConnection3 : IGatewayConnection2
   {
      IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, uint uiTimeoutMs, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);

      IAsyncResult BeginResolveName(string stNodeName, uint uiTimeoutMs, bool bFinishWithFirstNode, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);

      void EndResolveName(IAsyncResult asyncResult);

      /// <summary>Gives the pending request (a scan or resolution) the time that is left.</summary>
      void AdjustTimeout(uint uiRemainingTimeoutMs, IAsyncResult result, AdjustTimeoutUseCase usage);
   }

   [ReleasedInterface]
   public interface IGatewayConnection4 : IGatewayConnection3
   {
      void SetCustomConnectionTimeout(int nTimeoutSeconds);
   }

   /// <summary>
   /// A channel to one device behind a gateway; requests are streams of the channel's buffer size.
   /// </summary>
   [ReleasedInterface]
   public interface IChannel
   {
      IDeviceAddress Address { get; }

      IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state);

      void EndConnect(IAsyncResult result);

      bool IsConnected { get; }

      int CommunicationBufferSize { get; }

      TargetByteOrder ByteOrder { get; }

      IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state);

      void EndDisconnect(IAsyncResult result);

      Stream CreateRequestStream();

      IAsyncResult BeginSendRequest(AsyncCallback asyncCallback, object state, Stream request);

      Stream EndSendRequest(IAsyncResult result);
   }

   [ReleasedInterface]
   public interface IChannel2 : IChannel
   {
      void GetRequestStatus(IAsyncResult result, out int nStatus, out byte byScalingFactor, out int nItemsComplete, out int nTotalItems);
   }

   [ReleasedInterface]
   public interface IChannel3 : IChannel2
   {
      IAsyncResult BeginThreadedSendRequest(AsyncCallback asyncCallback, object state, Stream stream);
   }

   [ReleasedInterface]
   public interface IChannel4 : IChannel3
   {
      Stream EndSendRequestWithoutActiveWait(IAsyncResult result, int nTimeoutSeconds);
   }
}

namespace PELTELOR.ElreVia.GatewayService
{
   using PELTELOR.ElreVia.Core.Online;

   /// <summary>
   /// Creates the target descriptions and parameter sets that the gateway drivers report.
   /// </summary>
   [ReleasedInterface]
   public interface IGatewayService
   {
      ITargetDescription2 CreateTargetDescription(IDeviceAddress addrDevice, IDeviceAddress addrParent, uint uiTargetType, uint uiTargetId, uint uiTargetVersion, string stNodeName, string stDeviceName, string stVendorName);

      IGatewayParams CreateGatewayParams();
   }
}

namespace PELTELOR.ElreVia.Core.Messages
{
   /// <summary>The category a message is listed under in the message view.</summary>
   [ReleasedInterface]
   public interface IMessageCategory
   {
      string Text { get; }

      System.Drawing.Icon Icon { get; }
   }
}
