using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Tool.i500.Device
{
    /// <summary>
    /// Represents a recorded value of the i500 together with its quality.
    /// </summary>
    class RecordedValue : IRecordedValue
    {
        /// <summary>
        /// Constructor with Value 
        /// </summary>
        public RecordedValue(INumber value, int quality)
        {
            // The reference is stored as given, with no null check and no copy, so changes made
            // through the caller's INumber show up here.
            this.Value = value;
            // Quality is kept as any int; this class applies no range or meaning to it.
            this.Quality = quality;
        }
        
        /// <summary>
        /// Value 
        /// </summary>
        public INumber Value { get; set; } 

        /// <summary>
        /// Quality 
        /// </summary>
        public int Quality { get; set; }
        
    }
}
