using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace ELREVIA.InstallerIntegration
{
  /// <summary>
  /// Internally used class to read a json profile from resources describing the exact official addOn versions and GUIDs
  /// </summary>
  internal static class AddOnWhitelistHelper
  {
    /// <summary>
    /// Embedded defaults are loaded first and then overridden by OEM entries. A duplicate Id in the
    /// embedded profile makes Add throw.
    /// </summary>
    internal static Dictionary<Guid, Version> GetVersionsFromAddOnsProfile()
    {
      Dictionary<Guid, Version> addOnsVersion = new Dictionary<Guid, Version>();
      using(MemoryStream stream = new MemoryStream(Strings.AddOnsProfile))
      using(StreamReader reader = new StreamReader(stream))
      {
        var json = new JsonSerializer();
        var addOnsDeserialized = (AddOnsProfile)json.Deserialize(reader, typeof(AddOnsProfile));
        foreach(var addon in addOnsDeserialized.AddOns)
        {
          addOnsVersion.Add(addon.Id, addon.Version);
        }
      }
      UpdateVersionsFromOEMCustomization(addOnsVersion);
      return addOnsVersion;
    }

    /// <summary>
    /// OEMs could override the versions from the profile by sepcifying a new dictionary.<para/>
    /// OEMCustomizations: "ProjectInspection", "ExactAddonVersions" <para/>
    /// This dictionary will override one or more of the dictionary defined in the profile. "Guid and Version"<para/>
    /// <example>
    /// Example:
    /// Dictionary <Guid, Version> plugins = new Dictionary <Guid, Version>()<para/>
    /// plugins.Add(new Guid("123e4567-e89b-12d3-a456-426614174000"), new Version("1.0.0.0"))
    /// </example>
    /// </summary>
    private static void UpdateVersionsFromOEMCustomization(Dictionary<Guid, Version> dict)
    {
      // OEM values replace or add single entries; a missing, empty or differently typed
      // customization leaves the embedded versions unchanged.
      if(APEnvironment.Engine.OEMCustomization.HasValue("ProjectInspection", "ExactAddonVersions") == true)
      {
        if(APEnvironment.Engine.OEMCustomization.GetValue("ProjectInspection", "ExactAddonVersions") is IDictionary<Guid, Version> customVersions && customVersions.Count > 0)
        {
          foreach(var kv in customVersions)
          {
            dict[kv.Key] = kv.Value;
          }
        }
      }
    }
  }
}
