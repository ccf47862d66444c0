/*
 * Licence info whose check and texts are handed to the environment's OEM licence provider, by
 * display name. Without a provider the check fails and both texts are empty strings, not null.
 */
using System;

namespace PELTELOR.ElreVia.LibManObject
{
  internal class OEMLibraryLicenseInfo : IOEMLibraryLicenseInfo
  {
    public OEMLibraryLicenseInfo(string displayName)
    {
      DisplayName = displayName;
    }

    public string DisplayName { get; }

    public bool CheckLicense()
    {
      // The provider is read anew on each call, so one registered later takes effect without
      // rebuilding this object.
      IOEMLibraryLicenseProvider provider = APEnvironment.OEMLibraryLicenseProviderOrNull;
      return provider != null && provider.CheckLicense(DisplayName);
    }

    public string DetailsText {
      get {
        IOEMLibraryLicenseProvider provider = APEnvironment.OEMLibraryLicenseProviderOrNull;
        if (provider == null)
        {
          return String.Empty;
        }
        return provider.GetDetailsText(DisplayName);
      }
    }

    public string NoLicenseText {
      get {
        IOEMLibraryLicenseProvider provider = APEnvironment.OEMLibraryLicenseProviderOrNull;
        if (provider == null)
        {
          return String.Empty;
        }
        return provider.GetNoLicenseText(DisplayName);
      }
    }
  }
}
