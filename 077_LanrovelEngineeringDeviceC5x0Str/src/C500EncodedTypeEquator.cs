using System;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;


namespace Lanrovel.Engineering.DeviceC5x0.Strategies
    {

    /// <summary>
    /// Helper class to determine if a supported controller (C550, C510, C520, C750, C430 or C530) is selected
    /// based on the encoded type
    /// </summary>
    public static class C500EncodedTypeEquator
        {
        /// <summary>
        /// The encoded type used by C550 devices
        /// </summary>
        private const string EncodedTypePrefixForC550 = "255";

        /// <summary>
        /// The encoded type used by C510 devices
        /// </summary>
        private const string EncodedTypePrefixForC510 = "251";

        /// <summary>
        /// The encoded type used by C520 devices
        /// </summary>
        private const string EncodedTypePrefixForC520 = "252";

        /// <summary>
        /// The encoded type used by C750 devices
        /// </summary>
        private const string EncodedTypePrefixForC750 = "275";

        /// <summary>
        /// The encoded type used by C430 devices
        /// </summary>
        private const string EncodedTypePrefixForC430 = "243";

        /// <summary>
        /// The encoded type used by C530 devices
        /// </summary>
        private const string EncodedTypePrefixForC530 = "253";

        /// <summary>
        /// Returns true if the controller is a c550/c510/c520/c750/c430/c530, otherwise false.
        /// </summary>
        /// <param name="context">The selected device.</param>
        /// <returns>
        /// true: device is c550, c510, c520, c750, c430 or c530
        /// </returns>
        public static bool Isc550(object context)
            {
            // A non-device context or a device with no readable encoded type is reported as
            // unsupported instead of throwing.
            if (!(context is IDevice device))
                {
                return false;
                }

            var encodedType = GetEncodedType(device);
            if (string.IsNullOrEmpty(encodedType))
                {
                return false;
                }

            return encodedType.StartsWith(EncodedTypePrefixForC550, StringComparison.OrdinalIgnoreCase)
                   || encodedType.StartsWith(EncodedTypePrefixForC510, StringComparison.OrdinalIgnoreCase)
                   || encodedType.StartsWith(EncodedTypePrefixForC520, StringComparison.OrdinalIgnoreCase)
                   || encodedType.StartsWith(EncodedTypePrefixForC750, StringComparison.OrdinalIgnoreCase)
                   || encodedType.StartsWith(EncodedTypePrefixForC430, StringComparison.OrdinalIgnoreCase)
                   || encodedType.StartsWith(EncodedTypePrefixForC530, StringComparison.OrdinalIgnoreCase);
            }

        private static IDescriptionManager descriptionManager;
        /// <summary>
        /// <see cref="IDescriptionManager"/> instance.
        /// </summary>
        public static IDescriptionManager DescriptionManager
            {
            get
                {
                // The service is resolved once on first access and then cached for the process; a
                // null result is resolved again on the next call.
                return descriptionManager
                       ?? (descriptionManager = SystemManager.GetService<IDescriptionManager>());
                }
            }

        private static string GetEncodedType(IDevice device)
            {
            if (device == null) return null;

            string encodedType = null;

            // A missing description manager, description or identity all give null, which the
            // caller treats as unsupported.
            var description = DescriptionManager?.GetDescription(device);
            if (description?.Identity != null)
                {
                encodedType = description.Identity.EncodedType;
                }

            return encodedType;
            }
        }
    }
