// The package manager tray's strongly typed resources; no part held them, so the texts are
// written from their names and the information image is a blank placeholder.
namespace Lanrovel.PackageManagerSysTray.Properties {
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.PackageManagerSysTray.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static global::System.Drawing.Bitmap Information {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Information", resourceCulture);
            }
        }

        internal static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }

        internal static string Lanrovel {
            get {
                return ResourceManager.GetString("Lanrovel", resourceCulture);
            }
        }

        internal static string NewPackagesAvailableMessage {
            get {
                return ResourceManager.GetString("NewPackagesAvailableMessage", resourceCulture);
            }
        }

        internal static string NewPackagesAvailableTooltip {
            get {
                return ResourceManager.GetString("NewPackagesAvailableTooltip", resourceCulture);
            }
        }

        internal static string NewToolsAvailableTooltip {
            get {
                return ResourceManager.GetString("NewToolsAvailableTooltip", resourceCulture);
            }
        }

        internal static string NoConnectionTooltip {
            get {
                return ResourceManager.GetString("NoConnectionTooltip", resourceCulture);
            }
        }

        internal static string NoNewPackagesAvailableTooltip {
            get {
                return ResourceManager.GetString("NoNewPackagesAvailableTooltip", resourceCulture);
            }
        }

        internal static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }

        internal static string SearchUpdates {
            get {
                return ResourceManager.GetString("SearchUpdates", resourceCulture);
            }
        }

        internal static string SearchUpdatesDisabled {
            get {
                return ResourceManager.GetString("SearchUpdatesDisabled", resourceCulture);
            }
        }

        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
