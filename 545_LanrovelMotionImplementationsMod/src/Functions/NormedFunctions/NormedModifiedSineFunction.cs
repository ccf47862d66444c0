/*
 * Models a normalized motion law on x in [0, 1] with four segments. The acceleration is a positive
 * sine hump up to Lambda and a negative hump after it, velocity and position are its closed-form
 * integrals, and jerk is its derivative. Assigning NumberFactory seeds the constants and the
 * default conditions. Each later setter of Lambda or a velocity condition reruns
 * CalculateCoefficients, which caches the two acceleration amplitudes and the velocity at Lambda.
 * Evaluate chooses the segment by x. The extremum methods combine the cached values with Evaluate
 * and a Newton-style search.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;

namespace Lanrovel.Motion.Implementations.Model.Functions.NormedFunctions
{
    /// <summary>
    /// An instance cannot be used until NumberFactory is assigned, because Evaluate and every
    /// setter compute through INumber constants that only that setter creates.
    /// </summary>
    public class NormedModifiedSineFunction : INormedModifiedSineFunction
    {
        #region Feldvariablen

        /// <summary>
        /// Velocity at x = 0 and at x = 1. Both are reset to zero whenever NumberFactory is
        /// assigned.
        /// </summary>
        private INumber mVelocityStartCondition;
        private INumber mVelocityEndCondition;
        private INumberSet mNumberFactory;
        /// <summary>
        /// Split between the accelerating and decelerating halves. The segment cuts sit at
        /// Lambda/4, Lambda and 1 - (1 - Lambda)/4.
        /// </summary>
        private INumber mLambda;
        /// <summary>
        /// mLambda3 holds the number one, mkk6 holds pi and mkk10 holds the factory's epsilon. All
        /// three are set only in the NumberFactory setter.
        /// </summary>
        private INumber mLambda3;

        /// <summary>
        /// Filled by CalculateCoefficients: mkk5 is the acceleration reached at Lambda/4, mkk9 is
        /// the acceleration reached at 1 - (1 - Lambda)/4, and mkk8 is the velocity at Lambda.
        /// </summary>
        private INumber mkk5;
        private INumber mkk6;
        private INumber mkk8;
        private INumber mkk9;
        private INumber mkk10;

        #endregion

        #region Object members

        public INormedFunction Clone()
        {
            // NumberFactory must come first in the initializer. Its setter resets the velocities
            // and Lambda to defaults, and the field assignments that follow overwrite those
            // defaults.
            var result = new NormedModifiedSineFunction
            {
                NumberFactory = NumberFactory,
                mVelocityStartCondition = mVelocityStartCondition,
                mVelocityEndCondition = mVelocityEndCondition,
                mLambda = mLambda
            };
            // The field assignments bypass the property setters, so the cached coefficients are
            // rebuilt here once every input is in place.
            result.CalculateCoefficients();
            return result;
        }

        #region Properties

        public INumberSet NumberFactory
        {
            get => mNumberFactory;
            set
            {
                mNumberFactory = value;
                // A null factory is stored, but every constant and coefficient is left as it was.
                if (mNumberFactory == null)
                    return;
                mLambda3 = NumberFactory.CreateNumber(NumberKind.One);
                mkk6 = NumberFactory.CreateNumber(NumberKind.Pi);
                mkk10 = mNumberFactory.CreateNumber(NumberKind.Epsilon);
                // Assigning a factory discards any earlier velocity conditions and Lambda, so set
                // those after the factory.
                mVelocityStartCondition = NumberFactory.CreateNumber(NumberKind.Zero);
                mVelocityEndCondition = NumberFactory.CreateNumber(NumberKind.Zero);
                // Default Lambda 0.5 with zero velocities gives mkk5 ≈ 5.53, mkk9 ≈ -5.53 and mkk8
                // ≈ 1.76.
                mLambda = mNumberFactory.CreateNumber(0.5);
                CalculateCoefficients();
            }
        }

        #endregion

        #region Funktionen

        /// <summary>
        /// The acceleration properties read degree 2 and the jerk properties read degree 3. Degrees
        /// 1 and 0 integrate degree 2 once and twice, and degrees above 3 give zero.
        /// </summary>
        public INumber Evaluate(byte degree, INumber x)
        {
            // Both ends, 0 and 1, are valid inputs.
            if (x.IsLessThan(0) || x.IsGreaterThan(1))
                throw new ArgumentOutOfRangeException(nameof(x), x, Lanrovel.Motion.Resources.Resources.ExceptionXOutOfRange);
            // Each test uses <=, so a cut point belongs to the left segment. With Lambda 0.5 the
            // cuts are 0.125, 0.5 and 0.875, so x = 0.5 is served by Func2.
            if (x.IsLessOrEqualThan(Lambda.Div(4)))
                return Func1(degree, x);
            if (x.IsLessOrEqualThan(Lambda))
                return Func2(degree, x);
            if (x.IsLessOrEqualThan(mLambda3.Sub(mLambda3.Sub(Lambda).Div(4))))
                return Func3(degree, x);
            return Func4(degree, x);
        }

        /// <summary>
        /// evaluierte Funktion: Max(grad) f(x);
        /// </summary>
        public byte MaximumDegree => 3;

        public INumber Lambda
        {
            get => mLambda;
            set
            {
                mLambda = value;
                // The recomputation uses NumberFactory and divides by Lambda and by 1 - Lambda.
                CalculateCoefficients();
            }
        }

        /// <summary>
        /// Segment [0, Lambda/4]. Acceleration mkk5·sin(2πx/Lambda) rises from zero to mkk5,
        /// velocity starts at VelocityStartCondition and position starts at zero.
        /// </summary>
        private INumber Func1(byte degree, INumber x)
        {
            var tmp1 = x.Div(Lambda);
            tmp1 = tmp1.Mul(mkk6).Mul(2);
            if (degree == 0)
            {
                var tmp = Lambda.Div(2);
                tmp = tmp.Div(mkk6);
                tmp = tmp.Mul(MathHelper.Sin(tmp1));
                tmp = x.Sub(tmp);
                tmp = tmp.Mul(Lambda);
                tmp = tmp.Div(2);
                tmp = tmp.Div(mkk6);
                tmp = tmp.Mul(mkk5);
                tmp = tmp.Add(mVelocityStartCondition.Mul(x));
                return tmp;
            }

            // At x = Lambda/4 the cosine is zero, so the velocity is mkk5·Lambda/(2π) + start
            // velocity, the same value Func2 gives there.
            if (degree == 1)
                return mLambda3.Sub(MathHelper.Cos(tmp1))
                    .Mul(Lambda).Div(2).Div(mkk6).Mul(mkk5).Add(mVelocityStartCondition);
            if (degree == 2) return mkk5.Mul(MathHelper.Sin(tmp1));
            if (degree == 3)
                return mkk5.Mul(2).Mul(mkk6).Mul(MathHelper.Cos(tmp1)).Div(Lambda);
            // Degrees above 3 land here. This zero is what the Evaluate(4, …) calls in the
            // extremum methods receive.
            return NumberFactory.CreateNumber(NumberKind.Zero);
        }

        /// <summary>
        /// Segment (Lambda/4, Lambda]. The sine has three times the period and is phased so the
        /// argument is π/2 at Lambda/4, matching Func1's acceleration mkk5, and π at Lambda, where
        /// the acceleration is zero.
        /// </summary>
        private INumber Func2(byte degree, INumber x)
        {
            var tmp1 = x.Add(Lambda.Div(2));
            tmp1 = tmp1.Div(Lambda.Mul(3));
            tmp1 = tmp1.Mul(mkk6.Mul(2));
            if (degree == 0)
            {
                var tmp2 = Lambda.Div(mkk6.Mul(2));
                return x.Sub(MathHelper.Sin(tmp1).Mul(tmp2).Mul(9)).Add(tmp2.Mul(8)).Mul(tmp2)
                    .Mul(mkk5).Add(mVelocityStartCondition.Mul(x));
            }

            // At x = Lambda, cos π = -1 makes the velocity 4·mkk5·Lambda/(2π) + start velocity,
            // the value cached as mkk8.
            if (degree == 1)
            {
                var tmp2 = Lambda.Div(2);
                tmp2 = tmp2.Div(mkk6);
                return mLambda3.Sub(MathHelper.Cos(tmp1).Mul(3)).Mul(tmp2).Mul(mkk5)
                    .Add(mVelocityStartCondition);
            }

            if (degree == 2) return MathHelper.Sin(tmp1).Mul(mkk5);
            if (degree == 3)
                return MathHelper.Cos(tmp1).Mul(mkk5).Mul(2).Mul(mkk6).Div(Lambda.Mul(3));
            return NumberFactory.CreateNumber(NumberKind.Zero);
        }

        /// <summary>
        /// Segment (Lambda, 1 - (1 - Lambda)/4]. The argument runs from π to 1.5π, so the
        /// acceleration -mkk9·sin rises in size from zero to mkk9.
        /// </summary>
        private INumber Func3(byte degree, INumber x)
        {
            // The offset (3 - 5·Lambda)/2 sets the phase. With Lambda 0.5 the offset is 0.25, and
            // x = 0.5 gives 0.75/1.5·2π = π.
            var tmp1 = x.Add(
                NumberFactory.CreateNumber(3).Sub(Lambda.Mul(5)).Div(2));
            tmp1 = tmp1.Div(mLambda3.Sub(Lambda).Mul(3));
            tmp1 = tmp1.Mul(mkk6.Mul(2));
            // The constant terms carry position continuously across Lambda. They include (v0 -
            // v1)·Lambda·(3/4 - 1/π), the same term that CalculateCoefficients uses.
            if (degree == 0)
                return x.Sub(
                        mLambda3.Sub(Lambda).Mul(9).Div(mkk6.Mul(2))
                            .Mul(MathHelper.Sin(tmp1)))
                    .Add(Lambda.Mul(4).Div(mkk6))
                    .Mul(mLambda3.Sub(Lambda))
                    .Div(mkk6.Mul(2))
                    .Mul(MathHelper.Negate(mkk9))
                    .Add(mVelocityEndCondition.Mul(x))
                    .Add(mVelocityStartCondition.Sub(mVelocityEndCondition)
                        .Mul(Lambda)
                        .Mul(NumberFactory.CreateNumber(0.75).Sub(mLambda3.Div(mkk6))));
            if (degree == 1)
                return mLambda3.Sub(Lambda)
                    .Div(mkk6.Mul(2))
                    .Mul(MathHelper.Negate(mkk9))
                    .Mul(mLambda3
                        .Sub(MathHelper.Cos(tmp1).Mul(3)))
                    .Add(mVelocityEndCondition);
            if (degree == 2) return MathHelper.Sin(tmp1).Mul(MathHelper.Negate(mkk9));
            // Dividing by (Lambda - 1)·3 folds the minus sign of -mkk9 into the denominator.
            if (degree == 3)
                return MathHelper.Cos(tmp1)
                    .Mul(mkk9)
                    .Mul(2)
                    .Mul(mkk6)
                    .Div(Lambda
                        .Sub(1).Mul(3));
            return NumberFactory.CreateNumber(NumberKind.Zero);
        }

        /// <summary>
        /// Final segment up to 1. The argument runs from 1.5π to 2π, so acceleration returns from
        /// mkk9 to zero, velocity ends at VelocityEndCondition, and position ends at 1 because sin
        /// 2π cancels the bracket.
        /// </summary>
        private INumber Func4(byte degree, INumber x)
        {
            var tmp1 = x.Sub(Lambda).Div(mLambda3.Sub(Lambda));
            tmp1 = tmp1.Mul(mkk6).Mul(2);
            if (degree == 0)
                return MathHelper.Negate(x.Sub(MathHelper.Sin(tmp1).Mul(
                        mLambda3.Sub(Lambda)
                            .Div(mkk6.Mul(2)))).Sub(1).Mul(
                        mLambda3.Sub(Lambda).Div(mkk6.Mul(2))).Mul(mkk9))
                    .Add(1).Add(
                        mVelocityEndCondition.Mul(x.Sub(1)));
            if (degree == 1)
                return MathHelper.Negate(
                    mLambda3.Sub(Lambda).Div(mkk6.Mul(2)).Mul(mkk9)).Mul(mLambda3
                    .Sub(MathHelper.Cos(tmp1))).Add(mVelocityEndCondition);
            if (degree == 2) return MathHelper.Negate(mkk9).Mul(MathHelper.Sin(tmp1));
            if (degree == 3)
                return MathHelper.Negate(mkk9).Mul(2).Mul(mkk6)
                    .Div(mLambda3.Sub(Lambda)).Mul(MathHelper.Cos(tmp1));
            return NumberFactory.CreateNumber(NumberKind.Zero);
        }

        /// <summary>
        /// gibt den minimalsten Funktionswert, welchen 
        ///             
        ///     f(x)->min 
        ///              x
        /// zurückliefert.
        /// </summary>
        /// <param name="degree">gibt an, um den wievielten Grad es sich bei der minimal zu suchenden Funktion handelt.</param>
        public INumber Minimum(byte degree)
        {
            // Degrees above 3, or an empty candidate list, return -1. Otherwise the candidate with
            // the smallest Y wins, and on a tie the first one is kept.
            if (degree <= 3)
            {
                var summit = GetAllMinimumPoints(degree);
                if (summit.Length != 0)
                {
                    var max = summit[0];
                    for (var i = 1; i < summit.Length; i++)
                    {
                        if (summit[i].Y.IsLessThan(max.Y))
                            max = summit[i];
                    }
                    return max.Y;
                }
            }
            return NumberFactory.CreateNumber(NumberKind.MinusOne);
        }

        /// <summary>
        /// gibt den maximalsten Funktionswert, welchen 
        ///             
        ///     f(x)->max 
        ///              x
        /// zurückliefert.
        /// </summary>
        /// <param name="degree">gibt an, um den wievielten Grad es sich bei der maximal zu suchenden Funktion handelt.</param>
        public INumber Maximum(byte degree)
        {
            // Same scheme as Minimum but keeps the largest Y, and returns -1 for degrees above 3
            // or no candidates.
            if (degree <= 3)
            {
                var summit = GetAllMaximumPoints(degree);
                if (summit.Length != 0)
                {
                    var max = summit[0];
                    for (var i = 1; i < summit.Length; i++)
                    {
                        if (summit[i].Y.IsGreaterThan(max.Y))
                            max = summit[i];
                    }
                    return max.Y;
                }
            }
            return NumberFactory.CreateNumber(NumberKind.MinusOne);
        }

        /// <summary>
        /// Gibt alle Minimum auf einer Kurve zurück.
        /// </summary>
        /// <param name="degree">gibt an, um den wievielten Grad es sich bei der zu suchenden Funktion handelt.</param>
        public ExtremumPoint[] GetAllMinimumPoints(byte degree)
        {
            // Degrees 4 to 25 pass this check but match no branch, so they return an empty array.
            if (degree > 25)
                throw new ArgumentOutOfRangeException(nameof(degree));

            var summits = new List<ExtremumPoint>();

            // Tolerance on |velocity| that a Newton result must meet to count as a stationary
            // point.
            var maximum = NumberFactory.CreateNumber(0.095);
            summits = new List<ExtremumPoint>();
            if (degree == 0)
            {
                // Searches for a zero of the velocity starting at Lambda/4. A hit counts only if
                // it lies in [0, 1] and has non-negative acceleration.
                var right = CalcNewton((byte)(degree + 1), Lambda.Div(4));
                if (MathHelper.Abs(Evaluate((byte)(degree + 1), right)).IsLessThan(maximum) &&
                    right.IsGreaterOrEqualThan(0.0) &&
                    right.IsLessOrEqualThan(1.0) &&
                    Evaluate((byte)(degree + 2), right).IsGreaterOrEqualThan(0.0))
                {
                    summits.Add(new ExtremumPoint2(right, Evaluate(degree, right)));
                }
                // A second start at 1 - (1 - Lambda)/4 is tried only if the first start found
                // nothing, so at most one point is returned.
                if (summits.Count == 0)
                {
                    right = CalcNewton((byte)(degree + 1),
                        mLambda3.Sub(mLambda3.Sub(Lambda).Div(4)));
                    if (MathHelper.Abs(Evaluate((byte)(degree + 1), right)).IsLessThan(maximum) &&
                        right.IsGreaterOrEqualThan(0.0) &&
                        right.IsLessOrEqualThan(1.0) && Evaluate((byte)(degree + 2), right).IsGreaterOrEqualThan(0.0))
                    {
                        summits.Add(new ExtremumPoint2(right, Evaluate(degree, right)));
                    }
                }
            }
            else if (degree == 1)
            {
                // Velocity extremes sit at Lambda, where acceleration crosses zero. Evaluate(3,
                // Lambda) takes Func2's jerk, -2π·mkk5/(3·Lambda), which is negative whenever mkk5
                // is positive.
                if (Evaluate(3, Lambda).IsGreaterOrEqualThan(0))
                {
                    summits.Add(new ExtremumPoint2(Lambda, mkk8));
                }
            }
            else if (degree == 2)
            {
                // Acceleration extremes are the cached amplitudes at the two quarter points. The
                // test evaluates degree 4, and the segment functions return zero for any degree
                // above 3.
                INumber sql = NumberFactory.CreateNumber(NumberKind.One);
                var tmp3 = Lambda.Div(4);
                var tmp4 = sql.Sub(sql.Sub(Lambda).Div(4));
                if (Evaluate(4, tmp3).IsGreaterOrEqualThan(0))
                {
                    summits.Add(new ExtremumPoint2(tmp3, mkk5));
                }
                if (Evaluate(4, tmp4).IsGreaterOrEqualThan(0))
                {
                    summits.Add(new ExtremumPoint2(tmp4, mkk9));
                }
            }
            else if (degree == 3)
            {
                // Jerk jumps at Lambda, so both one-sided values are compared and the lower one is
                // kept. With the defaults both are about -23.16, so each is added and two points
                // at Lambda are returned.
                var tmp3 = Func2(3, Lambda);
                var tmp4 = Func3(3, Lambda);
                if (tmp3.IsLessOrEqualThan(tmp4))
                    summits.Add(new ExtremumPoint2(Lambda, tmp3));
                if (tmp4.IsLessOrEqualThan(tmp3))
                    summits.Add(new ExtremumPoint2(Lambda, tmp4));
            }
            return summits.ToArray();
        }

        /// <summary>
        /// Gibt alle Maximum auf einer Kurve zurück.
        /// </summary>
        /// <param name="degree">gibt an, um den wievielten Grad es sich bei der zu suchenden Funktion handelt.</param>
        public ExtremumPoint[] GetAllMaximumPoints(byte degree)
        {
            // Mirrors GetAllMinimumPoints with each sign test reversed.
            if (degree > 25)
                throw new ArgumentOutOfRangeException(nameof(degree));

            var summits = new List<ExtremumPoint>();

            var maximum = NumberFactory.CreateNumber(0.095);
            summits = new List<ExtremumPoint>();
            if (degree == 0)
            {
                var right = CalcNewton((byte)(degree + 1), Lambda.Div(4));
                if (MathHelper.Abs(Evaluate((byte)(degree + 1), right)).IsLessThan(maximum) &&
                    right.IsGreaterOrEqualThan(0.0) &&
                    right.IsLessOrEqualThan(1.0) &&
                    Evaluate((byte)(degree + 2), right).IsLessOrEqualThan(0.0))
                {
                    summits.Add(new ExtremumPoint2(right, Evaluate(degree, right)));
                }
                if (summits.Count == 0)
                {
                    right = CalcNewton((byte)(degree + 1),
                        mLambda3.Sub(mLambda3.Sub(Lambda).Div(4)));
                    if (MathHelper.Abs(Evaluate((byte)(degree + 1), right)).IsLessThan(maximum) &&
                        right.IsGreaterOrEqualThan(0.0) &&
                        right.IsLessOrEqualThan(1.0) && Evaluate((byte)(degree + 2), right).IsLessOrEqualThan(0.0))
                    {
                        summits.Add(new ExtremumPoint2(right, Evaluate(degree, right)));
                    }
                }
            }
            else if (degree == 1)
            {
                // With the defaults the jerk at Lambda is about -23.16, so Lambda is reported with
                // velocity mkk8 ≈ 1.76.
                if (Evaluate(3, Lambda).IsLessOrEqualThan(0))
                {
                    summits.Add(new ExtremumPoint2(Lambda, mkk8));
                }
            }
            else if (degree == 2)
            {
                INumber sql = NumberFactory.CreateNumber(NumberKind.One);
                var tmp3 = Lambda.Div(4);
                var tmp4 = sql.Sub(sql.Sub(Lambda).Div(4));
                if (Evaluate(4, tmp3).IsLessOrEqualThan(0))
                {
                    summits.Add(new ExtremumPoint2(tmp3, mkk5));
                }
                if (Evaluate(4, tmp4).IsLessOrEqualThan(0))
                {
                    summits.Add(new ExtremumPoint2(tmp4, mkk9));
                }
            }
            else if (degree == 3)
            {
                var tmp3 = Func2(3, Lambda);
                var tmp4 = Func3(3, Lambda);
                if (tmp3.IsGreaterOrEqualThan(tmp4))
                    summits.Add(new ExtremumPoint2(Lambda, tmp3));
                if (tmp4.IsGreaterOrEqualThan(tmp3))
                    summits.Add(new ExtremumPoint2(Lambda, tmp4));
            }
            return summits.ToArray();
        }

        /// <summary>
        /// Ist die Startbedingung der Geschwindigkeit anpassbar?
        /// </summary>
        public bool IsVelocityStartConditionAdjustable => true;

        /// <summary>
        /// Die Startbedingung der Geschwindigkeit.
        /// </summary>
        public INumber VelocityStartCondition
        {
            get => mVelocityStartCondition;
            set
            {
                // Recomputes mkk5, mkk9 and mkk8, so Evaluate reflects the new condition at once.
                mVelocityStartCondition = value;
                CalculateCoefficients();
            }
        }

        /// <summary>
        /// Ist die Endbedingung der Geschwindigkeit anpassbar?
        /// </summary>
        public bool IsVelocityEndConditionAdjustable => true;

        /// <summary>
        /// Die Endbedingung der Geschwindigkeit.
        /// </summary>
        public INumber VelocityEndCondition
        {
            get => mVelocityEndCondition;
            set
            {
                mVelocityEndCondition = value;
                CalculateCoefficients();
            }
        }

        /// <summary>
        /// Ist die Startbedingung der Beschleunigung anpassbar?
        /// </summary>
        public bool IsAccelerationStartConditionAdjustable => false;

        /// <summary>
        /// Die Startbedingung der Beschleunigung.
        /// </summary>
        public INumber AccelerationStartCondition
        {
            // Func1's sine is zero at x = 0, so this is zero whatever the coefficients are.
            get => Evaluate(2, NumberFactory.CreateNumber(NumberKind.Zero));
        }

        /// <summary>
        /// Ist die Endbedingung der Beschleunigung anpassbar?
        /// </summary>
        public bool IsAccelerationEndConditionAdjustable => false;

        /// <summary>
        /// Die Endbedingung der Beschleunigung.
        /// </summary>
        public INumber AccelerationEndCondition
        {
            // Func4 reaches sin 2π at x = 1, so this end value is zero as well.
            get => Evaluate(2, NumberFactory.CreateNumber(NumberKind.One));
        }

        /// <summary>
        /// Ist die Startbedingung des Rucks anpassbar?
        /// </summary>
        public bool IsJerkStartConditionAdjustable => false;

        /// <summary>
        /// Die Startbedingung des Rucks.
        /// </summary>
        public INumber JerkStartCondition
        {
            // Equals 2π·mkk5/Lambda, which is about 69.5 with the defaults.
            get => Evaluate(3, NumberFactory.CreateNumber(NumberKind.Zero));
        }

        /// <summary>
        /// Ist die Endbedingung des Rucks anpassbar?
        /// </summary>
        public bool IsJerkEndConditionAdjustable => false;

        /// <summary>
        /// Die Endbedingung des Rucks.
        /// </summary>
        public INumber JerkEndCondition
        {
            // Func4 gives -2π·mkk9/(1 - Lambda), also about 69.5 with the defaults.
            get => Evaluate(3, NumberFactory.CreateNumber(NumberKind.One));
        }

        #endregion

        #region private members

        /// <summary>
        /// Finds a zero of the given degree. The slope g comes from degree + 1, is evaluated once
        /// at the start value, and is reused for every step x1 = f/g.
        /// </summary>
        protected INumber CalcNewton(int degree, INumber startValue)
        {
            if (degree > 26)
                throw new ArgumentOutOfRangeException(nameof(degree));
            var actual = startValue;
            var g = Evaluate((byte)(degree + 1), actual);
            // At most 11 steps, i from 0 to 10.
            for (var i = 0; i <= 10; i++)
            {
                var fStrich = Evaluate((byte)degree, actual);
                // A zero function value, or a zero ratio on the next check, ends the search at the
                // current point. A degree above 3 makes Evaluate return zero, so the search stops
                // here immediately.
                if (fStrich.IsEqualTo(0.0))
                    break;
                var d = g.Div(fStrich);
                if (d.IsEqualTo(0.0)) break;
                var x1 = mLambda3.Div(d);
                // The search stops without moving if the step would leave [0, 1], that is if
                // actual - x1 > 1 or actual - x1 < 0.
                if (actual.Sub(x1).IsGreaterThan(1) || x1.IsGreaterThan(actual)) break;
                actual = actual.Sub(x1);
                // The search has converged once the step is no larger than the factory's epsilon.
                if (MathHelper.Abs(x1).IsLessOrEqualThan(mkk10))
                    break;
            }
            return actual;
        }

        /// <summary>
        /// Derives the amplitudes from three conditions: position 1 at x = 1, and the start and end
        /// velocities. mkk9 must be computed first because mkk5 and then mkk8 are built from it.
        /// </summary>
        private void CalculateCoefficients()
        {
            INumber lt1;

            // lt1 = (3/4 - 1/π)·Lambda·(v0 - v1), the velocity term that Func3's position also
            // carries.
            lt1 = NumberFactory.CreateNumber(3).Div(4);
            lt1 = lt1.Sub(
                mLambda3.Div(mkk6));
            lt1 = lt1.Mul(Lambda);
            lt1 = lt1.Mul(mVelocityStartCondition.Sub(mVelocityEndCondition));

            var tmp2 = mLambda3.Sub(mVelocityEndCondition);
            tmp2 = tmp2.Sub(lt1);
            tmp2 = tmp2.Mul(mkk6).Mul(mkk6).Mul(-2);
            // mkk9 = -2π²·(1 - v1 - lt1)/((1 - Lambda)(π + 4)). For Lambda 0.5 and zero velocities
            // this is -4π²/(π + 4) ≈ -5.53.
            mkk9 = tmp2.Div(
                mLambda3.Sub(Lambda)
                    .Mul(mkk6.Add(4)));

            // mkk5 = (v1 - v0)·π/(2·Lambda) - mkk9·(1 - Lambda)/Lambda. This choice makes Func2's
            // velocity at Lambda equal Func3's; the defaults give ≈ 5.53.
            lt1 = mVelocityEndCondition.Sub(mVelocityStartCondition);
            lt1 = lt1.Mul(mkk6);
            lt1 = lt1.Div(Lambda.Mul(2));
            tmp2 = mkk9.Mul(mLambda3.Sub(Lambda));
            tmp2 = tmp2.Div(Lambda);
            mkk5 = lt1.Sub(tmp2);
            // Velocity at Lambda, v0 + 2·Lambda·mkk5/π. The defaults give 5.53/π ≈ 1.76, which the
            // degree-1 extremum points report.
            mkk8 = mkk5.Mul(Lambda).Mul(2).Div(mkk6).Add(mVelocityStartCondition);
        }

        #endregion

        #endregion

        /// <summary>
        /// Returns a fixed localized resource text, whatever Lambda and the conditions are.
        /// </summary>
        public override string ToString()
        {
            return Resources.LocalizedText08;
        }
    }
}
