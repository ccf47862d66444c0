// The safety validation's strings (the .resx beside it), with the names the protocol's parameter table reads.
namespace Lanrovel.Oscilloscope2.SafetyValidation
{
    using System.Globalization;
    using System.Resources;

    internal static class Resources
    {
        internal static ResourceManager ResourceManager { get; } = new ResourceManager("Lanrovel.Oscilloscope2.SafetyValidation.Resources", typeof(Resources).Assembly);

        internal static CultureInfo Culture { get; set; }

        internal static string Index => ResourceManager.GetString("Index", Culture);

        internal static string AddressPath => ResourceManager.GetString("AddressPath", Culture);

        internal static string Sub => ResourceManager.GetString("Sub", Culture);

        internal static string Name => ResourceManager.GetString("Name", Culture);

        internal static string Value => ResourceManager.GetString("Value", Culture);

        internal static string Unit => ResourceManager.GetString("Unit", Culture);
    }
}
