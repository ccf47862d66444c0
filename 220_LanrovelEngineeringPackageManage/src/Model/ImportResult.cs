namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    /// <summary>
    /// Outcome of importing a module into a package.
    /// </summary>
    public enum ImportResult
    {
        Success,
        Failed,
        Skipped,
        Failure = Failed
    }
}
