using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Tool.i700.Device
{
    #region Usings

    #endregion

    /// <summary>
    /// A recorded value with its quality.
    /// </summary>
    internal class RecordedValue : IRecordedValue
    {
        #region Properties

        /// <summary>The value.</summary>
        public INumber Value { get; set; }

        /// <summary>The quality.</summary>
        public int Quality { get; set; }

        #endregion
    }
}
