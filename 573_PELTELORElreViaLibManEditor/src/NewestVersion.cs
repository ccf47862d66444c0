/*
 * Represents a wildcard version such as "*", "1.*", "1.2.*" or "1.2.3.*" and picks the highest
 * available version it matches. Fields set to -1 are unconstrained, and the constructors chain, so
 * a set component always implies that the ones before it are set. ToString and Matches both stop
 * at the first -1.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.LibManEditor
{
   internal class NewestVersion : AbstractVersion
   {
      public readonly int Major;
      public readonly int Minor;
      public readonly int Build;


      public NewestVersion()
      {
         Major = -1;
         Minor = -1;
         Build = -1;
      }

      public NewestVersion(int nMajor)
         : this()
      {
         if (nMajor < 0)
            throw new ArgumentOutOfRangeException("nMajor");
         Major = nMajor;
      }

      public NewestVersion(int nMajor, int nMinor)
         : this(nMajor)
      {
         if (nMinor < 0)
            throw new ArgumentOutOfRangeException("nMinor");
         Minor = nMinor;
      }

      public NewestVersion(int nMajor, int nMinor, int nBuild)
         : this(nMajor, nMinor)
      {
         if (nBuild < 0)
            throw new ArgumentOutOfRangeException("nBuild");
         Build = nBuild;
      }

      public override string ToString()
      {
         if (Major < 0)
            return "*";
         else if (Minor < 0)
            return string.Format("{0}.*", Major);
         else if (Build < 0)
            return string.Format("{0}.{1}.*", Major, Minor);
         else
            return string.Format("{0}.{1}.{2}.*", Major, Minor, Build);
      }

      /// <summary>
      /// Returns the greatest matching version, or null when the collection is empty or nothing
      /// matches. Example: for 1.2.* and {1.2.3, 1.2.10, 1.3.0}, 1.3.0 fails Matches and 1.2.10
      /// wins over 1.2.3.
      /// </summary>
      public System.Version Evaluate(ICollection<System.Version> versions)
      {
         if (versions == null)
            throw new ArgumentNullException("versions");

         System.Version result = null;
         foreach (System.Version version in versions)
         {
            if (Matches(version))
            {
               if (result == null || version > result)
                  result = version;
            }
         }
         return result;
      }

      /// <summary>
      /// Compares only the set components, and the revision is never compared.
      /// </summary>
      private bool Matches(System.Version version)
      {
         Debug.Assert(version != null);

         if (Major < 0)
            return true;
         else if (Minor < 0)
            return version.Major == Major;
         else if (Build < 0)
            return version.Major == Major && version.Minor == Minor;
         else
            return version.Major == Major && version.Minor == Minor && version.Build == Build;
      }
   }
}
