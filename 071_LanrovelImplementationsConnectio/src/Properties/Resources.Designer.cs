namespace Lanrovel.Implementations.ConnectionManager.Properties {
    using System;

    /// <summary>
    /// The texts of the connection manager, read from Resources.resx beside this file.
    /// </summary>
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Implementations.ConnectionManager.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Adapter {
            get { return ResourceManager.GetString("Adapter", resourceCulture); }
        }

        internal static string ConnectionsFileInvalidFormat {
            get { return ResourceManager.GetString("ConnectionsFileInvalidFormat", resourceCulture); }
        }

        internal static string ConnectionsFileNotFound {
            get { return ResourceManager.GetString("ConnectionsFileNotFound", resourceCulture); }
        }

        internal static string Error {
            get { return ResourceManager.GetString("Error", resourceCulture); }
        }

        internal static string InvalidArgument {
            get { return ResourceManager.GetString("InvalidArgument", resourceCulture); }
        }

        internal static string Undefined {
            get { return ResourceManager.GetString("Undefined", resourceCulture); }
        }
    }
}
