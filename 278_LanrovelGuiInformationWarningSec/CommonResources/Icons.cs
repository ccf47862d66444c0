using System.Drawing;
using System.Resources;

namespace Lanrovel.Engineering.CommonResources
{
    /// <summary>
    /// The program icons shared by the engineering tools (the package manager's icon in the
    /// device warnings and the tray), read from Icons.resx; no part held them.
    /// </summary>
    public static class Icons
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("Lanrovel.Engineering.CommonResources.Icons", typeof(Icons).Assembly);

        public static Icon PackageManager => (Icon)ResourceManager.GetObject(nameof(PackageManager));

        /// <summary>The tray's icon for new packages (a placeholder: the package manager's icon).</summary>
        public static Icon PackageManagerNewPackages => (Icon)ResourceManager.GetObject(nameof(PackageManagerNewPackages));

        /// <summary>The tray's icon for no connection (a placeholder: the package manager's icon).</summary>
        public static Icon PackageManagerNoConnection => (Icon)ResourceManager.GetObject(nameof(PackageManagerNoConnection));
    }
}
