/*
 * Immutable record of a module inserted into a slot: the slot id plus the GUIDs of its parent and
 * of the module itself, all set once by the constructor.
 */
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using System;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter {
    public class InsertedDeviceModule : IInsertedDeviceModule {
      public InsertedDeviceModule( string slotId, Guid guidParent, Guid guidDeviceModule) {
        GuidDeviceModule = guidDeviceModule;
        GuidParent = guidParent;
        SlotId = slotId;
      }
      public Guid GuidParent {
        get ;
      }
      public Guid GuidDeviceModule {
        get;
      }

      public string SlotId { get; }
    } 
}
