/*
 * Classifies a context object as an I750 device, or as its advanced-safety variant, by testing its
 * encoded type string against fixed prefixes. Both checks use GetEncodedType, which reads the type
 * from a device's description or from an application preview. A missing encoded type makes both
 * checks return false.
 */
using System;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;

namespace Lanrovel.AddIn.DeviceI900Base
{
    public class I750EncodedTypeEquator
    {
        private static IDescriptionManager descriptionManager;
        private const string EncodedTypePrefixForI750 = "690750";
        /// <summary>
        /// This extends the general I750 prefix, so any context that passes IsI750AdvancedSafety
        /// also passes IsI750.
        /// </summary>
        private const string EncodedTypePrefixForI750AdvancedSafety = "69075005";

        public static bool IsI750(object context)
        {
            string encodedType = GetEncodedType(context);

            if (String.IsNullOrEmpty(encodedType))
            {
                return false;
            }

            return encodedType.StartsWith(EncodedTypePrefixForI750, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsI750AdvancedSafety(object context)
        {
            string encodedType = GetEncodedType(context);

            if (String.IsNullOrEmpty(encodedType))
            {
                return false;
            }

            return encodedType.StartsWith(EncodedTypePrefixForI750AdvancedSafety, StringComparison.OrdinalIgnoreCase);
        }
        public static IDescriptionManager DescriptionManager
        {
            get
            {
                // Resolved from SystemManager on first access and kept in the static field; a null
                // result is not stored, so the lookup runs again next time.
                return descriptionManager ?? (descriptionManager = SystemManager.GetService<IDescriptionManager>());
            }
        }

        private static string GetEncodedType(object context)
        {
            IDevice device = context as IDevice;
            string encodedType = null;

            if (device != null)
            {
                IDeviceDescription deviceDescription = DescriptionManager.GetDescription(device);

                if (deviceDescription?.Identity != null)
                {
                    encodedType = deviceDescription.Identity.EncodedType;
                }
            }

            // Checked after the device branch, so a context that is both a device and a preview
            // yields the preview's encoded type.
            IDeviceApplicationPreview preview = context as IDeviceApplicationPreview;

            if (preview != null)
            {
                encodedType = preview.EncodedType;
            }

            return encodedType;
        }
    }
}
