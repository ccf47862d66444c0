/*
 * Timing settings in microseconds, with change events for sample rate and time base, a current
 * record through CurrentRecordData and clipboard text.
 */
using System;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;

namespace Lanrovel.Engineering.DataLogger.Contracts.Model.Specification
{
    public interface ITimingSpecifications : IClipboardData
    {
        event EventHandler<PropertyChangedEventArgs> SampleRateChanged;
        event EventHandler<PropertyChangedEventArgs> TimeBaseChanged;
        double TimeBaseMicroseconds { get; set; }
        double SampleRateMicroseconds { get; set; }
        IRecordData CurrentRecordData { get; }
        /// <summary>
        /// Takes a minimum and maximum time base in microseconds and returns an array of doubles.
        /// </summary>
        double[] GetTimeBaseValidEntries(double timeBaseMinMicroseconds, double timeBaseMaxMicroseconds);
    }
}
