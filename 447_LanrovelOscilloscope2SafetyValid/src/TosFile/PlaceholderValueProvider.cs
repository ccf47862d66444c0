/*
 * Gives subclasses helpers that read a numeric safety parameter from SafetyParameterValueStorage,
 * by index and subindex or by address, and rewrap it through Toolbase as a double number. Each
 * subclass supplies GetResolvedValue.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.SafetyValidation.TosFile
{
    public abstract class PlaceholderValueProvider
    {
        protected IToolBase Toolbase { get; set; }
        protected ISafetyParameterValueStorage SafetyParameterValueStorage { get; set; }

        /// <summary>
        /// This class never assigns either property, so subclasses must set both before either
        /// helper runs.
        /// </summary>
        protected Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data.INumber ReadParamValueInDoubleNumberFormat(int index, int subIndex)
        {
            var num = SafetyParameterValueStorage.ReadParameterNumericValue(
                Toolbase.ModelFactory.CreateAddress<IIndexAddress>(index, subIndex));

            return Toolbase.CreateNumber(num.ToDouble());
        }

        protected Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data.INumber ReadParamValueInDoubleNumberFormat(IAddress address)
        {
            var num = SafetyParameterValueStorage.ReadParameterNumericValue(address);
            return Toolbase.CreateNumber(num.ToDouble());
        }

        internal abstract string GetResolvedValue(string placeholder);
        
    }
}
