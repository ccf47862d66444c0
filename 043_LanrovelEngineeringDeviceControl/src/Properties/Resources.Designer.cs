using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Lanrovel.Engineering.Device.ControllerPlatform.StrategyLibrary.Properties
{
    /// <summary>
    /// A strongly-typed resource class for looking up localized strings.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        /// Gets the cached resource manager used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Lanrovel.Engineering.Device.ControllerPlatform.StrategyLibrary.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        /// <summary>
        /// Gets or sets the culture used for the resource lookups.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ColumnComponentName => ResourceManager.GetString("ColumnComponentName", resourceCulture);

        internal static string ColumnComponentType => ResourceManager.GetString("ColumnComponentType", resourceCulture);

        internal static string ColumnCounter => ResourceManager.GetString("ColumnCounter", resourceCulture);

        internal static string ColumnEvent => ResourceManager.GetString("ColumnEvent", resourceCulture);

        internal static string ColumnId => ResourceManager.GetString("ColumnId", resourceCulture);

        internal static string ColumnLayer => ResourceManager.GetString("ColumnLayer", resourceCulture);

        internal static string ColumnNumber => ResourceManager.GetString("ColumnNumber", resourceCulture);

        internal static string ColumnSeverity => ResourceManager.GetString("ColumnSeverity", resourceCulture);

        internal static string ColumnTargetGroup => ResourceManager.GetString("ColumnTargetGroup", resourceCulture);

        internal static string ColumnTime => ResourceManager.GetString("ColumnTime", resourceCulture);

        internal static string InvalidChecksum => ResourceManager.GetString("InvalidChecksum", resourceCulture);

        internal static string NoConnection => ResourceManager.GetString("NoConnection", resourceCulture);

        internal static string ReadLogBookFailed => ResourceManager.GetString("ReadLogBookFailed", resourceCulture);

        internal static string Unknown => ResourceManager.GetString("Unknown", resourceCulture);

        internal static string UnknownEvent => ResourceManager.GetString("UnknownEvent", resourceCulture);

        internal static string UnknownId => ResourceManager.GetString("UnknownId", resourceCulture);
    }
}
