namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    using Lanrovel.Engineering.Lpk;

    /// <summary>
    /// A file that is imported along with a package.
    /// </summary>
    public interface IImportFileSupplement
    {
        LPK Package { get; }

        /// <summary>The name of the file the package was read from (the import dialog and its commands read it).</summary>
        string PackageFileName { get; }

        /// <summary>What the import found for the file: the package, or why it is skipped.</summary>
        string Text { get; }

        Lanrovel.Engineering.PackageDictionaries.Dictionary.HashValue GetPackageFileHashValue();
    }
}
