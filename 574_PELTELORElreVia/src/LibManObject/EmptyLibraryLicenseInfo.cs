/*
 * Licence info for libraries with no licence requirement: the check always passes and both texts
 * are null, so there are no licence details to show.
 */
namespace PELTELOR.ElreVia.LibManObject
{
  internal class EmptyLibraryLicenseInfo : ILibraryLicenseInfo
  {
    public EmptyLibraryLicenseInfo(string displayName)
    {
      DisplayName = displayName;
    }

    public string DisplayName { get; }

    public bool CheckLicense()
    {
      return true;
    }

    public string DetailsText {
      get {
        return null;
      }
    }

    public string NoLicenseText {
      get {
        return null;
      }
    }
  }
}
