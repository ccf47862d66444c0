namespace PELTELOR.ElreVia.Utilities
{
   public static partial class ReflectionHelper
   {
      /// <summary>
      /// Whether the object's type implements an interface of that full name; false for no object.
      /// </summary>
      public static bool CheckImplementsInterface(object obj, string stInterfaceFullName)
      {
         return obj != null && CheckImplementsInterface(obj.GetType(), stInterfaceFullName);
      }
   }
}
