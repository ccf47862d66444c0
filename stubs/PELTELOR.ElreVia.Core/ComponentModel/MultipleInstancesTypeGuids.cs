// Stand-in member of the platform host's injection (see PELTELOR/ElreVia/Controls/Controls/DeviceScanHost.cs): the type guids of the plug-in classes
// that serve a multiple-instances provider, which the EtherCAT editor (035) reads to learn whether any
// external converter is there without creating one.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
   public partial interface IMultipleInstancesProvider<T>
   {
      IEnumerable<Guid> TypeGuids { get; }
   }

   public sealed partial class ComponentModel
   {
      private sealed partial class MultipleInstancesProvider<T>
      {
         public IEnumerable<Guid> TypeGuids
         {
            get
            {
               return ComponentManager.Singleton.GetPlugInTypes(typeof(T))
                  .Select(t => (TypeGuidAttribute)Attribute.GetCustomAttribute(t, typeof(TypeGuidAttribute), false))
                  .Where(a => a != null).Select(a => a.Guid).ToList();
            }
         }
      }
   }
}
