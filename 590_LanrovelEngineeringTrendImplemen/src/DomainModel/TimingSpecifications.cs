/*
 * Keeps the time base and sample rate, raising a change event each time either is set to a new
 * value, and also supplies the selectable time base steps and a clipboard text.
 * GetTimeBaseValidEntries walks powers of ten. It keeps the 1, 2 and 5 multiples lying strictly
 * between the given limits, with the minimum first and a rounded maximum last. The clipboard text
 * reads the sample rate from the separate RecordData object, not from the event-raising property.
 */
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
using System;
using System.Globalization;
using System.Text;
using Lanrovel.Engineering.DataLogger.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using Lanrovel.Engineering.Trend.Implementation.Strategies;

namespace Lanrovel.Engineering.Trend.Implementation.DomainModel
{
    public class TimingSpecifications : ITimingSpecifications, IClipboardData
    {
        /// <summary>
        /// Separate from the two properties below: setting SampleRateMicroseconds does not update
        /// this object, and the clipboard text reads only this one.
        /// </summary>
        private IRecordData currentRecordData = new RecordData();

        public event EventHandler<PropertyChangedEventArgs> SampleRateChanged;

        public event EventHandler<PropertyChangedEventArgs> TimeBaseChanged;

        private double timeBaseMicroseconds;

        public double TimeBaseMicroseconds { 
            get { return timeBaseMicroseconds; }
                 
            set
            {
                // Assigning the current value returns early, so TimeBaseChanged handlers run only
                // on a real change; the test is exact double equality.
                if (timeBaseMicroseconds == value) return;

                timeBaseMicroseconds = value;

                if (TimeBaseChanged != null)
                {
                    TimeBaseChanged(this, new PropertyChangedEventArgs(Property.TimeBase, timeBaseMicroseconds));
                }

            }
        }

        private double sampleRateMicroseconds;

        public double SampleRateMicroseconds { 
            get { return sampleRateMicroseconds; }
            set
            {
               // Same early return as the time base: no SampleRateChanged event unless the value
               // differs.
               if (sampleRateMicroseconds == value) return;

                sampleRateMicroseconds = value;

                if (SampleRateChanged != null)
                {
                    SampleRateChanged(this, new PropertyChangedEventArgs(Property.SampleRate, sampleRateMicroseconds)); 
                }

            }
        }

        public IRecordData CurrentRecordData => currentRecordData;

        #region overridden Methods
        /// <summary>
        /// Returns the minimum first, then each 1, 2 and 5 times a power of ten (from 10^0 up)
        /// strictly between min and max, then the maximum rounded down to whole thousands. Example:
        /// min 100, max 2000 gives 100, then 200 and 500 at power 2, and 1000 at power 3, where
        /// 2000 fails the strict test. The loop ends because 5000 exceeds 2000, and since the last
        /// entry 1000 is below 2000, 2000 is appended.
        /// </summary>
        public double[] GetTimeBaseValidEntries(double timeBaseMinMicroseconds, double timeBaseMaxMicroseconds)
        {

            int power = 0;

            double temp = 0;

            int count = 0;

            double[] timeBasePropertyData = new double[1];

            const byte one = 1;

            const byte two = 2;

            const byte five = 5;

            bool loop = false;

            count = 0;

            //minimum value first
            timeBasePropertyData[count] = timeBaseMinMicroseconds;

            count = 1;

            power = 0;

            do
            {
                temp = one * Math.Pow(10, power);

                if (temp > timeBaseMinMicroseconds && temp < timeBaseMaxMicroseconds)
                {
                    Array.Resize(ref timeBasePropertyData, count + 1);

                    timeBasePropertyData[count] = temp;

                    count++;
                }

                temp = two * Math.Pow(10, power);

                if (temp > timeBaseMinMicroseconds && temp < timeBaseMaxMicroseconds)
                {
                    Array.Resize(ref timeBasePropertyData, count + 1);

                    timeBasePropertyData[count] = temp;

                    count++;
                }

                temp = five * Math.Pow(10, power);

                if (temp > timeBaseMinMicroseconds && temp < timeBaseMaxMicroseconds)
                {
                    Array.Resize(ref timeBasePropertyData, count + 1);

                    timeBasePropertyData[count] = temp;

                    count++;
                }

                power++;

                // While the decade's 5 multiple is still at or under the maximum, higher decades
                // may hold entries; continue re-tests the loop condition, which is still false, so
                // the next power is tried.
                if (temp <= timeBaseMaxMicroseconds) continue;

                //maximum value
                int tempCount = timeBasePropertyData.Length;

                if (tempCount > 0 && timeBasePropertyData[tempCount - 1] < timeBaseMaxMicroseconds)
                {
                    Array.Resize(ref timeBasePropertyData, tempCount + 1);

                    // Convert.ToInt64 rounds to nearest, so a quotient rounded up is lowered by
                    // one to give the floor: max 2600 gives 2.6, which rounds to 3 and is lowered
                    // to 2, so 2000 is appended.
                    long quotient = Convert.ToInt64(timeBaseMaxMicroseconds / 1000);

                    if (quotient > timeBaseMaxMicroseconds / 1000)
                    {
                        quotient--;
                    }

                    timeBasePropertyData[tempCount] = Convert.ToDouble(quotient) * 1000;
                }
                loop = true;
            }
            while (!loop);

            return timeBasePropertyData;
        }

        #endregion

        #region IClipboardData implementation
        public string GetClipboardData
        {
            get
            {
                StringBuilder clipboardText = new StringBuilder("");

                clipboardText.Append(Strings.TimeProperties);
                clipboardText.Append(Environment.NewLine);

                clipboardText.Append(string.Format(CultureInfo.CurrentCulture, "{0} [ms]: {1}{2}", Strings.Abtastrate, Convert.ToString((CurrentRecordData.SampleRateMicroseconds/1000), CultureInfo.CurrentCulture), Environment.NewLine));

                return clipboardText.ToString();
            }
        }
        #endregion

    }
}
