namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    /// <summary>
    /// The result of releasing a package.
    /// </summary>
    public class ReleaseResult
    {
        public bool IsSuccess { get; set; }
    }
}
