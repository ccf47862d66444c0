namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// Helpers for arrays.
   /// </summary>
   public static class ArrayHelper
   {
      /// <summary>
      /// Whether both arrays are null, or have the same length and equal elements in order.
      /// </summary>
      public static bool Equals<T>(T[] a, T[] b)
      {
         if (ReferenceEquals(a, b))
            return true;
         if (a == null || b == null || a.Length != b.Length)
            return false;
         for (int i = 0; i < a.Length; i++)
         {
            if (!object.Equals(a[i], b[i]))
               return false;
         }
         return true;
      }
   }
}
