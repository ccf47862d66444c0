/*
 * Resolves a placeholder to text taken from one device safety parameter, or to an empty string
 * when that parameter is unavailable; the placeholder argument itself is ignored.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.SafetyValidation.TosFile
{
    internal class SlsSHomPlaceholderValueProvider : PlaceholderValueProvider
    {
        internal SlsSHomPlaceholderValueProvider(IToolBase toolBase, ISafetyParameterValueStorage safetyParameterValueStorage)
        {
            Toolbase = toolBase;
            SafetyParameterValueStorage = safetyParameterValueStorage;
        }

        internal override string GetResolvedValue(string placeholder)
        {
            // The address is rebuilt on every call rather than cached.
            var sHomParameterIndexAddress = Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10370, 3);

            // A null address or a parameter the device lacks skips the storage read and yields
            // empty text.
            if (sHomParameterIndexAddress != null && Toolbase.DeviceFacade.DeviceAdapter.HasParameter(sHomParameterIndexAddress))
            {
                return SafetyParameterValueStorage.GetNumericValue(sHomParameterIndexAddress).Sub(3).ToString();
            }

            return string.Empty;
        }
    }
}
