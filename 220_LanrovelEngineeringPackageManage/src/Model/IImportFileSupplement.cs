namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    using Lanrovel.Engineering.Lpk;

    /// <summary>
    /// A file that is imported along with a package.
    /// </summary>
    public interface IImportFileSupplement
    {
        LPK Package { get; }
    }
}
