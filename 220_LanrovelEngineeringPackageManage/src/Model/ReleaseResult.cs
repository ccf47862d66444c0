namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    using Lanrovel.Engineering.Lpk;

    /// <summary>
    /// The result of releasing a package.
    /// </summary>
    public class ReleaseResult
    {
        public ReleaseResult(bool isSuccess)
        {
            Success = isSuccess;
        }

        public ReleaseResult(bool isSuccess, LPK package)
            : this(isSuccess)
        {
            Package = package;
        }

        public bool Success { get; set; }

        /// <summary>Tells why releasing failed; null when it did not.</summary>
        public string Message { get; set; }

        /// <summary>The released package; null when releasing failed.</summary>
        public LPK Package { get; }
    }
}
