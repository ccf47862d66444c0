using System;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;

namespace Lanrovel.Motion.Implementations.Model.Functions.NormedFunctions
{
    /// <summary>
    /// Normed quadratic parabola function.
    /// </summary>
    public class NormedQuadraticParabolaFunction:INormedQuadraticParabolaFunction
    {
        /// <summary>
        /// Reference to number factory.
        /// </summary>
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
        /// <remarks> The quadratic parabola is defined as follows:
        /// <ul>
        /// Interval [0,0.5]: \f$ f(x) = 2x^{2} \f$
        /// 
        /// Interval ]0.5,1]: \f$ f(x) = 1-2(x-1)^{2} \f$
        /// </ul>
        /// </remarks>
        public INumber Evaluate(byte degree, INumber x)
        {
            // Only the range check reads x as a double; every value below is computed on x itself,
            // so the returned number keeps the precision of the INumber type.
            double d = x.ToDouble();
            if (d < 0 || d > 1)
            {
                throw new ArgumentOutOfRangeException(ExceptionStringRes.IParameterValueBeyondIntervalBound, x, LibraryStringRes.UnitInterval);
            }
            
            // x = 0.5 takes the first branch, so the second derivative there is 4, not -4. The
            // value 0.5 and slope 2 agree from both sides, while the second derivative jumps.
            if (d <= 0.5)
            {
                // Degrees 3 and above fall through to the zero at the end. That holds for jerk on
                // both pieces, because each piece is a polynomial of degree two.
                if (degree == 0)
                    return NumberFactory.CreateNumber(2).Mul(x).Mul(x);
                else if (degree == 1)
                    return NumberFactory.CreateNumber(4).Mul(x);
                else if (degree == 2)
                    return NumberFactory.CreateNumber(4);
            }
            else
            {
                // The second piece mirrors the first: f(x) = 1 - 2(x-1)^2, so f(1) = 1 and f'(1) =
                // 0. At x = 0.75 it gives 1 - 2 * 0.0625 = 0.875.
                if (degree == 0)
                {
                    var sub = x;
                    sub = sub.Sub(1);
                    sub = sub.Mul(sub);
                    sub = sub.Mul(2);
                    return NumberFactory.CreateNumber(1).Sub(sub);
                }
                else if (degree == 1)
                {
                    // -4(x-1) is the derivative of 1 - 2(x-1)^2. At x = 0.5 it gives 2, which
                    // matches 4x from the first piece.
                    return x.Sub(1).Mul(-4);
                }
                else if (degree == 2)
                    return NumberFactory.CreateNumber(-4);
                    
            }
            // Reached for any degree above 2 and also after a degree-0..2 test fails to match. The
            // jerk conditions therefore always read zero here.
            return NumberFactory.CreateNumber(0);
        }
        /// <summary>
        /// Returns the maximum degree of the function (as long as it is not 0).
        /// </summary>
        public byte MaximumDegree
        {
            get
            {
                return 2;
            }
        }
        /// <summary>
        /// Returns the minimum value of the function.
        /// </summary>
        /// <param name="degree"> The degree of the differntiation.</param>
        public INumber Minimum(byte degree)
        {
            var min = NumberFactory.CreateNumber(0);

            // All three points are evaluated for every degree, even when the middle value is not
            // used.
            INumber EvaluateAt0 = Evaluate(degree, min);
            INumber EvaluateAt1 = Evaluate(degree, NumberFactory.CreateNumber(1));
            INumber EvaluateAtMiddlePoint = Evaluate(degree, NumberFactory.CreateNumber(1).Div(2));

            //The minimum is given by the evaluation in 0,0.5 and 1 for degrees 0,1,2
            if (degree == 0 || degree == 2)
            {
                // The value is monotone rising, giving 0 at x = 0. The second derivative is +4 at
                // 0 and -4 at 1, so its minimum is -4. The middle point adds nothing for these
                // degrees.
                return MathHelper.Min(EvaluateAt0, EvaluateAt1);
            }
            else if (degree == 1)
            {
                // The velocity is 0 at both ends and peaks at 2 at x = 0.5, so the minimum is 0.
                return MathHelper.Min(new[] { EvaluateAt0, EvaluateAt1, EvaluateAtMiddlePoint });
            }
            // Degrees above 2 return 0, which also equals the constant zero jerk.
            return min;
        }
        /// <summary>
        /// Returns the Maximum value of the function.
        /// </summary>
        /// <param name="degree"> The degree of the differntiation.</param>
        public INumber Maximum(byte degree)
        {
            var min = NumberFactory.CreateNumber(0);

            INumber EvaluateAt0 = Evaluate(degree, min);
            INumber EvaluateAt1 = Evaluate(degree, NumberFactory.CreateNumber(1));
            INumber EvaluateAtMiddlePoint = Evaluate(degree, NumberFactory.CreateNumber(1).Div(2));

            //The maximum is given by the evaluation in 0,0.5 and 1 for degrees 0,1,2
            if (degree == 0 || degree == 2)
            {
                // Value maximum is 1 at x = 1. Acceleration maximum is +4 at x = 0.
                return MathHelper.Max(EvaluateAt0, EvaluateAt1);
            }
            else if (degree == 1)
            {
                // The velocity maximum is 2, reached at the middle point x = 0.5.
                return MathHelper.Max(new[] { EvaluateAt0, EvaluateAt1, EvaluateAtMiddlePoint });
            }
            // The variable is named min but holds zero. It is the maximum for degrees above 2,
            // whose derivative is identically zero.
            return min;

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
            // The number factory reference is shared with the copy, not duplicated. The shape has
            // no other state, so the clone behaves identically.
            return new NormedQuadraticParabolaFunction()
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
                // The velocity is fixed by the shape: 4 * 0 = 0. That is why the setter ignores
                // assignments.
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
                // Evaluates to +4 from the first piece, because x = 0 lies in [0, 0.5].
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
                // Evaluates to -4. The shape therefore starts and ends with nonzero acceleration.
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
                // Degree 3 is above MaximumDegree and yields the fallback zero.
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
