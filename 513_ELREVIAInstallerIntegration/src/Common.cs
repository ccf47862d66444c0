using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.InstallerIntegration
{
  /// <summary>
  /// Shared helpers for inspecting a project against the current installation: profile version
  /// checks, start arguments, type GUID collection and add-on version selection.
  /// </summary>
  internal static class Common
  {
    internal static readonly Guid s_GUID_ENGINE = new Guid("{D4407F2E-9379-4c1b-8884-BBA7A5E8185F}");
    internal static readonly Version SP17 = new Version(3, 5, 17, 0);
    internal static readonly Version SP18 = new Version(3, 5, 18, 0);
    internal static readonly Version SP19 = new Version(3, 5, 19, 0);
    internal static IPackageInstallationInfo[] AllInstalledPackages => _allPackages.Value;
    internal static IEnumerable<IPackageInstallationInfo2> AllInstalledPackagesFiltered => AllInstalledPackages.OfType<IPackageInstallationInfo2>().Where(p => !ProjectInspectionData.PackageBlackList.All.Contains(p.Id));
    /// <summary>
    /// Returns an empty string for null, empty or unrecognized paths, so callers can append the
    /// result without checks. The quotes are emitted as backslash-escaped pairs, e.g. C:\a.project
    /// gives --project=\"C:\a.project\".
    /// </summary>
    internal static string GetCommandLineStartArgs(string projectPath)
    {
      if(String.IsNullOrEmpty(projectPath) == true)
      {
        return String.Empty;
      }
      // EndsWith here uses the culture-sensitive, case-sensitive overload, so an upper-case
      // extension falls through to the empty result.
      if(projectPath.EndsWith(".project") == true || projectPath.EndsWith(".library") == true)
      {
        return "--project=\\\"" + projectPath + "\\\"";
      }
      if(projectPath.EndsWith(".projectarchive") == true)
      {
        return "--projectarchive=\\\"" + projectPath + "\\\"";
      }

      return String.Empty;
    }
    /// <summary>
    /// Explicit arguments take precedence and replace the path-derived argument entirely; the path
    /// is used only when no arguments are given.
    /// </summary>
    public static string GetCommandLineStartArgs(string projectPath, string[] commandLineArguments)
    {
      if(commandLineArguments == null || commandLineArguments.Length == 0)
      {
        return GetCommandLineStartArgs(projectPath);
      }

      return String.Join(" ", commandLineArguments);
    }
    /// <summary>
    /// With a profile, only an exact engine constraint at or above the given version counts; a
    /// range constraint or a missing engine entry yields false. Without a profile, the plain
    /// profile version is compared instead.
    /// </summary>
    internal static bool IsOrLater(Version version, WizardContext context)
    {
      if(context == null)
      {
        return false;
      }

      if(context.Profile != null)
      {
        if(GetVersionConstraint(context.Profile, s_GUID_ENGINE) is ExactVersionConstraint cons == false || cons.Version < version)
        {
          return false;
        }
      }
      else if(context.ProfileVersion == null || context.ProfileVersion < version)
      {
        return false;
      }
      return true;
    }

    internal static bool IsOrLater(Version version, Profile profile)
    {
      if(profile == null)
      {
        return false;
      }

      // FirstOrDefault on Guid returns Guid.Empty when no entry matches, which is why the result
      // is compared with Guid.Empty below.
      Guid entry = profile.GetEntries().FirstOrDefault(p => p == s_GUID_ENGINE);
      if(entry == Guid.Empty)
      {
        return false;
      }

      if(profile.GetVersionConstraint(entry) is ExactVersionConstraint cons == false || cons.Version < version)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns null both for a null profile and for a GUID the profile does not list.
    /// </summary>
    internal static VersionConstraint GetVersionConstraint(Profile profile, Guid pluginGuid)
    {
      if(profile == null)
      {
        return null;
      }

      Guid pluginGuidCandidate = profile.GetEntries().FirstOrDefault(p => p == pluginGuid);
      return pluginGuidCandidate == Guid.Empty ? null : profile.GetVersionConstraint(pluginGuidCandidate);
    }

    /// <summary>
    /// Fills two sets: missingTypeGuids gets types that cannot be resolved in this installation,
    /// allTypeGuids gets every required type. Transient objects are skipped. For a partly
    /// deserialized object, only the type that failed is recorded, and only as missing.
    /// </summary>
    internal static void CollectTypeGuids(int projectHandle, LHashSet<Guid> missingTypeGuids, LHashSet<Guid> allTypeGuids, IEnumerable<Guid> additionalRequiredTypes = null)
    {
      foreach(var g in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
      {
        if((APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, g) is IMetaObjectStub6 mos) == false)
        {
          continue;
        }
        CollectTypeGuids(mos, missingTypeGuids, allTypeGuids);
      }

      // Provider-supplied types are added after the object scan; the sets ignore duplicates, so
      // order does not affect the result.
      AddProviderTypes(projectHandle, allTypeGuids, missingTypeGuids);

      if(additionalRequiredTypes != null)
      {
        foreach(var g in additionalRequiredTypes)
        {
          if(APEnvironment.TryGetTypeInformation(g) == null)
          {
            missingTypeGuids.Add(g);
          }

          allTypeGuids.Add(g);// remember all, maybe the package for an available typeguid does not comply with all the profile version constraints. Then we need to search a "nearest" package with a different version.
        }
      }
    }

    /// <summary>
    /// Installed packages are queried once per process; packages installed later in the same
    /// session are not seen through AllInstalledPackages.
    /// </summary>
    private static readonly Lazy<IPackageInstallationInfo[]> _allPackages = new Lazy<IPackageInstallationInfo[]>(() => APEnvironment.PackageEngine.GetInstalledPackages());

    /// <summary>
    /// A handle for a project that no longer exists contributes nothing.
    /// </summary>
    private static void AddProviderTypes(int projectHandle, LHashSet<Guid> allTypeGuids, LHashSet<Guid> missingTypeList)
    {
      if(APEnvironment.ObjectMgr.ExistsProject(projectHandle) == false)
      {
        return;
      }
      foreach(IRequiredTypeGuidProvider provider in APEnvironment.RequiredTypeGuidProviders)
      {
        foreach(var guid in provider.GetRequiredTypeGuids(projectHandle))
        {
          if(APEnvironment.TryGetTypeInformation(guid) == null)
          {
            missingTypeList.Add(guid);
          }

          allTypeGuids.Add(guid);// remember all, maybe the package for an available typeguid does not comply with all the profile version constraints. Then we need to search a "nearest" package with a different version.          
        }
      }
    }

    /// <summary>
    /// The types one object needs, and of those the ones that no installed plug-in serves.
    /// </summary>
    internal static void CollectTypeGuids(IMetaObjectStub6 mos, LHashSet<Guid> missingTypeGuids, LHashSet<Guid> allTypeGuids)
    {
        if(typeof(ITransientObject).IsAssignableFrom(mos.ObjectType) == true)
        {
          //do nothing in this case
        }
        else if(typeof(IUnknownObject).IsAssignableFrom(mos.ObjectType) == true)
        {
          AddObjectTypesToList(missingTypeGuids, allTypeGuids, mos);
        }
        else
        {
          if(mos.IncompleteDeserializationInfo != null && mos.IncompleteDeserializationInfo.Type != null)
          {
            missingTypeGuids.Add(TypeGuidAttribute.FromType(mos.IncompleteDeserializationInfo.Type).Guid);
          }
          else//normal objects
          {
            AddObjectTypesToList(missingTypeGuids, allTypeGuids, mos);
          }
        }
    }

    private static void AddObjectTypesToList(LHashSet<Guid> missingTypes, LHashSet<Guid> allTypes, IMetaObjectStub6 mos)
    {
      if(typeof(ITransientObject).IsAssignableFrom(mos.ObjectType) == true)
      {
        return;
      }
      // Embedded and property types count as requirements too, so an object whose own type
      // resolves can still add missing GUIDs.
      LList<Guid> types = new LList<Guid>();
      if(mos.ObjectTypeGuid != Guid.Empty)
      {
        types.Add(mos.ObjectTypeGuid);
      }
      if(mos.EmbeddedObjectTypeGuids != null)
      {
        types.AddRange(mos.EmbeddedObjectTypeGuids);
      }
      if(mos.PropertyTypeGuids != null)
      {
        types.AddRange(mos.PropertyTypeGuids);
      }
      foreach(var guid in types)
      {
        if(APEnvironment.TryGetTypeInformation(guid) == null)
        {
          missingTypes.Add(guid);
          allTypes.Add(guid);// remember all, maybe the package for an available typeguid does not comply with all the profile version constraints. Then we need to search a "nearest" package with a different version.
        }
        else
        {
          // also remember the available ones, so the package manger can try to deal with version constraints
          allTypes.Add(guid);
        }
      }
    }
    /// <summary>
    /// Records one entry per profile GUID with whether the active installation satisfies it, and
    /// ANDs the outcome into everythingOk. Entries with a non-exact constraint are skipped and not
    /// recorded. Dictionary.Add throws on a repeated GUID and version pair.
    /// </summary>
    internal static void AnalyzeProfile(Profile profile, IDictionary<GuidAndVersion, bool> pluginGuidAndVersionDict, Profile activeProfile, PlugInCache cache, ref bool everythingOk)
    {
      foreach(var g in profile.GetEntries())
      {
        if(profile.GetVersionConstraint(g) is ExactVersionConstraint cons == false)
        {
          continue;
        }

        var pluginVersion = cons.Version;
        bool isMatching = true;
        var vcActive = activeProfile.GetVersionConstraint(g);
        var plugInVersionsFast = cache.GetPlugInVersionsFast(g);

        //seems to be a common case if installed profiles exist, but don't have the correct plugins installed.
        if(plugInVersionsFast == null || vcActive == null)
        {
          isMatching = false;
        }

        var foundVersion = vcActive?.FindVersionFast(plugInVersionsFast);
        //seems to be a common case if installed profiles exist, but don't have the correct plugins installed.
        if(foundVersion == null)
        {
          isMatching = false;
        }

        if(foundVersion != null)
        {
          // For an extension entry, a newer installed version than the one the project profile
          // fixes counts as a mismatch; for other entries a found version is accepted.
          if(profile.IsExtension(g) && foundVersion > pluginVersion)
          {
            isMatching = false;
          }
        }

        // Entries excluded from inspection never make the result fail.
        if(isMatching == false && Extensions.IsExcludedFromInspection(g))
        {
          isMatching = true;
        }

        everythingOk &= isMatching;
        pluginGuidAndVersionDict.Add(new GuidAndVersion(g, pluginVersion), isMatching);
      }
    }

    /// <summary>
    /// allTypesAndVersions and allAddons are paired by index and must have equal length. A selected
    /// missing add-on with the same Id replaces the default one. A repeated key makes Add throw.
    /// </summary>
    internal static IDictionary<GuidAndVersion, IAddOnInformation> MapToAddonDictionary(IList<GuidAndVersion> allTypesAndVersions, IList<IAddOnInformation> allAddons, IList<IAddOnInformation> missingAddOnsSelected = null)
    {
      IDictionary<GuidAndVersion, IAddOnInformation> addOns = new LDictionary<GuidAndVersion, IAddOnInformation>(allTypesAndVersions.Count);

      for(int i = 0; i < allTypesAndVersions.Count; i++)
      {
        GuidAndVersion g = allTypesAndVersions[i];
        var addon = missingAddOnsSelected?.FirstOrDefault(p => p.Id == allAddons[i].Id);
        if(addon == null)
        {
          addon = allAddons[i];
        }
        addOns.Add(g, addon);
      }
      return addOns;
    }

    /// <summary>
    /// With a profile version: the exact match, else the lowest available. Without one: the
    /// highest. E.g. versions 1.0, 2.0, 3.0 and profile 2.5 give 1.0; no profile entry gives 3.0.
    /// Min and Max throw on empty infos.
    /// </summary>
    internal static Version SelectVersionForAddOn(Dictionary<Guid, Version> dict, Guid key, IEnumerable<IAddOnInformation> infos)
    {
      if(dict.TryGetValue(key, out Version profileVersion))
      {
        return infos.FirstOrDefault(i => i.Version == profileVersion)?.Version
          ?? infos.Min(i => i.Version);
      }
      return infos.Max(i => i.Version);
    }

    internal static string WriteErrorFile(IEnumerable<GuidAndVersion> _unknownTypes)
    {
      // The path is returned even if writing failed, so the file may be missing or incomplete.
      string tempFile = APEnvironment.Engine.TemporaryFileService.GetTempFile("ProjectInspection", "missing.plugins");
      try
      {
        var listOfNotFoundPlugins = _unknownTypes.Select(p => p.ToString()).ToList();
        AuthFile.WriteAllLines(tempFile, listOfNotFoundPlugins);
      }
      catch
      {
        // Writing the file without access rights will result in an exception which can be ignored
      }
      return tempFile;
    }

    internal static Version GetPluginVersionFromActiveProfile(PlugInCache cache, Guid pluginGuid)
    {
      var versions = cache.GetPlugInVersionsFast(pluginGuid);
      var profileVersion = APEnvironment.Profile.GetVersionConstraint(pluginGuid);
      if(versions == null || profileVersion == null)
      {
        return VersionEmpty;
      }
      var version = profileVersion.FindVersionFast(versions);
      return version == null ? VersionEmpty : version;
    }

    /// <summary>
    /// Each access builds a new instance; Version compares by value, so equality checks still work.
    /// </summary>
    internal static Version VersionEmpty => new Version(0, 0, 0, 0);

  }
}
