/*
 * Lets hash-based collections key objects by their reference: Equals and GetHashCode both ignore
 * any overrides, so two equal-looking but distinct objects stay separate entries.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// Compares objects by reference, whatever their own Equals says.
   /// </summary>
   public sealed class IdentityComparer<T> : IEqualityComparer<T> where T : class
   {
      public static readonly IdentityComparer<T> Instance = new IdentityComparer<T>();

      private IdentityComparer()
      {
      }

      public bool Equals(T x, T y)
      {
         return ReferenceEquals(x, y);
      }

      public int GetHashCode(T obj)
      {
         // RuntimeHelpers.GetHashCode gives the object's identity hash, which stays consistent
         // with ReferenceEquals.
         return RuntimeHelpers.GetHashCode(obj);
      }
   }
}
