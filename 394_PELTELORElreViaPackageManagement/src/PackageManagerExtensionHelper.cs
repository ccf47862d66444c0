/*
 * Exposes package-management internals through IPackageManagerExtensionHelper by forwarding each
 * call to Common or to the Path constructors.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PackageManagement
{
    class PackageManagerExtensionHelper : IPackageManagerExtensionHelper
    {
        public string CalculateDirectoryChecksum(string path)
        {
            return Common.CalculateDirectoryChecksum(path);
        }

        public IPath CreatePath(string extractedLocalPath, bool checkExistence)
        {
            return new Path(extractedLocalPath, checkExistence);
        }

        public IPath CreatePath(System.Xml.XmlElement element, IPackage package)
        {
            // The cast requires a Package, so any other non-null IPackage implementation throws
            // InvalidCastException.
            return new Path(element, (Package)package);
        }

        public IEnumerable<System.Globalization.CultureInfo> EnumerateSupportedCultures()
        {
            return PackageManagement.Common.CULTURES;
        }
    }	
}
