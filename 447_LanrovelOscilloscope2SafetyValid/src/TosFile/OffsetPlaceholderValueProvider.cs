/*
 * Resolves offset placeholders by reading a parameter at a fixed index/sub-index address and
 * returning the text of its value after Mul(-1) is applied. GetResolvedValue only selects the
 * address. GetOffsetValue builds the address through the model factory and reads it with the
 * ReadParamValueInDoubleNumberFormat helper.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.SafetyValidation.TosFile
{
    internal class OffsetPlaceholderValueProvider : PlaceholderValueProvider
    {

        internal OffsetPlaceholderValueProvider(IToolBase toolBase, ISafetyParameterValueStorage safetyParameterValueStorage)
        {
            Toolbase = toolBase;
            SafetyParameterValueStorage = safetyParameterValueStorage;
        }

        internal override string GetResolvedValue(string placeholder)
        {
            switch (placeholder)
            {
                case "off_shom_pos_shp": return this.GetOffsetValue(10370, 1);
                // Several names share one address. off_shom_pos_mh, off_shom_neg,
                // off_shom_neg_irsirl, off_sos, off_sli and off_sdi all read 10364/2, and off_sbc
                // and off_2_encoder_system both read 24676/0, so each group always resolves to the
                // same text.
                case "off_shom_pos_mh": return this.GetOffsetValue(10364, 2);
                case "off_shom_neg": return this.GetOffsetValue(10364, 2);
                case "off_shom_neg_irsirl": return this.GetOffsetValue(10364, 2);
                case "off_sca1": return this.GetOffsetValue(10456, 1);
                case "off_sca2": return this.GetOffsetValue(10456, 2);
                case "off_sca3": return this.GetOffsetValue(10456, 3);
                case "off_sca4": return this.GetOffsetValue(10456, 4);
                case "off_slp1": return this.GetOffsetValue(10450, 1);
                case "off_slp2": return this.GetOffsetValue(10450, 2);
                case "off_slp3": return this.GetOffsetValue(10450, 3);
                case "off_slp4": return this.GetOffsetValue(10450, 4);
                case "off_pdss_pos": return this.GetOffsetValue(10462, 2);
                case "off_sbc": return this.GetOffsetValue(24676, 0);
                case "off_2_encoder_system": return this.GetOffsetValue(24676, 0);
                case "off_sos": return this.GetOffsetValue(10364, 2);
                case "off_sli": return this.GetOffsetValue(10364, 2);
                case "off_sdi": return this.GetOffsetValue(10364, 2);
                default:
                    // Unlisted names throw PlaceholderResolutionException with the offending name.
                    throw new PlaceholderResolutionException("Invalid Placeholder", placeholder);
            }
        }

        private string GetOffsetValue(int index, int subIndex)
        {
            var address = Toolbase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { index, subIndex });
            // No null-address or HasParameter check is done before reading, so a missing parameter
            // surfaces however the read helper deals with it.
            var offsetValue = ReadParamValueInDoubleNumberFormat(address).Mul(-1);

            return offsetValue.ToString();
        }
    }
}
