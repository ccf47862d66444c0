/*
 * Walks every recorded installation, opens its package file and records a reference constraint for
 * each referenced package that resolves to an installation key. An installation whose package file
 * is missing, or whose loaded package is not an IPackage8, is skipped. Any exception rolls the
 * database back and makes Update return false.
 */
using System.IO;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PackageManagement
{
  [TypeGuid("{83019067-8937-4E75-A663-9E0FABF4A34D}")]
  public class DatabaseUpdater : IDatabaseUpdater
  {
    #region IDatabaseUpdater Members

    public bool Update()
    {
      using (EffectivePackageDatabase database = new EffectivePackageDatabase())
      {
        try
        {
          string[] keys = database.GetInstallationKeys();
          System.Diagnostics.Debug.Assert(keys != null);
          foreach (string stKey in keys)
          {
            CreateReferenceConstraint(database, stKey);
          }
        }
        catch
        {
          // A failure in any installation rolls back and yields false; the exception is swallowed,
          // not rethrown.
          database.RollbackTransaction();
          return false;
        }
      }
      return true;
    }

    #endregion

    private void CreateReferenceConstraint(EffectivePackageDatabase database, string key)
    {
      string stPackageFile = database.GetPackageFile(key);
      if (!LongPathFile.Exists(stPackageFile))
        return;
      using (Stream package = LongPathFile.Open(stPackageFile, FileMode.Open, FileAccess.Read, FileShare.Read, 1024, FileOptions.None))
      {
        // A package that can't be treated as IPackage8 exposes no reference list here, so it is
        // skipped.
        IPackage8 pkg = APEnvironment.PackageEngine.LoadCompressedPackageForInspection(package) as IPackage8;
        if (pkg == null)
          return;
        foreach (var referenceInfo in pkg.ReferencedPackages)
        {
          string referenceKey = database.GetReferenceKey(key, referenceInfo);
                    // A reference with no matching installation key gets no constraint.
                    if (!string.IsNullOrEmpty(referenceKey))
                        database.InsertReferenceConstraint(referenceInfo, referenceKey);
                }
      }
    }
  }
}
