/*
 * Turns three visibility placeholders into the text "true" or "false" based on safety parameter
 * values. The constructor stores the tool base and value storage in inherited members that every
 * lookup dereferences, so both must be set before GetResolvedValue is called. Each lookup builds
 * an index/sub-index address through the model factory and checks that the device adapter reports
 * the parameter. It then reads the parameter's numeric value from the storage and answers "true"
 * only when that value passes IsGreaterThan(0).
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.SafetyValidation.TosFile
{
    internal class ChannelDeactivationPlaceholderValueProvider : PlaceholderValueProvider
    {
        internal ChannelDeactivationPlaceholderValueProvider(IToolBase toolBase, ISafetyParameterValueStorage safetyParameterValueStorage)
        {
            Toolbase = toolBase;
            SafetyParameterValueStorage = safetyParameterValueStorage;
        }

        internal override string GetResolvedValue(string placeholder)
        {
            // Matching is exact and case-sensitive. Any other placeholder, including null,
            // resolves to an empty string rather than an error.
            switch (placeholder)
            {
                case "sli_sop_vis":
                    return this.GetSliSopVisibilityValue();
                case "ssx_ramp_vis":
                    return this.GetSsxRampVisibilityValue();
                case "ais_vis":
                    return this.GetAisVisibilityValue();
                default:
                    return string.Empty;
            }
        }

        private string GetSliSopVisibilityValue()
        {
            var marksVisibility = "false";
            var addressOfSli = Toolbase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10442, 3 });
            // A null address and a parameter the device does not have both yield "false", so the
            // storage is never queried for an absent parameter.
            if (addressOfSli == null || Toolbase.DeviceFacade.DeviceAdapter.HasParameter(addressOfSli) == false)
            {
                return marksVisibility;
            }

            var sliParameterValue = SafetyParameterValueStorage.GetNumericValue(addressOfSli);

            // A null stored value counts as hidden, just like an absent parameter.
            if (sliParameterValue == null || sliParameterValue.IsGreaterThan(0) == false)
            {
                return marksVisibility;
            }

            return "true";
        }

        private string GetSsxRampVisibilityValue()
        {
            var marksVisibility = "false";
            // Follows the same three-step check as GetSliSopVisibilityValue and differs only in
            // the address, 10388/2.
            var addressOfSsxRamp = Toolbase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10388, 2 });
            if (addressOfSsxRamp == null || Toolbase.DeviceFacade.DeviceAdapter.HasParameter(addressOfSsxRamp) == false)
            {
                return marksVisibility;
            }

            var ssxRampParameterValue = SafetyParameterValueStorage.GetNumericValue(addressOfSsxRamp);
            if (ssxRampParameterValue == null || ssxRampParameterValue.IsGreaterThan(0) == false) return marksVisibility;
            return "true";
        }

        private string GetAisVisibilityValue()
        {
            var marksVisibility = "false";
            // Same check again, against address 8488/0, for the ais_vis placeholder.
            var addressOfAis = Toolbase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 8488, 0 });
            if (addressOfAis == null || Toolbase.DeviceFacade.DeviceAdapter.HasParameter(addressOfAis) == false)
            {
                return marksVisibility;
            }

            var aisParameterValue = SafetyParameterValueStorage.GetNumericValue(addressOfAis);
            if (aisParameterValue == null || aisParameterValue.IsGreaterThan(0) == false) return marksVisibility;

            return "true";
        }
    }
}
