namespace Deployment.Search.Setup.Internal
{
    /// <summary>
    /// When searching for Setups, this is the "pay-load".
    /// See also <see cref="SetupSearchDbContext"/>.
    /// </summary>
    public class SetupSearchPayload
    {
        /// <summary>
        /// Internal, so it is not part of the public payload surface.
        /// </summary>
        internal string ETag { get; set; }
    }
}
