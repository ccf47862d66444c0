// Test helper: beside the GVL tests' host doubles, the host services the component directory plug-in asks for (the
// IDE host is not rebuilt): the engine and the language model manager in the versions its dependency bag names,
// the online services, and a device manager that raises its device-updated event as the host does after a device
// was updated.
using System;
using System.Collections.Generic;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineUI;

namespace ComponentDirectory.Tests
{
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine5")]
   public class TestEngine : IEngine5
   {
      public IFrame Frame { get; } = Mock.Of<IFrame>();
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      public IOEMCustomization OEMCustomization => null;
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      public event ExitingEventHandler Exiting { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }
   }

   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager12")]
   public class TestLanguageModelManager12 : ILanguageModelManager12
   {
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => null;
   }

   /// <summary>The host's online services: whether the objects are used online, and the online modifications allowed.</summary>
   [SystemInterface("PELTELOR.ElreVia.OnlineUI.IOnlineUIServices")]
   public class TestOnlineUIServices : IOnlineUIServices5
   {
      public bool UsedOnline;
      public readonly List<string> Calls = new List<string>();
      public bool IsUsedOnline(IMetaObjectStub mos) => UsedOnline;
      public void BeginAllowOnlineModification() => Calls.Add("Begin");
      public void EndAllowOnlineModification() => Calls.Add("End");
      void IOnlineUIServices.BeginPreselectOnlineState(OnlineState onlineState) => throw new NotSupportedException();
      void IOnlineUIServices.EndPreselectOnlineState() => throw new NotSupportedException();
      bool IOnlineUIServices.SelectOnlineState(int nProjectHandle, Guid objectGuid, out OnlineState onlineState) => throw new NotSupportedException();
      bool IOnlineUIServices.SelectOnlineStateFormatted(int nProjectHandle, Guid objectGuid, IInstanceFormatter formatter, out OnlineState onlineState) => throw new NotSupportedException();
      void IOnlineUIServices3.Login(Guid appGuid) => throw new NotSupportedException();
      event AfterLoginEventHandler IOnlineUIServices2.AfterLogin { add { } remove { } }
      event AfterLogoutEventHandler IOnlineUIServices2.AfterLogout { add { } remove { } }
   }

   [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceManager")]
   public class TestDeviceManager : IDeviceManager
   {
      public event DeviceEventHandler DeviceUpdated;

      /// <summary>Tells the listeners that the device was updated.</summary>
      public void RaiseDeviceUpdated(int nProjectHandle, Guid objectGuid, IDeviceIdentification deviceIdentification)
      {
         DeviceUpdated?.Invoke(this, new DeviceEventArgs(nProjectHandle, objectGuid, deviceIdentification));
      }

      IDeviceManagerBuffer IDeviceManager.CreateDeviceBuffer(Predicate<IDeviceManagerInfo> match) => throw new NotSupportedException();
      IEnumerable<IDeviceManagerInfo> IDeviceManager.GetChildDevices(IConnector parentCon) => throw new NotSupportedException();
      IDeviceManagerInfo IDeviceManager.GetParent(IConnector iConnector) => throw new NotSupportedException();
      IDeviceManagerInfo IDeviceManager.CreateInfo(IObject iObject) => throw new NotSupportedException();
      IDeviceManagerInfo IDeviceManager.CreateInfo(int projectHandle, Guid guid) => throw new NotSupportedException();
      event DeviceCancelEventHandler IDeviceManager.DeviceUpdating { add { } remove { } }
      event DeviceCancelEventHandler IDeviceManager.DevicePlugging { add { } remove { } }
      event DeviceEventHandler IDeviceManager.DevicePlugged { add { } remove { } }
   }
}
