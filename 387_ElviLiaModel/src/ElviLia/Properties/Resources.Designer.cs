using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace ElviLia.Properties
{
    /// <summary>
    /// Strongly typed access to the localized strings of the application
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        /// Returns the cached resource manager of this class
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("ElviLia.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Gets or sets the culture used for the resource lookups
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        /// Message used when a parameter value cannot be saved
        /// </summary>
        internal static string ErrorWhileSavingParameterValue
        {
            get { return ResourceManager.GetString("ErrorWhileSavingParameterValue", resourceCulture); }
        }

        /// <summary>
        /// Message used when a zip container is invalid
        /// </summary>
        internal static string LDAErrorInvalidZip
        {
            get { return ResourceManager.GetString("LDAErrorInvalidZip", resourceCulture); }
        }

        /// <summary>
        /// Message used when a version is not supported
        /// </summary>
        internal static string LDAUnsupportedVersion
        {
            get { return ResourceManager.GetString("LDAUnsupportedVersion", resourceCulture); }
        }
    }
}
