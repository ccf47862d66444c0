/*
 * Event data that pairs a PLC device object with a list of default values, each holding an index,
 * a subindex and a value given as a string.
 */
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.Parameter.Contracts
{
   public class LxdGeneratorAddTaDefaultsEventArgs : EventArgs
   {
      public LxdGeneratorAddTaDefaultsEventArgs(IDeviceObject deviceObjectPlc, List<DefaultValueEntry> defaultValues)
      {
         this.DeviceObjectPlc = deviceObjectPlc;
         // The list is stored as given, not copied, so entries a handler adds land in the raiser's
         // own list.
         this.DefaultValues = defaultValues;
      }

      public struct DefaultValueEntry
      {
         public DefaultValueEntry(ushort index, byte subIndex, string strValue)
         {
            this.Index = index;
            this.SubIndex = subIndex;
            this.Value = strValue;
         }

         /// <summary>
         /// The types bound the range: index 0 to 65535, subindex 0 to 255.
         /// </summary>
         public ushort Index { get; }
         public byte SubIndex { get; }
         public string Value { get; }
      }

      public IDeviceObject DeviceObjectPlc { get; }
      public List<DefaultValueEntry> DefaultValues { get; }
   }
}
