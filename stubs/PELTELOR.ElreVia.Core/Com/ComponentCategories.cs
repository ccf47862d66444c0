// Stand-in for the operating system's COM component categories (the component category manager and ole32's class
// registry; Mono has no COM): the visual editor's ActiveX input assistant (661) lists the classes registered as
// controls, named by their ProgIDs. Both are read from the class registry where COM keeps them: a class's
// "Implemented Categories" subkeys and its "ProgID" under HKEY_CLASSES_ROOT\CLSID. Called members only.
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Com
{
   /// <summary>Which classes implement a component category.</summary>
   public class CatInformation
   {
      /// <summary>The classes that implement one of the categories.</summary>
      public Guid[] GetClassesofImplCategories(Guid[] categories)
      {
         var classes = new List<Guid>();
         using (RegistryKey clsidKey = Registry.ClassesRoot.OpenSubKey("CLSID"))
         {
            if (clsidKey == null)
               return classes.ToArray();
            foreach (string stClsid in clsidKey.GetSubKeyNames())
            {
               Guid clsid;
               if (!Guid.TryParse(stClsid, out clsid))
                  continue;
               using (RegistryKey implemented = clsidKey.OpenSubKey(stClsid + "\\Implemented Categories"))
               {
                  if (implemented == null)
                     continue;
                  foreach (string stCategory in implemented.GetSubKeyNames())
                  {
                     Guid category;
                     if (Guid.TryParse(stCategory, out category) && Array.IndexOf(categories, category) >= 0)
                     {
                        classes.Add(clsid);
                        break;
                     }
                  }
               }
            }
         }
         return classes.ToArray();
      }
   }

   /// <summary>The registration of component categories; its caller creates it beside CatInformation and registers nothing.</summary>
   public class CatRegister
   {
   }

   public static class Ole32
   {
      /// <summary>The component category of ActiveX controls (CATID_Control).</summary>
      public static readonly Guid IID_IControls = new Guid("40FC6ED4-2438-11CF-A3DB-080036F12502");

      /// <summary>The class's ProgID, or null for a class registered without one.</summary>
      public static string ProgIDFromCLSID(Guid clsid)
      {
         using (RegistryKey key = Registry.ClassesRoot.OpenSubKey("CLSID\\" + clsid.ToString("B").ToUpperInvariant() + "\\ProgID"))
            return key == null ? null : key.GetValue(null) as string;
      }
   }
}
