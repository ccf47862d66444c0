/*
 * Signal source addressed by a variable, created with limits spanning its number set's whole range
 * and an empty unit.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// A signal source addressed by a variable; its default scaling spans the whole number set.
    /// </summary>
    internal class VariableSignalSource : ScalableSignalSource, IVariableSignalSource
    {
        /// <summary>
        /// numberSet must not be null, since its MinValue and MaxValue are read while calling the
        /// base constructor.
        /// </summary>
        public VariableSignalSource(string name, INumberSet numberSet, IVariableAddress address)
            : base(name, numberSet, address, numberSet.MinValue, numberSet.MaxValue, string.Empty)
        {
        }

        public override ISignalSource Clone()
        {
            // The constructor sets default limits again, so the current limits and unit are copied
            // over them afterwards; number set and address are shared, not copied.
            return new VariableSignalSource(Name, NumberSet, (IVariableAddress)Address)
            {
                Parent = Parent,
                LowerLimit = LowerLimit,
                UpperLimit = UpperLimit,
                Unit = Unit
            };
        }
    }
}
