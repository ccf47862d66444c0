/*
 * Classifies a device or device-application preview by the prefix of its encoded type string,
 * which GetEncodedType gets either through the description service or directly from the preview;
 * both public checks return false when no type is found.
 */
using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceI750Base
{
    public class I750EncodedTypeEquator
    {
        /// <summary>
        /// Filled on the first access of DescriptionManager and reused afterward.
        /// </summary>
        private static IDescriptionManager descriptionManager;
        private const string EncodedTypePrefixForI750 = "690750";
        private const string EncodedTypePrefixForI750ExtendedSafety = "69075003";
        private const string EncodedTypePrefixForI750AdvancedSafety = "69075005";

        public static bool IsI750(object context)
        {
            var encodedType = GetEncodedType(context);
            if (string.IsNullOrEmpty(encodedType))
            {
                return false;
            }

            return encodedType.StartsWith(EncodedTypePrefixForI750, StringComparison.OrdinalIgnoreCase);
        }
        public static bool IsI750ExtendedSafety(object context)
        {
            var encodedType = GetEncodedType(context);
            if (string.IsNullOrEmpty(encodedType))
            {
                return false;
            }

            // Both safety prefixes extend the general prefix, so a type starting with 69075005
            // passes this check and IsI750 as well.
            return encodedType.StartsWith(EncodedTypePrefixForI750ExtendedSafety, StringComparison.OrdinalIgnoreCase) || encodedType.StartsWith(EncodedTypePrefixForI750AdvancedSafety, StringComparison.OrdinalIgnoreCase);
        }

        public static IDescriptionManager DescriptionManager => descriptionManager ?? (descriptionManager = SystemManager.GetService<IDescriptionManager>());

        private static string GetEncodedType(object context)
        {
            string encodedType = null;

            // Contexts that are neither a device nor a preview, including null, fall through and
            // yield null.
            if (context is IDevice device)
            {
                var description = DescriptionManager.GetDescription(device);
                if (description?.Identity != null)
                {
                    encodedType = description.Identity.EncodedType;
                }
            }

            // Checked second, so an object that is both a device and a preview gets the preview's
            // value.
            if (context is IDeviceApplicationPreview devicePreview)
            {
                encodedType = devicePreview.EncodedType;
            }

            return encodedType;
        }
    }
}
