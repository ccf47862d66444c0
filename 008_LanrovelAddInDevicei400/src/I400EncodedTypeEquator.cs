/*
 * Decides whether a context is a device of this family by looking up its description and comparing
 * the start of its encoded type against two prefixes, ignoring case.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;
using System;

namespace Lanrovel.AddIn.Devicei400
{
    public static class I400EncodedTypeEquator
    {
        private static IDescriptionManager descriptionManager;
        private const string EncodedTypePrefixFori400 = "IOFW52";

        public static bool Isi400(object context)
        {
            // Non-device contexts, including null, and devices without a description both yield
            // false.
            IDevice _device = context as IDevice;

            if (_device == null)
            {
                return false;
            }

            var description = DescriptionManager.GetDescription(_device);


            if (description == null)
            {
                return false;
            }

            return description.Identity.EncodedType.StartsWith(EncodedTypePrefixFori400, StringComparison.OrdinalIgnoreCase) ||
                   description.Identity.EncodedType.StartsWith("i400", StringComparison.OrdinalIgnoreCase);
        }

        public static IDescriptionManager DescriptionManager
        {
            // Fetched from SystemManager on first use and kept in a static field for later calls.
            get { return descriptionManager ?? (descriptionManager = SystemManager.GetService<IDescriptionManager>()); }
        }
    }
}
