using System.Globalization;
using System.Resources;

namespace Lanrovel.AddIn.DeviceI700
{
    /// <summary>
    /// The add-in's texts, declared by no part; read from Strings.resx.
    /// </summary>
    internal static class Strings
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("Lanrovel.AddIn.DeviceI700.Strings", typeof(Strings).Assembly);

        internal static CultureInfo Culture { get; set; }

        internal static string HintDeleteLogbook => ResourceManager.GetString(nameof(HintDeleteLogbook), Culture);
    }
}
