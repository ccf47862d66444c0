/*
 * Holds a fixed version of two to four non-negative components, using -1 in Build and Revision for
 * components that were not given. Each constructor chains to the shorter one, so validation runs
 * from major downward and unset parts stay -1; ToString and ToVersion both stop at the first -1.
 */
using System;

namespace PELTELOR.ElreVia.LibManEditor
{
   internal class ExactVersion : AbstractVersion
   {
      public readonly int Major;
      public readonly int Minor;
      public readonly int Build;
      public readonly int Revision;

      public ExactVersion(int nMajor, int nMinor)
      {
         if (nMajor < 0)
            throw new ArgumentOutOfRangeException("nMajor");
         if (nMinor < 0)
            throw new ArgumentOutOfRangeException("nMinor");
         Major = nMajor;
         Minor = nMinor;
         Build = -1;
         Revision = -1;
      }

      public ExactVersion(int nMajor, int nMinor, int nBuild)
         : this(nMajor, nMinor)
      {
         if (nBuild < 0)
            throw new ArgumentOutOfRangeException("nBuild");
         Build = nBuild;
      }

      public ExactVersion(int nMajor, int nMinor, int nBuild, int nRevision)
         : this(nMajor, nMinor, nBuild)
      {
         if (nRevision < 0)
            throw new ArgumentOutOfRangeException("nRevision");
         Revision = nRevision;
      }

      public override string ToString()
      {
         string result = string.Format("{0}.{1}", Major, Minor);
         // Revision is printed only inside the Build branch, so (1, 2, 3) prints "1.2.3" and (1,
         // 2) prints "1.2".
         if (Build >= 0)
         {
            result += string.Format(".{0}", Build);
            if (Revision >= 0)
               result += string.Format(".{0}", Revision);
         }
         return result;
      }

      public System.Version ToVersion()
      {
         // Picks the System.Version constructor that matches the number of set components, so (4,
         // 0) maps to Version(4, 0) and not to a version with zero build and revision.
         switch (Revision)
         {
            case -1:
               if (Build < 0)
                  return new System.Version(Major, Minor);
               else
                  return new System.Version(Major, Minor, Build);
            default:
               return new System.Version(Major, Minor, Build, Revision);
         }
      }
   }
}
