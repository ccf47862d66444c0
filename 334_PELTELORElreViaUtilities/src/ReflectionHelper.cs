using System;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// Type checks by name, so that a type matches an interface whichever assembly declares it.
   /// </summary>
   public static partial class ReflectionHelper
   {
      /// <summary>
      /// Whether the type implements an interface of that full name.
      /// </summary>
      public static bool CheckImplementsInterface(Type type, string stInterfaceFullName)
      {
         return type != null && type.GetInterfaces().Any(i => i.FullName == stInterfaceFullName);
      }
   }
}
