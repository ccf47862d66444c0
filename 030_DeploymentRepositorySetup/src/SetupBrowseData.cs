using System;

namespace Deployment.Repository.Setup
{
    /// <summary>
    /// Browse data for a setup repository. This data is returned by a call to 
    /// <see cref="IArtifactHandler{K,V}.GetBrowseData"/>.
    /// </summary>
    public class SetupBrowseData : ArtifactBrowseData<SetupKey, SetupVersion>
    {
        /// <summary>
        /// Create browse data for a setup repository.
        /// </summary>
        /// <param name="key">Key of the setup branch.</param>
        /// <param name="version">Version of the setup branch.</param>
        public SetupBrowseData(SetupKey key, SetupVersion version)
            : base(key, version)
        {
        }
    }
}
