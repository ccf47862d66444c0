using System.Drawing;
using System.Resources;

namespace Lanrovel.AddIn.DeviceI700.Properties
{
    /// <summary>
    /// The add-in's images, declared by no part; read from Properties/Resources.resx (a blank placeholder).
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("Lanrovel.AddIn.DeviceI700.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap info => (Bitmap)ResourceManager.GetObject(nameof(info));
    }
}
