/*
 * Supplies resolvers with two ways to read a stored parameter by index and subindex, as a
 * double-backed number or as rounded text. Subclasses set Toolbase and SafetyParameterValueStorage
 * before either read is used.
 */
using System;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyHint
{
    internal abstract class PlaceholderResolverBase
    {
        protected IToolBase Toolbase { get; set; }
        protected ISafetyParameterValueStorage SafetyParameterValueStorage { get; set; }

        /// <summary>
        /// Rebuilds the value from its double, so all later arithmetic runs at double precision.
        /// </summary>
        protected INumber ReadParamValueDoubleNumberFormat(int index, int subIndex)
        {
            INumber valueFromGrid = SafetyParameterValueStorage.ReadParameterNumericValue(
                Toolbase.ModelFactory.CreateAddress<IIndexAddress>(index, subIndex));
            return Toolbase.CreateNumber(valueFromGrid.ToDouble());
        }

        /// <summary>
        /// Math.Round uses banker's rounding to four places, and the default ToString drops
        /// trailing zeros, e.g. 2.50 prints "2.5".
        /// </summary>
        protected string ReadParamValueInStringFormat(int index, int subIndex)
        {
            return
                Math.Round(
                    SafetyParameterValueStorage.ReadParameterNumericValue(
                        Toolbase.ModelFactory.CreateAddress<IIndexAddress>(index, subIndex)).ToDouble(), 4)
                    .ToString();
        }

        /// <summary>
        /// Returns the text for one placeholder token.
        /// </summary>
        internal abstract string GetResolvedValue(string placeholder);
    }
}
