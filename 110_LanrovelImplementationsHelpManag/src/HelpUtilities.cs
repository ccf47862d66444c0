/*
 * Holds static helpers that turn parameters into topic ids, and devices or modules into encoded
 * types through the description manager.
 */
using System.Globalization;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.HelpManager.Utilities
{
    internal static class HelpUtilities
    {
        /// <summary>
        /// Gets the TOpicId from parameter
        /// </summary>
        /// <param name="parameter">parameter information</param>
        /// <returns>topic id</returns>
        public static int GetTopicIdFromParameter(IParameter parameter)
        {
            // An index parameter's TId text wins over its index: TId "120" gives 120, and an empty
            // TId with Index 5 gives 5. A non-numeric TId makes int.Parse throw FormatException.
            var indexParameter = parameter as IIndexParameter;
            if (indexParameter != null)
            {
                if (!string.IsNullOrEmpty(indexParameter.TId))
                {
                    return int.Parse(indexParameter.TId, CultureInfo.InvariantCulture);
                }

                return indexParameter.Index;
            }

            var codeParameter = parameter as ICodeParameter;
            if (codeParameter != null)
            {
                return codeParameter.Code;
            }

            // Parameters of any other kind give topic id 0.
            return 0;
        }

        /// <summary>
        /// Service and description results are dereferenced without null checks.
        /// </summary>
        public static string GetEncodedType(IDevice device)
        {
            return SystemManager.GetService<IDescriptionManager>().GetDescription(device).Identity.EncodedType;
        }

        public static string GetEncodedType(IDeviceModule deviceModule)
        {
            return SystemManager.GetService<IDescriptionManager>().GetDescription(deviceModule).Identity.EncodedType;
        }
    }
}
