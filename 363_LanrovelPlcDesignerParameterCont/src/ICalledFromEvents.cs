using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;

namespace Lanrovel.PlcDesigner.Parameter.Contracts
{
   /// <summary>
   /// Hooks that project and device events call into; each method matches one event.
   /// </summary>
   public interface ICalledFromEvents
   {
      void ObjectRemoving(IDeviceObject deviceObject);
      void ObjectRemoved(Guid objectGuid);
      void ObjectModified(IDeviceObject deviceObject);
      void ObjectAdded(IDeviceObject deviceObject);
      void Pasting(IDeviceObject deviceObject, IPastedObject pastedObject);
      /// <summary>
      /// Gets a handle and Guid rather than the object, so the device is looked up again inside.
      /// </summary>
      void DevicePlugged(int projectHandle, Guid objectGuid);

      /// <summary>
      /// Inserts the default parameter into the static type list or into the project. 
      /// </summary>
      void DeviceUpdating(IDeviceObject deviceObject, IDeviceIdentification deviceIdentification);

      /// <summary>
      /// Generates a SoftPLc parameter device of the new device identification at the node of the MC/MD device (PlacementType EnginererProvidedProperty=="AssociatedNestedDeviceNoun"), 
      /// if the MC/MD device ((PlacementType=="AssociatedNestedDeviceNoun") has a SoftPLC parameter 
      /// device (PlacementType=="AssociatedNestedDeviceNoun" &amp;&amp; IdentTypePath Noun=="CustomerPlaceholderParameterDeviceIdentificationNoun").
      /// <br />
      /// </summary>
      void DeviceUpdated(int projectHandle, Guid objectGuid, IDeviceIdentification deviceIdentificationOld,
          out bool leaveFunction);

      /// <summary>
      /// Receives the parameter devices being copied as one list.
      /// </summary>
      void CopyEvent(List<ISoftPlcParameterDevice> softPlcParameterDeviceList);
   }
}
