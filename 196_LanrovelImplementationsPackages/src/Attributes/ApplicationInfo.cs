using System;

namespace Lanrovel.Implementations.Packages.Attributes
{
    /// <summary>
    /// This class represents the informations about the application
    /// </summary>
    class ApplicationInfo
    {
        /// <summary>
        /// The version of the application.
        /// </summary>
        public Version ApplicationVersion { get; set; }
    }
}
