namespace Lanrovel.Engineering.DeviceDrivePlc.Strategies
{
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Compares the EncodedType of a device description to detect DrivePLC 9391I.
    /// </summary>
    public static class EncodedTypeEquatorDrivePlc
    {
        /// <summary>
        /// Resolved lazily on first use and then cached for the process; the lazy fill is not
        /// synchronised, so concurrent first calls may each resolve the service.
        /// </summary>
        private static IDescriptionManager descriptionManager;

        /// <summary>
        /// Gets whether the given context is a DrivePLC 9391I device.
        /// </summary>
        /// <param name="context">The device context.</param>
        /// <returns><c>true</c> if the device is a DrivePLC 9391I.</returns>
        public static bool IsDeviceDrivePLC(object context)
        {
            // Any context that is not an IDevice, including null, is treated as not a DrivePLC.
            if (context is not IDevice device)
            {
                return false;
            }

            var description = DescriptionManager.GetDescription(device);
            if (description == null)
            {
                return false;
            }

            var encodedType = description.Identity.EncodedType;
            if (string.IsNullOrEmpty(encodedType))
            {
                return false;
            }

            // Only the prefix decides: any encoded type beginning with "9391I_", in any letter
            // case, matches.
            return encodedType.StartsWith("9391I_", System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the description manager.
        /// </summary>
        public static IDescriptionManager DescriptionManager =>
            descriptionManager ?? (descriptionManager = SystemManager.GetService<IDescriptionManager>());
    }
}
