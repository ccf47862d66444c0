using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device9300.Strategies
{
    /// <summary>
    /// This class provides a connection to the method <see cref="Is9300(object)"/>.
    /// </summary>
    public static class EncodedTypeEquator9300
    {
        /// <summary>
        /// The description manager is used to obtain the device descriptions in Is9300, which checks,
        /// if a given context object is a 9300 device.
        /// </summary>
        private static IDescriptionManager descriptionManager;

        /// <summary>
        /// Checks, if the given context is a 9300 device.
        /// </summary>
        /// <param name="context">The device to check.</param>
        /// <returns>True, if the given context is a 9300 device; otherwise false.</returns>
        public static bool Is9300(object context)
        {
            //check if context is a device
            IDevice device = context as IDevice;
            // Null and any object that is not an IDevice are rejected here, so the factory may
            // pass a failed cast straight through.
            if (device == null)
                return false;

            //get description
            IDeviceDescription description = DescriptionManager.GetDescription(device);
            if (description == null)
                return false;

            //check encoded type
            string encType = description.Identity.EncodedType;
            if (string.IsNullOrEmpty(encType))
                return false;      
            // Only a prefix match, case-insensitive: "9300..." and variants such as "9300I_..."
            // both count, so servo PLCs are included.
            return encType.StartsWith("9300", System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the description manager.
        /// </summary>
        /// <value>The description manager.</value>
        private static IDescriptionManager DescriptionManager
        {
            // Resolved once on first use and cached for the process; if the service is registered
            // only later, a null result is not cached and the next call retries.
            get { return descriptionManager ?? (descriptionManager = SystemManager.GetService<IDescriptionManager>()); }
        }
    }
}
