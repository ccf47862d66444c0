// Stand-in for the host's device manager (the device tree and its device plug-ins are not rebuilt), which the
// library manager (574) asks for beside the visual styles editor (669) and the HTML5 control editor (505): where no
// device plug-in is installed, no object is a device, none has children or a parent, and no device is ever
// updated or plugged. A plug-in class with a type guid, not a system class: the component manager hands it out only
// where no system class (of a part or a test host) serves the interface. Called members only.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
   /// <summary>The device manager where no device plug-in is installed.</summary>
   [TypeGuid("{7A0F3C8E-2B61-4D5A-9E47-C8B1F2D30A6E}")]
   public sealed class NoDeviceManager : IDeviceManager
   {
      // No device is there to update or plug.
      public event DeviceCancelEventHandler DeviceUpdating { add { } remove { } }
      public event DeviceEventHandler DeviceUpdated { add { } remove { } }
      public event DeviceCancelEventHandler DevicePlugging { add { } remove { } }
      public event DeviceEventHandler DevicePlugged { add { } remove { } }

      /// <summary>A buffer of the devices that match: none.</summary>
      public IDeviceManagerBuffer CreateDeviceBuffer(Predicate<IDeviceManagerInfo> match) => new Buffer();

      public IEnumerable<IDeviceManagerInfo> GetChildDevices(IConnector parentCon) => new IDeviceManagerInfo[0];

      public IDeviceManagerInfo GetParent(IConnector iConnector) => null;

      // No object is a device, so there is no device information for it.
      public IDeviceManagerInfo CreateInfo(IObject iObject) => null;

      public IDeviceManagerInfo CreateInfo(int projectHandle, Guid guid) => null;

      private sealed class Buffer : IDeviceManagerBuffer
      {
         public ICollection<Guid> DeviceGuids { get; } = new Guid[0];
      }
   }
}
