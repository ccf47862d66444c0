using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Engineering.DeviceI750.Strategies
{
    /// <summary>
    /// Classifies a device or application preview as i750, or one of its safety variants, by
    /// matching fixed prefixes against its encoded type code. The checks are case-insensitive and
    /// look only at the start of the code.
    /// </summary>
    public static class I750EncodedTypeEquator
    {
        /// <summary>
        /// Filled on first use by the DescriptionManager property. It is static, so every caller
        /// shares the first service instance resolved.
        /// </summary>
        private static IDescriptionManager descriptionManager;

        /// <summary>
        /// The encoded type prefix for i750.
        /// </summary>
        private const string EncodedTypePrefixForI750 = "690750";

        /// <summary>
        /// The encoded type prefix for i750 advanced safety.
        /// </summary>
        private const string EncodedTypePrefixForI750AdvancedSafety = "69075005";

        /// <summary>
        /// The encoded type prefix for i750 extended safety.
        /// </summary>
        private const string EncodedTypePrefixForI750ExtendedSafety = "69075003";

        /// <summary>
        /// Determines whether [is] [the specified context] is i750.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if [is] [the specified context] is i750; otherwise, <c>false</c>.</returns>
        public static bool IsI750(this object context)
        {
            string encodedType = GetEncodedType(context);
            if (string.IsNullOrEmpty(encodedType))
                return false;

            // Both safety prefixes begin with this one. Any code that IsI750AdvancedSafety or
            // IsI750ExtendedSafety accepts is therefore also accepted here.
            return encodedType.StartsWith(EncodedTypePrefixForI750, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Determines whether [is i750 advanced safety] [the specified context].
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if [is i750 advanced safety] [the specified context]; otherwise, <c>false</c>.</returns>
        public static bool IsI750AdvancedSafety(object context)
        {
            string encodedType = GetEncodedType(context);
            if (string.IsNullOrEmpty(encodedType))
                return false;

            return encodedType.StartsWith(EncodedTypePrefixForI750AdvancedSafety, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Determines whether [is i750 extended safety] [the specified context].
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if [is i750 extended safety] [the specified context]; otherwise, <c>false</c>.</returns>
        public static bool IsI750ExtendedSafety(object context)
        {
            string encodedType = GetEncodedType(context);
            if (string.IsNullOrEmpty(encodedType))
                return false;

            return encodedType.StartsWith(EncodedTypePrefixForI750ExtendedSafety, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Determines whether [is i750 safety] [the specified context].
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if [is i750 safety] [the specified context]; otherwise, <c>false</c>.</returns>
        public static bool IsI750Safety(object context)
        {
            // The non-short-circuit | always runs both checks, so GetEncodedType is evaluated
            // twice. The result is the same as with ||.
            return IsI750AdvancedSafety(context) | IsI750ExtendedSafety(context);
        }

        /// <summary>
        /// Gets the description manager.
        /// </summary>
        /// <value>The description manager.</value>
        public static IDescriptionManager DescriptionManager => descriptionManager ?? (descriptionManager = SystemManager.GetService<IDescriptionManager>());


        /// <summary>
        /// Gets the type of the encoded.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>System.String.</returns>
        private static string GetEncodedType(object context)
        {
            // A context that is neither an IDevice nor an IDeviceApplicationPreview gives null.
            // Every Is* check then returns false.
            IDevice device = context as IDevice;
            string encType = null;

            if (device != null)
            {
                IDeviceDescription description = DescriptionManager.GetDescription(device);
                if (description?.Identity != null)
                {
                    encType = description.Identity.EncodedType;
                }
            }

            // If the context implements both interfaces, the preview's encoded type wins because
            // it is assigned last.
            IDeviceApplicationPreview deviceApplicationPreview = context as IDeviceApplicationPreview;

            if (deviceApplicationPreview != null)
            {
                encType = deviceApplicationPreview.EncodedType;
            }

            return encType;
        }
    }
}
