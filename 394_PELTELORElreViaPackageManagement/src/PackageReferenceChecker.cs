/*
 * Checks package references in two directions: a package's non-optional references must be met by
 * an installed version or by a .package archive in a given folder, and a package about to be
 * installed must satisfy the constraint each installed package puts on it. Each check stops at the
 * first failure, returns false and passes a PackageReferenceException out; on success the out
 * value is null.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// Checks that the packages a package references are installed, or lie as package archives in its
    /// folder, in a version that fulfils the reference's constraint; and that installing a package keeps
    /// the constraints that installed packages put on it.
    /// </summary>
    [TypeGuid("{6A3E8F21-4B7C-4D19-8E5A-2F0B9C7D3E14}")]
    internal class PackageReferenceChecker : IPackageReferenceChecker2
    {
        public bool AssertPackageReferences(string folder, out Exception ex)
        {
            // Reads package.manifest from the folder and hands it to the manifest overload with
            // the same folder for the archive search; the stream stays open until that check
            // returns.
            using (Stream manifest = LongPathFile.Open(LongPath.Combine(folder, "package.manifest"), FileMode.Open, FileAccess.Read, FileShare.Read))
                return AssertPackageReferences(PackageManifest.Create(manifest), folder, out ex);
        }

        public bool AssertPackageReferences(IPackageManifest manifest, string folder, out Exception ex)
        {
            ex = null;
            // Optional references are skipped, so a manifest with no required references yields
            // true.
            foreach (IReferenceInformation reference in manifest.References.Where(r => !r.Optional))
            {
                bool bInstalled;
                // A database is opened and disposed for each reference; installed versions are
                // tried first and the folder is scanned only when none fits.
                using (var database = new EffectivePackageDatabase())
                    bInstalled = reference.VersionConstraint.FindVersionFast(database.GetInstalledVersions(reference.Id)) != null;
                if (bInstalled || IsInFolder(reference, folder))
                    continue;
                ex = new PackageReferenceException(reference.Id, reference.VersionConstraint.ToString());
                return false;
            }
            return true;
        }

        public bool AssertInstalledReferenceConstraints(IPackage8 package, IPackageEngine packageEngine, out Exception ex)
        {
            ex = null;
            // Id2 is preferred and the Guid text is the fallback; this is the key compared with
            // each reference's Id.
            string stId = package.Id2 ?? package.Id.ToString();
            foreach (IPackageInstallationInfo6 installed in packageEngine.GetInstalledPackages().OfType<IPackageInstallationInfo6>())
            {
                // Only the first reference to this id in each installed package is tested;
                // installed packages that are not IPackageInstallationInfo6 are ignored.
                IReferenceInformation reference = installed.ReferencedPackages?.FirstOrDefault(r => r.Id == stId);
                if (reference != null && reference.VersionConstraint.FindVersionFast(new[] { package.Version }) == null)
                {
                    ex = new PackageReferenceException(stId, installed.Name.LocalizedString);
                    return false;
                }
            }
            return true;
        }

        private static bool IsInFolder(IReferenceInformation reference, string folder)
        {
            // A null, empty or nonexistent folder counts as not holding the package.
            if (string.IsNullOrEmpty(folder) || !LongPathDirectory.Exists(folder))
                return false;
            foreach (string stFile in LongPathDirectory.GetFiles(folder, "*.package", SearchOption.TopDirectoryOnly))
            {
                using (Stream stream = LongPathFile.Open(stFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (var archive = new AuthZipArchive(stream, System.IO.Compression.ZipArchiveMode.Read, false))
                using (Stream manifest = archive.GetEntry("package.manifest").Open())
                {
                    if (PackageManifest.Create(manifest).FulfillsConstraint(reference.Id, reference.VersionConstraint))
                        return true;
                }
            }
            return false;
        }
    }
}
