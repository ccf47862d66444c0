using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.ExtensionSafetyOnline.Properties
{
    /// <summary>
    /// Strongly typed access to the localized strings.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("PELTELOR.ElreVia.ExtensionSafetyOnline.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string CanceledByUser
        {
            get { return ResourceManager.GetString("CanceledByUser", resourceCulture); }
        }

        internal static string ErrorDeviceNotConnected
        {
            get { return ResourceManager.GetString("ErrorDeviceNotConnected", resourceCulture); }
        }

        internal static string ErrorDeviceNotLoggedIn
        {
            get { return ResourceManager.GetString("ErrorDeviceNotLoggedIn", resourceCulture); }
        }

        internal static string ErrorGatewayNotConnected
        {
            get { return ResourceManager.GetString("ErrorGatewayNotConnected", resourceCulture); }
        }

        internal static string ErrorInvalidServiceReply
        {
            get { return ResourceManager.GetString("ErrorInvalidServiceReply", resourceCulture); }
        }

        internal static string ErrorSendService
        {
            get { return ResourceManager.GetString("ErrorSendService", resourceCulture); }
        }

        internal static string ErrorServiceHandler
        {
            get { return ResourceManager.GetString("ErrorServiceHandler", resourceCulture); }
        }

        internal static string PromptLogoutSafetyApp
        {
            get { return ResourceManager.GetString("PromptLogoutSafetyApp", resourceCulture); }
        }
    }
}
