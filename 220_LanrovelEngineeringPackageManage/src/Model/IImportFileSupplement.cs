namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    /// <summary>
    /// A file that is imported along with a package.
    /// </summary>
    public interface IImportFileSupplement
    {
    }
}
