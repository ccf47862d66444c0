/*
 * Holds a whole-number percentage kept between 0 and 100, clamping out-of-range input rather than
 * rejecting it.
 */
using System;

namespace Lanrovel.Engineering.Infrastructure.ProgressNotification
{
    public class Percentage
    {
        private int value;

        public Percentage(int value)
        {
            Value = value;
        }

        public Percentage(double value)
        {
            // Rounds to the nearest integer, with halves going to even (2.5 gives 2), before
            // clamping.
            Value = Convert.ToInt32(value);
        }

        public int Value
        {
            get => value;
            // For example, -5 stores 0 and 150 stores 100.
            set
            {
                if (value < 0)
                {
                    this.value = 0;
                    return;
                }

                if (value > 100)
                {
                    this.value = 100;
                    return;
                }

                this.value = value;
            }
        }
    }
}
