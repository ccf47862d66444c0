using System;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;

namespace Lanrovel.Motion.Implementations.Model.Functions.NormedFunctions
{
    /// <summary>
    /// Normed simple sine function.
    /// </summary>
    public class NormedSimpleSineFunction : INormedSimpleSineFunction
    {
        private INumberSet _numberFactory;
        /// <summary>
        /// Returns reference to number factory.
        /// </summary>
        public INumberSet NumberFactory
        {
            get
            {
                return _numberFactory;
            }
            set
            {
                _numberFactory = value;
            }
        }

        /// <summary>
        /// Evaluates the function value at a specific point 0\<=\f$ i \f$\<=1.
        /// </summary>
        /// <remarks> The SimpleSine function is defined as follows:
        ///\f[ \frac{1-\cos\left(2\pi \cdot x\right)}{2} \f],
        /// <ul>
        /// Where x is a variable that is within the interval [0,1].
        /// </ul>
        /// </remarks>
        public INumber Evaluate(byte degree, INumber x)
        {
            // The bound is checked with INumber comparisons rather than a double conversion. Both
            // 0 and 1 are accepted.
            if (x.IsLessThan(0) ||
               x.IsGreaterThan(1))
            {
                throw new ArgumentOutOfRangeException(ExceptionStringRes.IParameterValueBeyondIntervalBound,
                    x, LibraryStringRes.UnitInterval);
            }

            // 2pi is taken from the factory as a named constant, so it carries the number type's
            // own precision. Each branch multiplies by it once for every chain-rule factor.
            var twoPi = NumberFactory.CreateNumber(NumberKind.TwoPi);

            if (degree == 0)
            {
                // twoPi is only read and never mutated. Mul returns a new value that is assigned
                // to tmp, so twoPi stays usable by the branch result below.
                var tmp = twoPi;            // calculate 2*pi*x
                tmp = tmp.Mul(x);

                tmp = MathHelper.Cos(tmp);      // calculate cos 2*pi*x

                // (1 - cos(2pi x)) / 2 rises from 0 at x = 0 to 1 at x = 0.5 and falls back to 0
                // at x = 1.
                return NumberFactory.CreateNumber(1).Sub(tmp).Div(2);
            }
            else if (degree == 1)
            {
                var tmp = twoPi;            // calculate 2*pi*x
                tmp = tmp.Mul(x);

                tmp = MathHelper.Sin(tmp);      // calculate sin 2*pi*x

                // The first derivative is pi * sin(2pi x). It is 0 at 0, 0.5 and 1, and its
                // extremes of ±pi lie at 0.25 and 0.75.
                return twoPi.Mul(tmp).Div(2);
            }
            else if (degree == 2)
            {
                var tmp = twoPi;            // calculate 2*pi*x
                tmp = tmp.Mul(x);

                tmp = MathHelper.Cos(tmp);      // calculate cos 2*pi*x

                // The second derivative is 2pi^2 * cos(2pi x): about 19.74 at both ends and about
                // -19.74 at x = 0.5.
                return twoPi.Mul(twoPi).Mul(tmp).Div(2);
            }
            else if (degree == 3)
            {
                var tmp = twoPi;            // calculate 2*pi*x
                tmp = tmp.Mul(x);

                tmp = MathHelper.Sin(tmp);

                // The jerk is -4pi^3 * sin(2pi x). The sign is applied last, after the division by
                // 2.
                return MathHelper.Neg(twoPi.Mul(twoPi).Mul(twoPi).Mul(tmp).Div(2));


            }

            // Degrees above 3 return zero, even though the sine's higher derivatives are not zero.
            return NumberFactory.CreateNumber(0);
        }
        /// <summary>
        /// Returns the maximum degree of the function (as long as it is not 0).
        /// </summary>
        public byte MaximumDegree
        {
            get
            {
                // Unlike the parabola, this shape reports jerk as a supported degree, because
                // degree 3 has its own branch in Evaluate.
                return 3;
            }
        }

        /// <summary>
        /// Returns the minimum value of the function.
        /// </summary>
        /// <param name="degree"> The degree of the differntiation.</param>
        public INumber Minimum(byte degree)
        {
            // 0, 0.25, 0.5, 0.75 and 1 are sampled. That covers the extremes of degrees 0 and 2
            // at 0, 0.5 and 1, and those of degrees 1 and 3 at 0.25 and 0.75.
            var x_beg = Evaluate(degree, NumberFactory.CreateNumber(0));
            var x_end = Evaluate(degree, NumberFactory.CreateNumber(1));
            var x_mid = Evaluate(degree, NumberFactory.CreateNumber(1).Div(2));
            var x_q1 = Evaluate(degree, NumberFactory.CreateNumber(1).Div(4));
            var x_q3 = Evaluate(degree, NumberFactory.CreateNumber(3).Div(4));

            var tmp = new[] { x_beg, x_end, x_mid, x_q1, x_q3 };

            return MathHelper.Min(tmp);
        }
        /// <summary>
        /// Returns the maximum value of the function.
        /// </summary>
        /// <param name="degree"> The degree of the differntiation.</param>
        public INumber Maximum(byte degree)
        {
            var x_beg = Evaluate(degree, NumberFactory.CreateNumber(0));
            var x_end = Evaluate(degree, NumberFactory.CreateNumber(1));
            var x_mid = Evaluate(degree, NumberFactory.CreateNumber(1).Div(2));
            var x_q1 = Evaluate(degree, NumberFactory.CreateNumber(1).Div(4));
            var x_q3 = Evaluate(degree, NumberFactory.CreateNumber(3).Div(4));

            // With five samples the result depends only on these points. Values computed in
            // floating point may differ from zero by rounding, for example sin(2pi).
            var tmp = new[] { x_beg, x_end, x_mid, x_q1, x_q3 };

            return MathHelper.Max(tmp);

        }
        /// <summary>
        /// Returns all minimum points of the function. None are listed.
        /// </summary>
        public ExtremumPoint[] GetAllMinimumPoints(byte degree)
        {
            return new ExtremumPoint[] { };
        }
        /// <summary>
        /// Returns all maximum points of the function. None are listed.
        /// </summary>
        public ExtremumPoint[] GetAllMaximumPoints(byte degree)
        {
            return new ExtremumPoint[] { };
        }


        public INormedFunction Clone()
        {
            // The copy keeps the same number factory reference. No other state exists to carry
            // over.
            return new NormedSimpleSineFunction()
            { NumberFactory = NumberFactory };
        }

        
        /// <summary>
        /// Indicates if start condition is adjustable or not.
        /// </summary>
        public bool IsVelocityStartConditionAdjustable
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the current velocity start condition.
        /// </summary>
        public INumber VelocityStartCondition
        {
            get
            {
                // sin(0) = 0, so the velocity start condition is 0. It is fixed by the shape,
                // which is why the setter is empty.
                return Evaluate(1, NumberFactory.CreateNumber(0));
            }
            set
            {
                //is not used. VelocityStartCondition is fix attribute of function.
            }
        }


        /// <summary>
        /// Indicates if end condition is adjustable or not.
        /// </summary>
        public bool IsVelocityEndConditionAdjustable
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the current velocity end condition.
        /// </summary>
        public INumber VelocityEndCondition
        {
            get
            {
                return Evaluate(1, NumberFactory.CreateNumber(1));
            }
            set
            {
                //is not used. VelocityEndCondition is fix attribute of function.
            }
        }

        /// <summary>
        /// Indicates if start condition is adjustable or not.
        /// </summary>
        public bool IsAccelerationStartConditionAdjustable
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the current acceleration start condition.
        /// </summary>
        public INumber AccelerationStartCondition
        {
            get
            {
                // Evaluates to 2pi^2, about 19.74. The acceleration is therefore nonzero at both
                // ends.
                return Evaluate(2, NumberFactory.CreateNumber(0));

            }
            set
            {
                //is not used. AccelerationStartCondition is fix attribute of function.
            }
        }


        /// <summary>
        /// Indicates if end condition is adjustable or not.
        /// </summary>
        public bool IsAccelerationEndConditionAdjustable
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the current acceleration end condition.
        /// </summary>
        public INumber AccelerationEndCondition
        {
            get
            {
                return Evaluate(2, NumberFactory.CreateNumber(1));
            }
            set
            {
                //is not used. AccelerationEndCondition is fix attribute of function.
            }
        }

        /// <summary>
        /// Indicates if start condition is adjustable or not.
        /// </summary>
        public bool IsJerkStartConditionAdjustable
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the current jerk start condition.
        /// </summary>
        public INumber JerkStartCondition
        {
            get
            {
                // sin(0) makes the jerk start condition 0. The jerk end condition, from sin(2pi),
                // is 0 up to rounding.
                return Evaluate(3, NumberFactory.CreateNumber(0));

            }
            set
            {
                //is not used. JerkStartCondition is fix attribute of function.
            }
        }


        /// <summary>
        /// Indicates if end condition is adjustable or not.
        /// </summary>
        public bool IsJerkEndConditionAdjustable
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the current jerk end condition.
        /// </summary>
        public INumber JerkEndCondition
        {
            get
            {
                return Evaluate(3, NumberFactory.CreateNumber(1));

            }
            set
            {
                //is not used. JerkEndCondition is fix attribute of function.
            }
        }
    }
}
