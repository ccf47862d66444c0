namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{
    using System;

    /// <summary>
    /// Provides fraction handling (editing, canceling, etc.).
    /// </summary>
    public class Fraction
    {
        /// <summary>
        /// Kept in lowest terms only after Cancel; the constructor stores both values unreduced.
        /// </summary>
        private UInt64 num; // numerator
        private UInt64 denom; // denominator

        /// <summary>
        /// Initializes a new instance of the <see cref="Fraction"/> class.
        /// </summary>
        /// <param name="num">The numerator.</param>
        /// <param name="denom">The denominator.</param>
        public Fraction(UInt64 num, UInt64 denom)
        {
            this.num = num;
            this.denom = denom;
        }

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        public void Cancel()
        {
            // A zero denominator leaves the fraction unchanged, so 0/0 never reaches the division
            // by a zero divisor.
            if (denom == 0)
            {
                return;
            }

            // Example: 6/4 has divisor 2 and becomes 3/2. A zero numerator over d becomes 0/1.
            UInt64 ggt = ggT(num, denom);
            num /= ggt;
            denom /= ggt;
        }

        /// <summary>
        /// Gets the numerator of this fraction.
        /// </summary>
        /// <value>The numerator.</value>
        public UInt64 Numerator
        {
            get
            {
                return num;
            }
        }

        /// <summary>
        /// Gets the denominator of this fraction.
        /// </summary>
        /// <value>The denorminator.</value>
        public UInt64 Denorminator
        {
            get
            {
                return denom;
            }
        }

        /// <summary>
        /// Euclid's algorithm: recurses on (b, a mod b) until b is zero.
        /// </summary>
        private UInt64 ggT(UInt64 a, UInt64 b)
        {
            if (b == 0)
            {
                return a;
            }

            return ggT(b, a % b);
        }

        private UInt64 kgV(UInt64 a, UInt64 b)
        {
            return a / ggT(a, b) * b;
        }
    }
}
