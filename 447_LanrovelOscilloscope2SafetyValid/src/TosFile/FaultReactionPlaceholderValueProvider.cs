/*
 * Resolves thirteen placeholders to the text form of a numeric safety parameter, each tied to one
 * fixed index/sub-index address. Every case builds its address through the model factory on each
 * call, passes it straight to ReadParameterNumericValue on the storage, and calls ToString on the
 * result. Unlike the visibility providers, there is no null-address or HasParameter check here. A
 * missing parameter is therefore handled however the storage's read method handles it.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.SafetyValidation.TosFile
{
    internal class FaultReactionPlaceholderValueProvider : PlaceholderValueProvider
    {
        internal FaultReactionPlaceholderValueProvider(IToolBase toolBase, ISafetyParameterValueStorage safetyParameterValueStorage)
        {
            Toolbase = toolBase;
            SafetyParameterValueStorage = safetyParameterValueStorage;
        }

        internal override string GetResolvedValue(string placeholder)
        {
            switch (placeholder)
            {
                // The four fr_sls entries share index 10437 and take sub-indices 1 to 4 in order.
                // The fr_slp entries below follow the same pattern with index 10452.
                case "fr_sls1":
                    return SafetyParameterValueStorage.ReadParameterNumericValue(Toolbase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10437, 1 })).ToString();
                case "fr_sls2":
                    return SafetyParameterValueStorage.ReadParameterNumericValue(Toolbase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10437, 2 })).ToString();
                case "fr_sls3":
                    return SafetyParameterValueStorage.ReadParameterNumericValue(Toolbase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10437, 3 })).ToString();
                case "fr_sls4":
                    return SafetyParameterValueStorage.ReadParameterNumericValue(Toolbase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10437, 4 })).ToString();
                case "fr_sms":
                    return SafetyParameterValueStorage.ReadParameterNumericValue(Toolbase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10416, 2 })).ToString();
                case "fr_sdi":
                    return SafetyParameterValueStorage.ReadParameterNumericValue(Toolbase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10426, 4 })).ToString();
                case "fr_sli_std":
                    // Index 10442 is also read by the channel deactivation provider, which uses
                    // sub-index 3 for sli_sop_vis visibility.
                    return SafetyParameterValueStorage.ReadParameterNumericValue(Toolbase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10442, 2 })).ToString();
                case "fr_sli_spcl":
                    return SafetyParameterValueStorage.ReadParameterNumericValue(Toolbase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10409, 1 })).ToString();
                case "fr_slp1":
                    return SafetyParameterValueStorage.ReadParameterNumericValue(Toolbase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10452, 1 })).ToString();
                case "fr_slp2":
                    return SafetyParameterValueStorage.ReadParameterNumericValue(Toolbase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10452, 2 })).ToString();
                case "fr_slp3":
                    return SafetyParameterValueStorage.ReadParameterNumericValue(Toolbase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10452, 3 })).ToString();
                case "fr_slp4":
                    return SafetyParameterValueStorage.ReadParameterNumericValue(Toolbase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10452, 4 })).ToString();
                case "fr_pdss":
                    // Index 10462 is shared with off_pdss_pos in the offset provider, which reads
                    // sub-index 2.
                    return SafetyParameterValueStorage.ReadParameterNumericValue(Toolbase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10462, 11 })).ToString();
                default:
                    // Any name outside the thirteen above, including a null placeholder, throws
                    // PlaceholderResolutionException carrying the rejected name instead of
                    // returning an empty string.
                    throw new PlaceholderResolutionException("Invalid Placeholder", placeholder);
            }
        }
    }
}
