/*
 * Builds a map from add-on GUID to exact version. It deserializes the embedded AddOnsProfile JSON
 * resource, then lets OEM customization entries under "ProjectInspection"/"ExactAddonVersions"
 * overwrite or extend that map. GetAddonsProfile is the only non-private entry point and runs the
 * two steps in that order, so the OEM values win.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace ELREVIA.InstallerIntegration
{
  internal static class AddOnsProfileManager
  {
    #region private methods
    private static Dictionary<Guid, Version> GetVersionsFromAddOnsProfile()
    {
      Dictionary<Guid, Version> addOnsVersion = new Dictionary<Guid, Version>();
      using(MemoryStream stream = new MemoryStream(Strings.AddOnsProfile))
      using(StreamReader reader = new StreamReader(stream))
      {
        var json = new JsonSerializer();
        var addOnsDeserialized = (AddOnsProfile)json.Deserialize(reader, typeof(AddOnsProfile));
        foreach(var addon in addOnsDeserialized.AddOns)
        {
          // Dictionary.Add throws if the profile lists the same GUID twice.
          addOnsVersion.Add(addon.Id, addon.Version);
        }
      }
      return addOnsVersion;
    }
    private static void UpdateVersionsFromOEMCustomization(Dictionary<Guid, Version> dict)
    {
      if(APEnvironment.Engine.OEMCustomization.HasValue("ProjectInspection", "ExactAddonVersions") == true)
      {
        if(APEnvironment.Engine.OEMCustomization.GetValue("ProjectInspection", "ExactAddonVersions") is IDictionary<Guid, Version> customVersions && customVersions.Count > 0)
        {
          foreach(var kv in customVersions)
          {
            // Assigning through the indexer replaces a profile version or adds a GUID the profile
            // lacks; a value that is not an IDictionary<Guid, Version>, or is empty, leaves the
            // map unchanged.
            dict[kv.Key] = kv.Value;
          }
        }
      }
    }
    #endregion
    internal static Dictionary<Guid, Version> GetAddonsProfile()
    {
      Dictionary<Guid, Version> addOnsVersion = GetVersionsFromAddOnsProfile();
      UpdateVersionsFromOEMCustomization(addOnsVersion);
      return addOnsVersion;
    }
  }
}
