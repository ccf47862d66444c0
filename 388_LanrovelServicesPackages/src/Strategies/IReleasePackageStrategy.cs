/*
 * Contract that checks whether a release configuration file is supported and releases a package
 * file with it, returning a ReleaseResult.
 */
using System.IO;
using Lanrovel.Model.Packages;

namespace Lanrovel.Services.Packages.Strategies {
    public interface IReleasePackageStrategy {
        bool IsSupported(FileInfo releaseConfigurationFile);
        ReleaseResult Release(FileInfo releaseConfigurationFile, FileInfo packageFile);
    }
}
