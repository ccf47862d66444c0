// Stand-in for the IDE platform's resource manager string look-up (the host that loads the plug-in
// parts is not rebuilt): a plug-in's strings are read from the resources of its own type.
using System;

namespace PELTELOR.ElreVia.Core
{
   public static class ResourceManagerStrings
   {
      /// <summary>
      /// The string that the type's own resources hold under the name.
      /// </summary>
      public static string GetString(this IResourceManager resourceManager, Type type, string stResourceName) => new System.Resources.ResourceManager(type).GetString(stResourceName);
   }
}
