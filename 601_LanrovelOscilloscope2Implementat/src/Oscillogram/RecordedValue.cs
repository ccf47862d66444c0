using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// A recorded value within an oscillogram simply holds the value and the quality.
    /// </summary>
    internal sealed class RecordedValue : IRecordedValue
    {
        #region IRecordedValue implementation

        /// <summary>
        /// Gets the value.
        /// </summary>
        public INumber Value
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the quality.
        /// </summary>
        public int Quality
        {
            // Stored exactly as assigned; no range check is made here, so what a quality number
            // means is left to the code that reads it.
            get;
            set;
        }

        #endregion
    }
}
