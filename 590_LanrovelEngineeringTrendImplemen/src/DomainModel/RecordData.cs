/*
 * Holds a record's time base and sample rate, both in microseconds, as plain get/set values with
 * no checks or change events; TimingSpecifications creates one as its current record data.
 */
using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;

namespace Lanrovel.Engineering.Trend.Implementation.DomainModel
{
    public class RecordData : IRecordData
    {
        private double timeBaseMicroseconds;

        public double TimeBaseMicroseconds { get => timeBaseMicroseconds; set => timeBaseMicroseconds = value; }

        private double sampleRateMicroseconds;

        public double SampleRateMicroseconds { get => sampleRateMicroseconds; set => sampleRateMicroseconds = value; }

    }
}
