/*
 * A time base and sample rate, both in microseconds as doubles.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Model.Application
{
    public interface IRecordData
    {
        double TimeBaseMicroseconds { get; set; }
        double SampleRateMicroseconds { get; set; }
    }
}
