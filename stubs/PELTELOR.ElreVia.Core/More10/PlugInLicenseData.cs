// Stand-in for the IDE platform's plug-in information (the platform host is not rebuilt): the licence
// protection data and the description that a plug-in assembly carries in its attributes
// (PELTELOR.ElreVia.Core.Licensing.LicenseProtectionAttribute and AlternativeLicenseProtectionAttribute,
// each with a string array; AssemblyDescriptionAttribute). Called members only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Components
{
   public static class PlugInLicenseData
   {
      extension(PlugInInformation info)
      {
         /// <summary>The licence protection data of the plug-in; empty where it has none.</summary>
         public string[] LicenseProtectionData => ReadStrings(info, "LicenseProtectionAttribute") ?? new string[0];

         /// <summary>The alternative licence protection data of the plug-in; null where it has none.</summary>
         public string[] AlternativeLicenseProtectionData => ReadStrings(info, "AlternativeLicenseProtectionAttribute");

         public string Description
         {
            get
            {
               CustomAttributeData attr = Attributes(info).FirstOrDefault(a => a.AttributeType == typeof(AssemblyDescriptionAttribute));
               return attr == null ? "" : (string)attr.ConstructorArguments[0].Value;
            }
         }
      }

      private static IList<CustomAttributeData> Attributes(PlugInInformation info)
      {
         return CustomAttributeData.GetCustomAttributes(Assembly.LoadFrom(info.Path));
      }

      private static string[] ReadStrings(PlugInInformation info, string stAttributeName)
      {
         CustomAttributeData attr = Attributes(info).FirstOrDefault(a =>
            a.AttributeType.FullName == "PELTELOR.ElreVia.Core.Licensing." + stAttributeName || a.AttributeType.FullName == "_3S.ElreVia.Core.Licensing." + stAttributeName);
         if (attr == null)
         {
            return null;
         }
         var values = (IEnumerable<CustomAttributeTypedArgument>)attr.ConstructorArguments[0].Value;
         return values.Select(v => (string)v.Value).ToArray();
      }
   }
}
