namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    using System.IO;
    using Lanrovel.Engineering.Lpk;

    /// <summary>
    /// The result of importing a module.
    /// </summary>
    public interface IImportResult
    {
        FileInfo ImportSource { get; }

        LPK Package { get; }

        string ErrorMessage { get; }

        ImportResult Result { get; }

        string PackageFileName { get; }
    }
}
