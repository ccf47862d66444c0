/*
 * Turns a version text into one of three version kinds: "=" gives SameAsContainerVersion, a last
 * component of "*" gives a NewestVersion wildcard, and two to four plain numbers give an
 * ExactVersion. The subclass constructors reject negative components, and Parse rethrows those
 * rejections as FormatException.
 */
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.LibManEditor
{
   internal abstract class AbstractVersion
   {
      public static AbstractVersion Parse(string st)
      {
         if (st == null)
            throw new ArgumentNullException("st");

         if (st == "=")
            return new SameAsContainerVersion();

         string[] parts = st.Trim().Split('.');
         Debug.Assert(parts != null && parts.Length != 0);

         try
         {
            // Examples: "*" gives NewestVersion(), "2.*" gives NewestVersion(2), "1.2.3.*" gives
            // NewestVersion(1, 2, 3); five or more parts are rejected.
            if (parts[parts.Length - 1] == "*")
            {
               switch (parts.Length)
               {
                  case 1:
                     return new NewestVersion();
                  case 2:
                     return new NewestVersion(int.Parse(parts[0]));
                  case 3:
                     return new NewestVersion(int.Parse(parts[0]), int.Parse(parts[1]));
                  case 4:
                     return new NewestVersion(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
                  default:
                     throw new FormatException("Too many components");
               }
            }
            else
            {
               // Without a wildcard, major and minor are both required: "3.5" gives
               // ExactVersion(3, 5), while "3" alone is rejected.
               switch (parts.Length)
               {
                  case 1:
                     throw new FormatException("Too few components");
                  case 2:
                     return new ExactVersion(int.Parse(parts[0]), int.Parse(parts[1]));
                  case 3:
                     return new ExactVersion(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
                  case 4:
                     return new ExactVersion(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]));
                  default:
                     throw new FormatException("Too many components");
               }
            }
         }
         catch (ArgumentOutOfRangeException e)
         {
            // Reached for a negative component such as "-1.2", which int.Parse accepts but the
            // constructor refuses; non-numeric or overflowing text surfaces as int.Parse's own
            // exception instead.
            throw new FormatException("One component is out of range", e);
         }
      }
   }
}
