// Stand-in for the IDE platform's component manager (the host, not rebuilt): the abstract classes of the loaded parts
// found by their type guid, as an archive names the element type of a stored array by it (the type nodes of a visual
// element's description, 663/665); they are named only, never created.
using System;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Components
{
   public static class AbstractClassTypes_vel7
   {
      /// <summary>The abstract class of a loaded assembly that carries the type guid, or null.</summary>
      public static Type FindAbstractClass(Guid typeGuid)
      {
         foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
         {
            Type[] types;
            try
            {
               types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
               types = e.Types.Where(t => t != null).ToArray();
            }
            Type type = types.FirstOrDefault(t => t.IsClass && t.IsAbstract
               && Attribute.GetCustomAttribute(t, typeof(TypeGuidAttribute), false) is TypeGuidAttribute attr && attr.Guid == typeGuid);
            if (type != null)
            {
               return type;
            }
         }
         return null;
      }
   }
}
