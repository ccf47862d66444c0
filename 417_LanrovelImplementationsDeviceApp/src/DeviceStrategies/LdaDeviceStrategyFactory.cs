/*
 * Picks the LDA strategy for a device or for a device application preview by matching the start of
 * its encoded type, case-insensitively, against fixed prefixes. Both overloads test the prefixes
 * in the same order and return a new strategy instance for the first match, or null when none
 * matches, so callers must handle null. For a device, the encoded type comes from its description
 * in the lazily cached IDescriptionManager; for a preview, it is read from the preview itself.
 */
namespace Lanrovel.Implementations.DeviceApplication.DeviceStrategies
{
    using System;

    using Engineering;
    using Engineering.DeviceApplication.Contracts.Model;
    using Engineering.Device.Contracts.Services;
    using Lanrovel.Model.Device;

    internal static class LdaDeviceStrategyFactory
    {
        #region fields

        private static IDescriptionManager descriptionManager;

        /// <summary>
        /// Several prefixes share a strategy: the i500 strategy covers IOFW5, i500 and IOFW6, and
        /// the i900 strategy covers 190 and 690750.
        /// </summary>
        private const string EncodedTypePrefix9400 = "E94";
        private const string EncodedTypePrefix8400 = "E84";
        private const string EncodedTypePrefixI500 = "IOFW5";
        private const string EncodedTypePrefixISeriesMotec = "IOFW6";
        private const string EncodedTypePrefixI500Alternate = "i500";
        private const string EncodedTypePrefixI700 = "690700";
        private const string EncodedTypePrefixI750 = "690750";
        private const string EncodedTypePrefixI900 = "190";

        #endregion

        #region IDeviceApplicationStrategy creation

        /// <summary>
        /// Gets the IDeviceApplicationStrategy for a given device.
        /// </summary>
        public static LdaDeviceStrategyBase GetStrategy(IDevice device)
        {
            // Checks run top to bottom and the first match wins, so a type matching more than one
            // prefix gets the earliest strategy.
            if (IsTypeOf(device, EncodedTypePrefix9400))
            {
                return new LdaDeviceStrategy9400();
            }

            if (IsTypeOf(device, EncodedTypePrefix8400))
            {
                return new LdaDeviceStrategy8400();
            }

            if (IsTypeOf(device, EncodedTypePrefixI500) || IsTypeOf(device, EncodedTypePrefixI500Alternate) || IsTypeOf(device, EncodedTypePrefixISeriesMotec))
            {
                return new LdaDeviceStrategyi500();
            }

            if (IsTypeOf(device, EncodedTypePrefixI700))
            {
                return new LdaDeviceStrategyi700();
            }

            if (IsTypeOf(device, EncodedTypePrefixI900) || IsTypeOf(device, EncodedTypePrefixI750))
            {
                return new LdaDeviceStrategyi900();
            }

            // Null results from a null device, a device without a description, an empty encoded
            // type, or a prefix not listed above.
            return null;
        }

        /// <summary>
        /// Gets the IDeviceApplicationStrategy for a given device application preview.
        /// </summary>
        public static LdaDeviceStrategyBase GetStrategy(IDeviceApplicationPreview deviceApplicationPreview)
        {
            // Same order and mapping as the device overload, so a preview and a device resolve to
            // the same strategy class when their encoded types agree.
            if (IsTypeOf(deviceApplicationPreview, EncodedTypePrefix9400))
            {
                return new LdaDeviceStrategy9400();
            }

            if (IsTypeOf(deviceApplicationPreview, EncodedTypePrefix8400))
            {
                return new LdaDeviceStrategy8400();
            }

            if (IsTypeOf(deviceApplicationPreview, EncodedTypePrefixI500) || IsTypeOf(deviceApplicationPreview, EncodedTypePrefixI500Alternate) || IsTypeOf(deviceApplicationPreview, EncodedTypePrefixISeriesMotec))
            {
                return new LdaDeviceStrategyi500();
            }

            if (IsTypeOf(deviceApplicationPreview, EncodedTypePrefixI700))
            {
                return new LdaDeviceStrategyi700();
            }

            if (IsTypeOf(deviceApplicationPreview, EncodedTypePrefixI900) || IsTypeOf(deviceApplicationPreview, EncodedTypePrefixI750))
            {
                return new LdaDeviceStrategyi900();
            }

            return null;
        }

        /// <summary>
        /// Checks if a given device has a given encoded type prefix in the device description.
        /// </summary>
        private static bool IsTypeOf(IDevice device, string encodedTypePrefix)
        {
            if (device == null)
            {
                return false;
            }

            IDeviceDescription description = DescriptionManager.GetDescription(device);
            if (description == null)
            {
                return false;
            }

            string encodedType = description.Identity.EncodedType;
            // OrdinalIgnoreCase treats "e94" and "E94" as equal; for example, an encoded type
            // starting "I500" matches the i500 prefix.
            return !string.IsNullOrEmpty(encodedType) && encodedType.StartsWith(encodedTypePrefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Checks if the given device application preview has a given encoded type prefix.
        /// </summary>
        private static bool IsTypeOf(IDeviceApplicationPreview preview, string encodedTypePrefix)
        {
            // The encoded type is read from the preview directly rather than through a description
            // lookup.
            return preview != null && preview.EncodedType.StartsWith(encodedTypePrefix, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region services
        private static IDescriptionManager DescriptionManager
        {
            get
            {
                // This static cache is shared by all calls. It is filled on first use and asked
                // again while GetService returns null.
                return descriptionManager
                                ?? (descriptionManager = SystemManager.GetService<IDescriptionManager>());
            }
        }
        #endregion
    }
}
