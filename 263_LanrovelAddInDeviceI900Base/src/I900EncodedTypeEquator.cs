/*
 * Tells whether a context object is an I900 device, or its extended-safety variant, by
 * prefix-matching its encoded type without regard to case. GetEncodedType takes the type from the
 * device description (fetched through the lazily cached description manager) or from an
 * application preview. A null or empty type yields false.
 */
using System;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;

namespace Lanrovel.AddIn.DeviceI900Base
{
    public static class I900EncodedTypeEquator
    {
        private static IDescriptionManager descriptionManager;
        private const string EncodedTypePrefixForI900 = "1900";
        /// <summary>
        /// This starts with the general "1900" prefix, so "1900#11…" matches both checks while
        /// "1900#12" matches only IsI900.
        /// </summary>
        private const string EncodedTypePrefixForI900ExtendedSafety = "1900#11";

        public static bool IsI900(object context)
        {
            string encodedType = GetEncodedType(context);

            // Stops here when the context is neither a device nor a preview, or has no described
            // identity, since StartsWith cannot be called on null.
            if (String.IsNullOrEmpty(encodedType))
            {
                return false;
            }

            return encodedType.StartsWith(EncodedTypePrefixForI900, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsI900ExtendedSafety(object context)
        {
            string encodedType = GetEncodedType(context);

            if (String.IsNullOrEmpty(encodedType))
            {
                return false;
            }

            return encodedType.StartsWith(EncodedTypePrefixForI900ExtendedSafety, StringComparison.OrdinalIgnoreCase);
        }

        public static IDescriptionManager DescriptionManager
        {
            get
            {
                // The first call looks the service up in SystemManager and caches it for later
                // calls.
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

                // A device with no description or no identity leaves encodedType null.
                if (deviceDescription != null && deviceDescription.Identity != null)
                {
                    encodedType = deviceDescription.Identity.EncodedType;
                }
            }

            IDeviceApplicationPreview preview = context as IDeviceApplicationPreview;

            // The preview check runs last and overwrites any value found through the device
            // branch.
            if (preview != null)
            {
                encodedType = preview.EncodedType;
            }

            return encodedType;
        }
    }
}
