// Stand-in for the platform's FDT communication manager contracts (namespace declared by no part; the FDT
// communication manager itself is not rebuilt). Written from their callers: the TCI support part (267) and the
// PROFINET com service factory (279). Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
   /// <summary>The kind of FDT service a request carries.</summary>
   public enum FdtServiceTypes : byte
   {
      Unknown = 0,
      Pnio = 1,
   }

   /// <summary>The outcome of an FDT service, set from the device's reply.</summary>
   public enum FdtServiceResults
   {
      GoodOk = 0,
      Success = GoodOk,
      BadCommunication,
      BadService,
      BadMessageFormat,
      BadMessageLength,
      BadMessageData,
   }

   /// <summary>Writes the service's send data into the request.</summary>
   public delegate void FdtWriterCallback(IDataNodeWriter writer, IFdtService fdtservice);

   /// <summary>Reads the service's receive data; true when the service has finished.</summary>
   public delegate bool FdtReaderCallback(IServiceTagReader reader, IFdtService fdtservice);

   /// <summary>One FDT request to a module of the device.</summary>
   public interface IFdtService
   {
      uint ModuleID { get; }

      uint ModuleInstance { get; }

      Guid ReferenceNumber { get; }

      FdtServiceTypes ServiceType { get; }

      AsyncCallback ServiceEndCallback { get; }

      FdtWriterCallback WriterCallback { get; }

      FdtReaderCallback ReaderCallback { get; }

      object FieldbusService { get; set; }

      FdtServiceResults ServiceResult { get; set; }
   }

   /// <summary>Sends FDT services to an online device and reads their replies.</summary>
   [ReleasedInterface]
   public interface IFdtAsyncService
   {
      bool SendAsyncService(IOnlineDevice onlineDevice, IFdtService fdtservice);

      IFdtService CreateService(uint uiModuleID, uint uiModuleInstance, Guid guidReferenceNumber, FdtServiceTypes ServiceType, FdtWriterCallback WriterCallback, FdtReaderCallback ReaderCallback, AsyncCallback ServiceEndCallback);

      IFdtService CreateService(uint uiModuleID, uint uiModuleInstance, FdtServiceTypes ServiceType, FdtWriterCallback WriterCallback, FdtReaderCallback ReaderCallback, AsyncCallback ServiceEndCallback);

      void CloseService();
   }

   /// <summary>Receives the responses of a com service.</summary>
   public interface IFdtComServiceCallback
   {
      void ConnectResponse(string stInvokeId, string stResponse);

      void DisconnectResponse(string stInvokeId, string stResponse);

      void TransactionResponse(string stInvokeId, string stResponse);

      void TransactionAbort(string stCommunicationReference);
   }

   /// <summary>Carries the fieldbus frames of one protocol to a device.</summary>
   public interface IFdtComService
   {
      void Abort(string fieldbusFrame);

      bool ConnectRequest(IFdtComServiceCallback callback, string invokeId, string fieldbusFrame);

      bool DisConnectRequest(string invokeId, string fieldbusFrame);

      bool TransactionRequest(string invokeId, string fieldbusFrame);
   }

   /// <summary>A com service that connects through the given online device.</summary>
   public interface IFdtComService2 : IFdtComService
   {
      bool ConnectRequest(IFdtComServiceCallback callback, string invokeId, string fieldbusFrame, IOnlineDevice onlineDevice);
   }

   /// <summary>Creates the com services of one bus category.</summary>
   [ReleasedInterface]
   public interface IFdtServiceFactory
   {
      Guid GetBusCategory { get; }

      bool GetMatch(IDeviceObject device);

      void GetSupportedProtocol(out Guid busCategory, out string busCategoryName, out string comType);

      IFdtComService CreateFdtService(IDeviceObject device);
   }

   /// <summary>A factory whose com services report to the given callback.</summary>
   public interface IFdtServiceFactory2 : IFdtServiceFactory
   {
      IFdtComService CreateFdtService(IDeviceObject device, IFdtComServiceCallback callback);
   }
}
