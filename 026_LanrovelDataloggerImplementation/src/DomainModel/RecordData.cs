using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;

namespace Lanrovel.Datalogger.Implementation.Strategies.DomainModel
{
    /// <summary>
    /// The timing of the current recording.
    /// </summary>
    public class RecordData : IRecordData
    {
        public double TimeBaseMicroseconds { get; set; }

        public double SampleRateMicroseconds { get; set; }
    }
}
