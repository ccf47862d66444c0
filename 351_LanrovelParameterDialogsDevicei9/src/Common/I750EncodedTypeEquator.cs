/*
 * Decides whether a device or device-application preview belongs to the I750 family by checking
 * whether its encoded type begins with a fixed prefix. The encoded type comes from the device's
 * description, looked up through a lazily resolved shared description manager, or straight from
 * the preview.
 */
namespace Lanrovel.ParameterDialogs.Devicei900.Common
{
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
    using Lanrovel.Model.Device;

    public class I750EncodedTypeEquator
    {
        /// <summary>
        /// Shared by all callers and filled on first use through the DescriptionManager property.
        /// </summary>
        private static IDescriptionManager descriptionManager;

        private const string EncodedTypePrefixForI750 = "690750";

        public static bool IsI750(object context)
        {
            var encodedType = GetEncodedType(context);
                
            // A context that is neither type, or has no identity, gives null here and counts as
            // not I750.
            if (string.IsNullOrEmpty(encodedType))
            {
                return false;
            }

            // The comparison ignores case, so "690750ab" matches just as "690750AB" does.
            return encodedType.StartsWith(EncodedTypePrefixForI750, System.StringComparison.OrdinalIgnoreCase);

        }
        private static string GetEncodedType(object context)
        {
            var device = context as IDevice;
            string encodedType = null;
            if (device != null)
            {
                IDeviceDescription deviceDescription = DescriptionManager.GetDescription(device);
                if (deviceDescription?.Identity != null)
                {
                    encodedType = deviceDescription.Identity.EncodedType;
                }
            }

            // This check comes second, so a context that is both a device and a preview takes the
            // preview's encoded type.
            var preview = context as IDeviceApplicationPreview;
            if (preview != null)
            {
                encodedType = preview.EncodedType;
            }

            return encodedType;
        }
        public static IDescriptionManager DescriptionManager
        {
            get
            {
                // The service is resolved on the first call and reused after that.
                return descriptionManager ?? (descriptionManager = SystemManager.GetService<IDescriptionManager>());
            }
        }
    }
}
