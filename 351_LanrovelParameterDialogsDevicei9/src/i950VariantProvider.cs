using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;


namespace Lanrovel.ParameterDialogs.Devicei900 {
    /// <summary>
    ///     Provides the variant of the controller, determined from its device description.
    /// </summary>
    public static class i950VariantProvider {
        /// <summary>
        /// Falls back to the standard i950 variant whenever the type cannot be read, so a missing
        /// service, description or identity never throws here.
        /// </summary>
        public static Variant GetVariant(IDevice device) {
            var type = SystemManager.GetService<IDescriptionManager>()?.GetDescription(device)?.Identity
                ?.EncodedType;
            // The StartsWith check is culture-sensitive because no StringComparison is passed.
            if (!string.IsNullOrEmpty(type) && type.StartsWith("1902")) {
                return Variant.i950DC;
            }

            return Variant.i950;
        }
    }
    
}
