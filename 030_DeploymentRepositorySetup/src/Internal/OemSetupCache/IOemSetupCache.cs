using Deployment.Repository.Setup;

namespace Deployment.Repository.Setup.Internal.OemSetupCache
{
    /// <summary>
    /// Resolves a storage key to the setup id declared in that archive's OEM manifest, or null when
    /// it has none.
    /// </summary>
    public interface IOemSetupCache
    {
        /// <summary>
        /// Gets the setup identifier for the OEM setup in the corresponding cache for the given key.
        /// </summary>
        SetupId GetInformation(string key);
    }
}
