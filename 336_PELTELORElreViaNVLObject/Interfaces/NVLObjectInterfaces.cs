using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.NVLObject
{
   /// <summary>
   /// A network variable list: the receiver side of a sender GVL of another device, or of a file exported from one.
   /// </summary>
   [ReleasedInterface]
   public interface INVLObject : IObject
   {
      // The embedded declaration, read by the NVL diff viewer's text-document provider (181).
      IVarDeclObject Interface { get; }
      INetVarProperties NetVarProperties { get; }
      Guid guidTaskSlot { get; }
      Guid SenderGVLGuid { get; }
      // Read on this interface by the IEC exchange plug-in (507).
      string SenderGVLName { get; }
      string TaskName { get; set; }
   }

   [ReleasedInterface]
   public interface INVLObject2 : INVLObject
   {
      /// <summary>Gives the list a new task slot.</summary>
      void CreateGuids();
   }

   /// <summary>
   /// A network variable list that may be read from a file instead of a sender GVL.
   /// </summary>
   [ReleasedInterface]
   public interface INVLObject3 : INVLObject2
   {
      long ImportFileTimeStamp { get; set; }
      void UpdateFileLink();
      string GetImportFromFile(out bool bImportFromFile);
   }

   [ReleasedInterface]
   public interface INVLObject4 : INVLObject3
   {
      /// <summary>The folder of the file the list is read from; null where it is not read from a file.</summary>
      string LinkedPath { get; }
   }

   /// <summary>A network variable list that an object adds to an application besides its NVLs.</summary>
   [ReleasedInterface]
   public interface IAdditionalNetVarObject
   {
      Guid ObjectGuid { get; }
      INetVarProperties Properties { get; }
   }

   /// <summary>An object that adds sender and receiver network variable lists to an application.</summary>
   [ReleasedInterface]
   public interface IAdditionalNetVarsProvider
   {
      Guid ForApplication { get; }
      IEnumerable<IAdditionalNetVarObject> SenderPool { get; }
      IEnumerable<IAdditionalNetVarObject> ReceiverPool { get; }
   }
}
