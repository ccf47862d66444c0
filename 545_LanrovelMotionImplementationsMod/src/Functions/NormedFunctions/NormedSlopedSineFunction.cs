using System;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;

namespace Lanrovel.Motion.Implementations.Model.Functions.NormedFunctions
{
    /// <summary>
    /// Implementation of a normed sloped sine function trajectory.
    /// </summary>
    public class NormedSlopedSineFunction : INormedSlopedSineFunction
    {
        #region INormedFunction implementation

        /// <summary>
        /// Gets or sets the number factory.
        /// </summary>
        /// <value>
        /// The number factory.
        /// </value>
        public INumberSet NumberFactory { get; set; }
        /// <summary>
        /// Evaluates the normed function for the specified x value.
        /// </summary>
        /// <param name="degree">The derivation degree.</param>
        /// <param name="x">The x value. Legal range: 0.0 &lt;= x &lt;= 1.0</param>
        /// <returns>
        /// The normed function value.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if x is out of its legal range.</exception>
        public INumber Evaluate(byte degree, INumber x)
        {
            // Both bounds are inclusive, so exactly 0 and exactly 1 are accepted. Minimum, Maximum
            // and the condition properties rely on this when they evaluate at the ends.
            if (x.IsLessThan(NumberFactory.CreateNumber(0L)) || x.IsGreaterThan(NumberFactory.CreateNumber(1L)))
            { throw new ArgumentOutOfRangeException("x", x, "x must be between zero and one!"); }

            #region function

            // Position rises from 0 to 1 over the interval. For example, at x = 0.5 the sine term
            // sin(π) is 0, so y0 = 0.5.
            if (degree == 0)
            {
                ///y0(x) = x - sin(2 π x)/(2 π)

                INumber n = this.NumberFactory.CreateNumber(2L);
                n = n.Mul(x);
                n = n.Mul(Math.PI);
                n = n.Sin();
                n = n.Div(Math.PI);
                n = n.Div(this.NumberFactory.CreateNumber(2L));

                INumber d0 = this.NumberFactory.CreateNumber(x);
                d0 = d0.Sub(n);
                return this.NumberFactory.CreateNumber(d0);
            }
            // Velocity is 0 at both ends because cos(0) = cos(2π) = 1, and it peaks at 2 at x =
            // 0.5.
            if (degree == 1)
            {
                ///y1(x) = 1 - cos(2 π x)
                ///n =  2 π x → n' = 2 π

                INumber n = this.NumberFactory.CreateNumber(2L).Mul(x).Mul(Math.PI);
                n = n.Cos();

                INumber d1 = this.NumberFactory.CreateNumber(1L);
                d1 = d1.Sub(n);
                return this.NumberFactory.CreateNumber(d1);
            }
            // Acceleration is 0 at x = 0, 0.5 and 1. It is +2π at x = 0.25 and −2π at x = 0.75.
            if (degree == 2)
            {
                ///y2(x) = 2 π * sin(2 π x)
                ///n = 2 π x → n' = 2 π 

                INumber n = this.NumberFactory.CreateNumber(2L).Mul(x).Mul(Math.PI);
                n = n.Sin();
                n = n.Mul(this.NumberFactory.CreateNumber(2L)).Mul(Math.PI);
                return this.NumberFactory.CreateNumber(n);
            }
            // Jerk is 4π² at both ends and −4π² at the midpoint, which is the only degree with
            // non-zero start and end values.
            if (degree == 3)
            {
                ///y3(x) = 4 * π² * cos(2 * π * x)

                INumber four = this.NumberFactory.CreateNumber(2L);
                // The result is 2πx, the same argument as in the lower degrees. The multiplication
                // order does not change it.
                INumber n = four.Mul(Math.PI).Mul(x);
                n = n.Cos();
                // Multiplying 2 by itself gives 4, and with π² this forms the 4π² amplitude of the
                // jerk.
                return four.Mul(four).Mul(Math.PI * Math.PI).Mul(n);

            }
            #endregion
            // Any degree above MaximumDegree yields zero rather than an exception.
            return this.NumberFactory.CreateNumber(0);
        }

        /// <summary>
        /// Gets the maximum derivation degree of the normed slope sine function.
        /// </summary>
        /// <returns>
        /// The maximum derivation degree.
        /// </returns>
        public byte MaximumDegree => 3;

        /// <summary>
        /// Gets the minimum value of the function for the specified kinematic property.
        /// </summary>
        /// <param name="degree">The kinematic parameter (see self).</param>
        /// <returns>
        /// The minimum possible value of the specified kinematic parameter. Depending on the degree and length, this function may return any of: Velocity, Acceleration, Jerk, SnapYank, CrackJounce, etc.
        /// </returns>
        public INumber Minimum(byte degree)
        {
            // The ends, the quarter points and the midpoint are sampled. For degree 1 this gives 0 at both ends
            // and 2 at x = 0.5, so the minimum is 0. For degree 3 it gives 4π² ≈ 39.48 at both
            // ends and −4π² at the midpoint.
            var x0 = this.Evaluate(degree, this.NumberFactory.CreateNumber(0));
            var x1 = this.Evaluate(degree, this.NumberFactory.CreateNumber(1));
            var x2 = this.Evaluate(degree, this.NumberFactory.CreateNumber(1).Div(2));
            var x3 = this.Evaluate(degree, this.NumberFactory.CreateNumber(1).Div(4));
            var x4 = this.Evaluate(degree, this.NumberFactory.CreateNumber(3).Div(4));
            var xs = new[] { x0, x1, x2, x3, x4 };
            return xs.Min();
        }

        /// <summary>
        /// Gets the maximum value of the function for the specified kinematic property.
        /// </summary>
        /// <param name="degree">The kinematic parameter (see self).</param>
        /// <returns>
        /// The maximum possible value of the specified kinematic parameter. Depending on the degree and length, this function may return any of: Velocity, Acceleration, Jerk, SnapYank, CrackJounce, etc.
        /// </returns>
        public INumber Maximum(byte degree)
        {
            // Uses the same five samples as Minimum. For degree 1 the maximum is 2 at x = 0.5,
            // and for degree 3 it is 4π² at x = 0 and x = 1.
            var x0 = this.Evaluate(degree, this.NumberFactory.CreateNumber(0));
            var x1 = this.Evaluate(degree, this.NumberFactory.CreateNumber(1));
            var x2 = this.Evaluate(degree, this.NumberFactory.CreateNumber(1).Div(2));
            var x3 = this.Evaluate(degree, this.NumberFactory.CreateNumber(1).Div(4));
            var x4 = this.Evaluate(degree, this.NumberFactory.CreateNumber(3).Div(4));
            var xs = new[] { x0, x1, x2, x3, x4 };
            return xs.Max();
        }

        /// <summary>
        /// Gets all minimum points of the function.
        /// </summary>
        /// <param name="degree">The kinematic parameter, for which the min point is searched.</param>
        public ExtremumPoint[] GetAllMinimumPoints(byte degree)
        {
            if (degree == 2)
            {
                // The point's x value is 3/4, where the acceleration term sin(2πx) reaches −1.
                return new ExtremumPoint[]
                {
                new ExtremumPoint2(
                        NumberFactory.CreateNumber(3).Div(4),
                        this.Evaluate(2,NumberFactory.CreateNumber(3).Div(4)))
                };
            }
            if (degree == 3)
            {
                // The point's x value is 1/2, where cos(2πx) reaches −1.
                return new ExtremumPoint[]
                {
                new ExtremumPoint2(
                        NumberFactory.CreateNumber(1).Div(2),
                        this.Evaluate(3,NumberFactory.CreateNumber(1).Div(2)))
                };
            }
            // Degrees 0 and 1 report no minimum points here, and neither does any degree above 3.
            return new ExtremumPoint[0];
        }

        /// <summary>
        /// Gets all maximum points of the function.
        /// </summary>
        /// <param name="degree">The kinematic parameter, for which the max point is searched.</param>
        public ExtremumPoint[] GetAllMaximumPoints(byte degree)
        {
            // Velocity has a single interior maximum at x = 1/2, with value 2.
            if (degree == 1)
            {
                return new ExtremumPoint[]
                {
                new ExtremumPoint2(
                        NumberFactory.CreateNumber(1).Div(2),
                        this.Evaluate(1,NumberFactory.CreateNumber(1).Div(2)))
                };
            }
            if (degree == 2)
            {
                // The point's x value is 1/4, where sin(2πx) reaches +1.
                return new ExtremumPoint[]
                {
                new ExtremumPoint2(
                        NumberFactory.CreateNumber(1).Div(4),
                        this.Evaluate(2,NumberFactory.CreateNumber(1).Div(4)))
                };
            }
            // Only degrees 1 and 2 report maximum points. Every other degree gets an empty array.
            return new ExtremumPoint[0];
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public INormedFunction Clone()
        {
            // The copy shares the same NumberFactory instance as this object.
            return new NormedSlopedSineFunction() { NumberFactory = NumberFactory };
        }

        #endregion

        public bool IsVelocityStartConditionAdjustable => true;
        public INumber VelocityStartCondition
        {
            // This evaluates to 0, since 1 − cos(0) = 0.
            get => Evaluate(1, NumberFactory.CreateNumber(0));
            // Assigned values are discarded, so the getter always reports the value fixed by the
            // curve.
            set { }
        }
        public bool IsVelocityEndConditionAdjustable => true;
        public INumber VelocityEndCondition
        {
            // This evaluates to 0, since 1 − cos(2π) = 0.
            get => Evaluate(1, NumberFactory.CreateNumber(1));
            set { }
        }

        public bool IsAccelerationStartConditionAdjustable => true;
        public INumber AccelerationStartCondition
        {
            // This evaluates to 0, because sin(0) = 0.
            get => Evaluate(2, NumberFactory.CreateNumber(0));
            set { }
        }
        public bool IsAccelerationEndConditionAdjustable => true;
        public INumber AccelerationEndCondition
        {
            // This evaluates to 0 up to floating-point rounding of sin(2π).
            get => Evaluate(2, NumberFactory.CreateNumber(1));
            set { }
        }

        public bool IsJerkStartConditionAdjustable => true;
        public INumber JerkStartCondition
        {
            // This evaluates to 4π² ≈ 39.48.
            get => Evaluate(3, NumberFactory.CreateNumber(0));
            set { }
        }
        public bool IsJerkEndConditionAdjustable => true;
        public INumber JerkEndCondition
        {
            // This evaluates to 4π², because cos(2π) = 1.
            get => Evaluate(3, NumberFactory.CreateNumber(1));
            set { }
        }
    }
}
