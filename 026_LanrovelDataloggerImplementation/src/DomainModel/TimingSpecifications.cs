/*
 * Holds the time base and sample rate of a datalogger data set and builds the list of time bases a
 * user may pick. Each setter raises its matching event only when the new value differs from the
 * stored one. The record data it exposes is a separate object that these setters never touch. The
 * clipboard text reads the sample rate from that record data, not from this object's own field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;

namespace Lanrovel.Datalogger.Implementation.Strategies.DomainModel
{
    /// <summary>
    /// Time base and sample rate of a datalogger data set; a change raises its event.
    /// </summary>
    public class TimingSpecifications : ITimingSpecifications
    {
        private readonly IRecordData currentRecordData = new RecordData();

        private double timeBaseMicroseconds;

        private double sampleRateMicroseconds;

        public event EventHandler<PropertyChangedEventArgs> SampleRateChanged;

        public event EventHandler<PropertyChangedEventArgs> TimeBaseChanged;

        public double TimeBaseMicroseconds
        {
            get
            {
                return this.timeBaseMicroseconds;
            }

            set
            {
                // Doubles are compared exactly: assigning the same value raises no event, while
                // any differing value raises one, however small the difference.
                if (this.timeBaseMicroseconds != value)
                {
                    this.timeBaseMicroseconds = value;
                    this.TimeBaseChanged?.Invoke(this, new PropertyChangedEventArgs(Property.TimeBase, value));
                }
            }
        }

        public double SampleRateMicroseconds
        {
            get
            {
                return this.sampleRateMicroseconds;
            }

            set
            {
                if (this.sampleRateMicroseconds != value)
                {
                    this.sampleRateMicroseconds = value;
                    this.SampleRateChanged?.Invoke(this, new PropertyChangedEventArgs(Property.SampleRate, value));
                }
            }
        }

        public IRecordData CurrentRecordData
        {
            get { return this.currentRecordData; }
        }

        public string GetClipboardData
        {
            get
            {
                // Microseconds divided by 1000 give milliseconds, so a recorded sample rate of
                // 2500 µs prints as 2.5, or as 2,5 in a culture that uses comma decimals.
                return Strings.TimeProperties + Environment.NewLine +
                       string.Format(CultureInfo.CurrentCulture, "{0} [ms]: {1}{2}", Strings.Abtastrate, Convert.ToString(this.CurrentRecordData.SampleRateMicroseconds / 1000, CultureInfo.CurrentCulture), Environment.NewLine);
            }
        }

        /// <summary>
        /// The time bases offered between the limits: the minimum, the 1-2-5 steps between, and the
        /// maximum floored to whole milliseconds.
        /// </summary>
        public double[] GetTimeBaseValidEntries(double timeBaseMinMicroseconds, double timeBaseMaxMicroseconds)
        {
            // The minimum always comes first. For example, with min 100 and max 5000, power 2 adds
            // 200 and 500 (100 is not above the minimum). Power 3 adds 1000 and 2000, while 5000
            // is not below the maximum. Power 4 ends the loop, 5000 is appended, and the result is
            // 100, 200, 500, 1000, 2000, 5000.
            var entries = new List<double> { timeBaseMinMicroseconds };
            double step = 0;
            // The loop condition is checked only after all three factors of a power. The last pass
            // therefore tests steps beyond the maximum, which then fail the range test and are
            // dropped.
            for (int power = 0; step <= timeBaseMaxMicroseconds; power++)
            {
                foreach (byte factor in new byte[] { 1, 2, 5 })
                {
                    step = factor * Math.Pow(10, power);
                    if (step > timeBaseMinMicroseconds && step < timeBaseMaxMicroseconds)
                    {
                        entries.Add(step);
                    }
                }
            }

            // Runs when the maximum was not added as a step. The appended value is the maximum
            // rounded down to a multiple of 1000, so a maximum of 4500 appends 4000.
            if (entries[entries.Count - 1] < timeBaseMaxMicroseconds)
            {
                entries.Add(Math.Floor(timeBaseMaxMicroseconds / 1000) * 1000);
            }

            return entries.ToArray();
        }
    }
}
