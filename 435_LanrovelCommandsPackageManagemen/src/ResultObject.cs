namespace Lanrovel.Commands.PackageManagement
{
    public class ResultObject
    {
        /// <summary>
        /// Gets the number of installed packages.
        /// </summary>
        /// <returns>The number of installed packages.</returns>
        public int InstalledPackages { get; }

        /// <summary>
        /// Gets the number of skipped packages.
        /// </summary>
        /// <returns>The number of skipped packages.</returns>
        public int SkippedPackages { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultObject" /> class.
        /// </summary>
        public ResultObject()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultObject" /> class.
        /// </summary>
        /// <param name="installedPackages">The number of installed packages.</param>
        /// <param name="skippedPackages">The number of skipped packages.</param>
        public ResultObject(int installedPackages, int skippedPackages)
        {
            InstalledPackages = installedPackages;
            SkippedPackages = skippedPackages;
        }
    }
}
