/*
 * Evaluates a piecewise motion curve and several of its derivatives on the interval that Evaluate
 * checks. Evaluate picks one of six segment evaluators from x. Evaluate4, Evaluate5 and Evaluate6
 * contain no formulas of their own: they call Evaluate3, Evaluate2 and Evaluate1 at one.Sub(x), so
 * the later pieces mirror the earlier ones. Setting NumberFactory is the required first step,
 * because every number is built through it. That setter reads the velocity and acceleration end
 * values off the curve, resets Lambda and runs RecalculateInternals, which may replace Lambda
 * using VelocityStartCondition and AccelerationEndCondition.
 */
using System;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;

namespace Lanrovel.Motion.Implementations.Model.Functions.NormedFunctions
{
    /// <summary>
    /// None of the condition properties is reported as adjustable, even though four of them still
    /// have working setters. The jerk conditions are read-only in practice, because their setters
    /// throw.
    /// </summary>
    public class NormedModifiedAccelerationTrapezoidFunctionDD :
        INormedModifiedAccelerationTrapezoidFunction, INormedAsymmetricFunction, INormedFunction,
        IBoundedFunction, IAccelerationConditions, IEndCondition, IExtremumPointLister,
        AccelerationStartConditionFunction, IAccelerationConditions2, IJerkConditions,
        IDegreeBounds, IConditionAdjustability
    {
        /// <summary>
        /// Like _velEnd, _accStart and _accEnd, this is filled by the NumberFactory setter from
        /// Evaluate at an interval end, and it can be overwritten later through its property.
        /// </summary>
        private INumber _velStart;
        private INumber _velEnd;
        private INumber _accStart;
        private INumber _accEnd;
        /// <summary>
        /// Every segment evaluator and every condition value builds its numbers through this
        /// factory, so nothing here works while it is null.
        /// </summary>
        private INumberSet _numberFactory;
        /// <summary>
        /// The NumberFactory setter resets this, and RecalculateInternals replaces it only when it
        /// finds a candidate within the accepted range.
        /// </summary>
        private INumber _lam;

        /// <summary>
        /// The degree is ignored. The array length comes from a constant, and no element is filled
        /// in.
        /// </summary>
        public ExtremumPoint[] GetAllMaximumPoints(byte degree)
        {
            return new ExtremumPoint[NumericConstants.GetInt32(0)];
        }

        /// <summary>
        /// The object initializer assigns NumberFactory first, which runs its setter. That
        /// recomputes every field and runs RecalculateInternals on the copy; the field assignments
        /// that follow then overwrite those results with this instance's references. The clone
        /// therefore ends up with this Lambda, not a freshly recalculated one.
        /// </summary>
        public INormedFunction Clone()
        {
            var normedModifiedAccelerationTrapezoidFunctionDD = new NormedModifiedAccelerationTrapezoidFunctionDD
            {
                NumberFactory = NumberFactory,
                _velStart = _velStart,
                _velEnd = _velEnd,
                _accStart = _accStart,
                _accEnd = _accEnd,
                _lam = _lam
            };
            return normedModifiedAccelerationTrapezoidFunctionDD;
        }

        public INumberSet NumberFactory
        {
            get
            {
                return _numberFactory;
            }
            set
            {
                _numberFactory = value;
                // Returning early on null skips the Evaluate calls below, which would need a
                // factory to build their numbers.
                if (_numberFactory == null)
                    return;
                // Degree GetInt32(1) is evaluated at the two points built from the NumberKind
                // casts of GetInt32(0) and GetInt32(1); the next lines do the same for degree
                // GetInt32(3). These are the points Evaluate accepts as its bounds.
                _velStart = Evaluate((byte)NumericConstants.GetInt32(1), NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0)));
                _velEnd = Evaluate((byte)NumericConstants.GetInt32(1), NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1)));
                _accStart = Evaluate((byte)NumericConstants.GetInt32(3), NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0)));
                _accEnd = Evaluate((byte)NumericConstants.GetInt32(3), NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1)));
                // Lambda is reset before RecalculateInternals runs. This gives it a defined value
                // when neither candidate root falls within range, or when the recalculation is
                // skipped.
                _lam = NumberFactory.CreateNumber(NumericConstants.GetReal(0));
                // This must come last, because RecalculateInternals reads the _velStart and
                // _accEnd values set just above.
                RecalculateInternals();
            }
        }

        /// <summary>
        /// Out-of-range input throws, with the parameter name and message loaded from shared data.
        /// Otherwise the thresholds are tested in order and the first one x does not exceed selects
        /// the segment, so a boundary value belongs to the earlier segment. Reordering these tests
        /// changes which formula runs at each boundary. A degree that the chosen segment does not
        /// handle returns the number built from NumberKind GetInt32(0).
        /// </summary>
        public INumber Evaluate(byte degree, INumber x)
        {
            if (x.IsLessThan(NumericConstants.GetInt32(0)) || x.IsGreaterThan(NumericConstants.GetInt32(1)))
                throw new ArgumentOutOfRangeException(SharedDataLoader.GetSharedValue(24989), x,
                    SharedDataLoader.GetSharedValue(24944));
            if (x.IsLessOrEqualThan(NumericConstants.GetReal(4)))
            {
                return Evaluate1(degree, x);
            }
            if (x.IsLessOrEqualThan(NumericConstants.GetReal(5)))
            {
                return Evaluate2(degree, x);
            }
            if (x.IsLessOrEqualThan(NumericConstants.GetReal(0)))
            {
                return Evaluate3(degree, x);
            }
            if (x.IsLessOrEqualThan(NumericConstants.GetReal(6)))
            {
                return Evaluate4(degree, x);
            }
            if (x.IsLessOrEqualThan(NumericConstants.GetReal(7)))
            {
                return Evaluate5(degree, x);
            }
            return Evaluate6(degree, x);
        }

        /// <summary>
        /// This is only a reported bound. Evaluate does not check the degree against it.
        /// </summary>
        public byte MaximumDegree => (byte)NumericConstants.GetInt32(8);

        /// <summary>
        /// The setter stores the value without any recalculation. Setting NumberFactory,
        /// VelocityStartCondition or AccelerationEndCondition may later replace it.
        /// </summary>
        public INumber Lambda
        {
            get => _lam;
            set => _lam = value;
        }

        /// <summary>
        /// This is the first segment. Each handled degree starts from the same radicand:
        /// CreateNumber(GetInt32(6)) times two times x. The square root is taken with either Sqrt
        /// or SqrtVariant, then scaled, and the result is divided by two plus GetInt32(3). Degrees
        /// are tested in the order GetInt32(0), 1, 3, 2, 6, 8. Any other degree falls through to
        /// the NumberKind GetInt32(0) result at the end.
        /// </summary>
        private INumber Evaluate1(byte degree, INumber x)
        {
            // The value is (x minus the root divided by GetInt32(6) and by two), multiplied by
            // GetInt32(3), over GetInt32(3) plus two. Unlike the derivative branches, this one
            // subtracts the root term from x itself.
            if (degree == 0)
            {
                var two = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(2));
                var x1 = NumberFactory.CreateNumber(NumericConstants.GetInt32(6));
                x1 = x1.Mul(two);
                x1 = x1.Mul(x);
                x1 = MathHelper.Sqrt(x1);
                x1 = x1.Div(NumericConstants.GetInt32(6));
                x1 = x1.Div(two);
                var x2 = NumberFactory.CreateNumber(x).Sub(x1).Mul(NumericConstants.GetInt32(3));
                var x3 = NumberFactory.CreateNumber(NumericConstants.GetInt32(3));
                x3 = x3.Add(two);
                var x4 = x2.Div(x3);
                return NumberFactory.CreateNumber(x4);
            }
            // This branch uses SqrtVariant in place of Sqrt and subtracts its result from the
            // constant GetInt32(1), not from x.
            if (degree == NumericConstants.GetInt32(1))
            {
                var two = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(2));
                var x1 = NumberFactory.CreateNumber(NumericConstants.GetInt32(6));
                x1 = x1.Mul(two);
                x1 = x1.Mul(x);
                x1 = MathHelper.SqrtVariant(x1);
                var x2 = NumberFactory.CreateNumber(NumericConstants.GetInt32(1)).Sub(x1).Mul(NumericConstants.GetInt32(3));
                var x3 = NumberFactory.CreateNumber(NumericConstants.GetInt32(3));
                x3 = x3.Add(two);
                var x4 = x2.Div(x3);
                return NumberFactory.CreateNumber(x4);
            }
            // This branch and the remaining ones are the root or its variant times a constant
            // factor and a power of two, divided by the same denominator.
            if (degree == NumericConstants.GetInt32(3))
            {
                var two = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(2));
                var x1 = NumberFactory.CreateNumber(NumericConstants.GetInt32(6));
                x1 = x1.Mul(two);
                x1 = x1.Mul(x);
                x1 = MathHelper.Sqrt(x1);
                x1 = x1.Mul(NumericConstants.GetInt32(4));
                x1 = x1.Mul(two);
                var x2 = NumberFactory.CreateNumber(two);
                x2 = x2.Add(NumericConstants.GetInt32(3));
                var x3 = x1.Div(x2);
                return NumberFactory.CreateNumber(x3);
            }
            if (degree == NumericConstants.GetInt32(2))
            {
                var two = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(2));
                var x1 = MathHelper.SqrtVariant(NumberFactory.CreateNumber(NumericConstants.GetInt32(6)).Mul(two).Mul(x)).Mul(NumericConstants.GetInt32(17)).Mul(two).Mul(two);
                var x2 = NumberFactory.CreateNumber(two);
                x2 = x2.Add(NumericConstants.GetInt32(3));
                return x1.Div(x2);
            }
            if (degree == NumericConstants.GetInt32(6))
            {
                var two = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(2));
                var x1 = NumberFactory.CreateNumber(NumericConstants.GetInt32(6));
                x1 = x1.Mul(two);
                x1 = x1.Mul(x);
                x1 = MathHelper.Sqrt(x1);
                x1 = x1.Mul(NumericConstants.GetInt32(18));
                x1 = x1.Mul(two);
                x1 = x1.Mul(two);
                x1 = x1.Mul(two);
                var x3 = NumberFactory.CreateNumber(two);
                x3 = x3.Add(NumericConstants.GetInt32(3));
                x1 = x1.Div(x3);
                return NumberFactory.CreateNumber(x1);
            }
            if (degree == NumericConstants.GetInt32(8))
            {
                var two = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(2));
                var x1 = NumberFactory.CreateNumber(NumericConstants.GetInt32(6));
                x1 = x1.Mul(two);
                x1 = x1.Mul(x);
                x1 = MathHelper.SqrtVariant(x1);
                x1 = x1.Mul(NumericConstants.GetInt32(19));
                x1 = x1.Mul(two);
                x1 = x1.Mul(two);
                x1 = x1.Mul(two);
                x1 = x1.Mul(two);
                var x3 = NumberFactory.CreateNumber(two);
                x3 = x3.Add(NumericConstants.GetInt32(3));
                x1 = x1.Div(x3);
                return NumberFactory.CreateNumber(x1);
            }
            return NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0));
        }

        /// <summary>
        /// This is the second segment. Here degree 0 is quadratic in x, degree GetInt32(1) is
        /// linear in x, and degree GetInt32(3) does not depend on x at all. No root is taken, and
        /// every other degree returns the NumberKind GetInt32(0) default.
        /// </summary>
        private INumber Evaluate2(byte degree, INumber x)
        {
            if (degree == 0)
            {
                var two = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(2));
                // The offset m is built only from constants, so it shifts the polynomial without
                // depending on x.
                var m = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(2)).Mul(two).Sub(NumericConstants.GetInt32(4)).Div(NumericConstants.GetInt32(12)).Div(two);
                var x1 = NumberFactory.CreateNumber(NumericConstants.GetInt32(3));
                x1 = x1.Sub(two);
                x1 = x1.Mul(x);
                var v = NumberFactory.CreateNumber(NumericConstants.GetInt32(6));
                v = v.Mul(two);
                v = v.Mul(x);
                v = v.Mul(x);
                // This sums the constant, the linear term (GetInt32(3) minus two, times x) and the
                // quadratic term (GetInt32(6) times two times x times x), then divides by two plus
                // GetInt32(3).
                var x3 = m.Add(x1).Add(v);
                var x4 = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(2));
                x4 = x4.Add(NumericConstants.GetInt32(3));
                var x5 = x3.Div(x4);
                return NumberFactory.CreateNumber(x5);
            }
            if (degree == NumericConstants.GetInt32(1))
            {
                var x1 = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(2));
                // The slope is GetInt32(4) times two; GetInt32(3) minus two is added as the
                // offset, and the sum is divided by two plus GetInt32(3).
                var x2 = NumberFactory.CreateNumber(NumericConstants.GetInt32(4)).Mul(x1).Mul(x).Add(NumericConstants.GetInt32(3)).Sub(x1);
                var x3 = x1;
                x3 = x3.Add(NumericConstants.GetInt32(3));
                var x4 = x2.Div(x3);
                return NumberFactory.CreateNumber(x4);
            }
            if (degree == NumericConstants.GetInt32(3))
            {
                var two = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(2));
                var x1 = NumberFactory.CreateNumber(NumericConstants.GetInt32(4)).Mul(two);
                var x3 = two;
                x3 = x3.Add(NumericConstants.GetInt32(3));
                var x2 = x1.Div(x3);
                return NumberFactory.CreateNumber(x2);
            }
            return NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0));
        }

        /// <summary>
        /// This is the third segment. Its handled degrees match Evaluate1's, and its branches
        /// combine the same kind of root of x times GetInt32(6) times two. The first two branches
        /// add terms that are linear in x or constant.
        /// </summary>
        private INumber Evaluate3(byte degree, INumber x)
        {
            if (degree == 0)
            {
                var two = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(2));
                var x2 = x.Mul(NumericConstants.GetInt32(6));
                var product = two.Mul(x2);
                var term1 = MathHelper.Sqrt(product);
                var alt = x2.Sub(NumericConstants.GetInt32(1));
                alt = alt.Mul(two);
                alt = alt.Add(x2);
                alt = alt.Mul(two);
                var summe = term1.Add(alt);
                // The denominator is two times GetInt32(3) times (two plus GetInt32(3)). It
                // differs from the other branches, which divide only by two plus GetInt32(3).
                var nenner = two.Mul(NumericConstants.GetInt32(3)).Mul(two.Add(NumericConstants.GetInt32(3)));
                var ergebnis = summe.Div(nenner);
                return ergebnis;
            }
            if (degree == NumericConstants.GetInt32(1))
            {
                var two = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(2));
                var x2 = two.Mul(NumericConstants.GetInt32(6)).Mul(x);
                var wurzel = MathHelper.SqrtVariant(x2);
                // The SqrtVariant result is offset by two and GetInt32(1), and the sum is then
                // scaled by GetInt32(3).
                var term1 = wurzel.Add(two).Add(NumericConstants.GetInt32(1));
                var term2 = term1.Mul(NumericConstants.GetInt32(3));
                var term3 = two.Add(NumericConstants.GetInt32(3));
                var ergebnis = term2.Div(term3);
                return ergebnis;
            }
            if (degree == NumericConstants.GetInt32(3))
            {
                var two = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(2));
                var x2 = two.Mul(NumericConstants.GetInt32(6)).Mul(x);
                var wurzel = MathHelper.Sqrt(x2);
                var term2 = wurzel.Mul(NumericConstants.GetInt32(11)).Mul(two);
                var nenner = two.Add(NumericConstants.GetInt32(3));
                var ergebnis = term2.Div(nenner);
                return ergebnis;
            }
            if (degree == NumericConstants.GetInt32(2))
            {
                var two = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(2));
                var term1 = x.Mul(two).Mul(NumericConstants.GetInt32(6));
                var wurzel = MathHelper.SqrtVariant(term1);
                var x2 = wurzel.Mul(NumericConstants.GetInt32(20)).Mul(two).Mul(two);
                var nenner = two.Add(NumericConstants.GetInt32(3));
                var ergebnis = x2.Div(nenner);
                return ergebnis;
            }
            if (degree == NumericConstants.GetInt32(6))
            {
                var two = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(2));
                var wurzel = MathHelper.Sqrt(x.Mul(two).Mul(NumericConstants.GetInt32(6)));
                var term1 = wurzel.Mul(NumericConstants.GetInt32(21)).Mul(two).Mul(two).Mul(two);
                var nenner = two.Add(NumericConstants.GetInt32(3));
                var ergebnis = term1.Div(nenner);
                return NumberFactory.CreateNumber(ergebnis);
            }
            if (degree == NumericConstants.GetInt32(8))
            {
                var two = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(2));
                var wurzel = MathHelper.SqrtVariant(x.Mul(two).Mul(NumericConstants.GetInt32(6)));
                var term1 = wurzel.Mul(NumericConstants.GetInt32(19)).Mul(two).Mul(two).Mul(two).Mul(two);
                var nenner = two.Add(NumericConstants.GetInt32(3));
                var ergebnis = term1.Div(nenner);
                return NumberFactory.CreateNumber(ergebnis);
            }
            return NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0));
        }

        /// <summary>
        /// This segment mirrors Evaluate3 by evaluating it at one.Sub(x). Degree 0 returns one
        /// minus that value. Degrees GetInt32(3) and GetInt32(6) return it negated by subtracting
        /// from zero, and the other handled degrees return it unchanged. Calling Evaluate3 directly
        /// skips Evaluate's range check and segment choice, so one.Sub(x) has to land where
        /// Evaluate3's formulas are meant to apply.
        /// </summary>
        private INumber Evaluate4(byte degree, INumber x)
        {
            if (degree == 0)
            {
                var one = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1));
                return one.Sub(Evaluate3((byte)NumericConstants.GetInt32(0), one.Sub(x)));
            }
            if (degree == NumericConstants.GetInt32(1))
            {
                var one = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1));
                return Evaluate3((byte)NumericConstants.GetInt32(1), one.Sub(x));
            }
            if (degree == NumericConstants.GetInt32(3))
            {
                var zero = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0));
                var one = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1));
                return zero.Sub(Evaluate3((byte)NumericConstants.GetInt32(3), one.Sub(x)));
            }
            if (degree == NumericConstants.GetInt32(2))
            {
                var one = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1));
                return Evaluate3((byte)NumericConstants.GetInt32(2), one.Sub(x));
            }
            if (degree == NumericConstants.GetInt32(6))
            {
                var zero = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0));
                var one = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1));
                return zero.Sub(Evaluate3((byte)NumericConstants.GetInt32(6), one.Sub(x)));
            }
            if (degree == NumericConstants.GetInt32(8))
            {
                var one = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1));
                return Evaluate3((byte)NumericConstants.GetInt32(8), one.Sub(x));
            }
            return NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0));
        }

        /// <summary>
        /// This segment mirrors Evaluate2 at one.Sub(x), with the same sign rules as Evaluate4.
        /// Evaluate2 handles only degrees GetInt32(0), 1 and 3, so the degree GetInt32(2), 6 and 8
        /// branches here end in its NumberKind GetInt32(0) default, with or without negation.
        /// </summary>
        private INumber Evaluate5(byte degree, INumber x)
        {
            if (degree == 0)
            {
                var one = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1));
                return one.Sub(Evaluate2((byte)NumericConstants.GetInt32(0), one.Sub(x)));
            }
            if (degree == NumericConstants.GetInt32(1))
            {
                var one = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1));
                return Evaluate2((byte)NumericConstants.GetInt32(1), one.Sub(x));
            }
            if (degree == NumericConstants.GetInt32(3))
            {
                var zero = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0));
                var one = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1));
                return zero.Sub(Evaluate2((byte)NumericConstants.GetInt32(3), one.Sub(x)));
            }
            if (degree == NumericConstants.GetInt32(2))
            {
                var one = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1));
                return Evaluate2((byte)NumericConstants.GetInt32(2), one.Sub(x));
            }
            if (degree == NumericConstants.GetInt32(6))
            {
                var zero = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0));
                var one = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1));
                return zero.Sub(Evaluate2((byte)NumericConstants.GetInt32(6), one.Sub(x)));
            }
            if (degree == NumericConstants.GetInt32(8))
            {
                var one = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1));
                return Evaluate2((byte)NumericConstants.GetInt32(8), one.Sub(x));
            }
            return NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0));
        }

        /// <summary>
        /// This segment mirrors Evaluate1 at one.Sub(x), keeping the sign rules of Evaluate4 and
        /// Evaluate5. The three mirrored segments pair with the first three from the outside in:
        /// the sixth with the first, the fifth with the second, the fourth with the third.
        /// </summary>
        private INumber Evaluate6(byte degree, INumber x)
        {
            if (degree == 0)
            {
                // The value named one is built from GetInt32(1) directly here, while the branches
                // below build it from the NumberKind cast.
                var one = NumberFactory.CreateNumber(NumericConstants.GetInt32(1));
                return one.Sub(Evaluate1((byte)NumericConstants.GetInt32(0), one.Sub(x)));
            }
            if (degree == NumericConstants.GetInt32(1))
            {
                var one = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1));
                return Evaluate1((byte)NumericConstants.GetInt32(1), one.Sub(x));
            }
            if (degree == NumericConstants.GetInt32(3))
            {
                var zero = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0));
                var one = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1));
                return zero.Sub(Evaluate1((byte)NumericConstants.GetInt32(3), one.Sub(x)));
            }
            if (degree == NumericConstants.GetInt32(2))
            {
                var one = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1));
                return Evaluate1((byte)NumericConstants.GetInt32(2), one.Sub(x));
            }
            if (degree == NumericConstants.GetInt32(6))
            {
                var zero = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0));
                var one = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1));
                return zero.Sub(Evaluate1((byte)NumericConstants.GetInt32(6), one.Sub(x)));
            }
            if (degree == NumericConstants.GetInt32(8))
            {
                var one = NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1));
                return Evaluate1((byte)NumericConstants.GetInt32(8), one.Sub(x));
            }
            return NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0));
        }

        /// <summary>
        /// This returns the Y of a fixed point chosen by degree; the curve is not searched. Lambda
        /// and the stored conditions have no effect on it.
        /// </summary>
        public INumber Minimum(byte degree)
        {
            return GetMinPoint(degree).Y;
        }

        public INumber Maximum(byte degree)
        {
            return GetMaxPoint(degree).Y;
        }

        /// <summary>
        /// As with GetAllMaximumPoints, the degree is ignored and the array length is taken from a
        /// constant.
        /// </summary>
        public ExtremumPoint[] GetAllMinimumPoints(byte degree)
        {
            return new ExtremumPoint[NumericConstants.GetInt32(0)];
        }

        /// <summary>
        /// Every case uses the same X, built from NumberKind GetInt32(0). Only Y changes with the
        /// degree.
        /// </summary>
        private ExtremumPoint2 GetMinPoint(byte degree)
        {
            switch (degree)
            {
                case 0:
                    return new ExtremumPoint2(NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0)),
                        NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0)));
                case 1:
                    return new ExtremumPoint2(NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0)),
                        NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0)));
                case 2:
                    return new ExtremumPoint2(NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0)),
                        NumberFactory.CreateNumber(NumericConstants.GetReal(8)));
                case 3:
                    return new ExtremumPoint2(NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0)),
                        NumberFactory.CreateNumber(NumericConstants.GetReal(9)));
            }
            // This fallback covers degrees that the switch does not list. It uses the same X and Y
            // as GetMaxPoint's fallback, so for those degrees Minimum and Maximum return values
            // built from the same NumberKind.
            return new ExtremumPoint2(NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0)),
                NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1)));
        }

        private ExtremumPoint2 GetMaxPoint(byte degree)
        {
            switch (degree)
            {
                case 0:
                    return new ExtremumPoint2(NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0)),
                        NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1)));
                case 1:
                    return new ExtremumPoint2(NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0)),
                        NumberFactory.CreateNumber(NumericConstants.GetReal(10)));
                case 2:
                    return new ExtremumPoint2(NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0)),
                        NumberFactory.CreateNumber(NumericConstants.GetReal(11)));
                case 3:
                    return new ExtremumPoint2(NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0)),
                        NumberFactory.CreateNumber(NumericConstants.GetReal(12)));
            }
            return new ExtremumPoint2(NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0)),
                NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1)));
        }

        /// <summary>
        /// The setter reruns RecalculateInternals because that method reads this value.
        /// AccelerationStartCondition and VelocityEndCondition do not recalculate, since
        /// RecalculateInternals never reads them.
        /// </summary>
        public INumber VelocityStartCondition
        {
            get => _velStart;
            set
            {
                _velStart = value;
                // Before NumberFactory has been set, _accEnd and the factory that
                // RecalculateInternals reads are not yet assigned.
                RecalculateInternals();
            }
        }

        public bool IsVelocityStartConditionAdjustable => false;

        public INumber AccelerationStartCondition
        {
            get => _accStart;
            set => _accStart = value;
        }

        public bool IsAccelerationStartConditionAdjustable => false;

        public INumber VelocityEndCondition
        {
            get => _velEnd;
            set => _velEnd = value;
        }

        public bool IsVelocityEndConditionAdjustable => false;

        /// <summary>
        /// Like VelocityStartCondition, this is an input to RecalculateInternals, so assigning it
        /// may change Lambda.
        /// </summary>
        public INumber AccelerationEndCondition
        {
            get => _accEnd;
            set
            {
                _accEnd = value;
                RecalculateInternals();
            }
        }

        public bool IsAccelerationEndConditionAdjustable => false;

        /// <summary>
        /// This needs NumberFactory, _velStart and _accEnd to be set. Nothing happens when
        /// AccelerationEndCondition equals GetReal(1).
        /// </summary>
        private void RecalculateInternals()
        {
            // The two terms are built as follows. flub is (GetReal(14) minus
            // GetInt32(3)·two·two·_velStart / SafeSqrt(_accEnd)·GetReal(13)) / GetReal(15). flub2
            // is (GetInt32(4) minus GetInt32(3)·two·two / SafeSqrt(_accEnd)) / GetReal(16). The
            // root taken is SafeSqrtVariant(flub² − flub2).
            if (!AccelerationEndCondition.IsEqualTo(NumericConstants.GetReal(1)))
            {
                var flub = NumberFactory.CreateNumber(NumericConstants.GetInt32(3));
                flub = flub.Mul(NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(2)));
                flub = flub.Mul(NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(2)));
                // flub2 is taken before the velocity factor is applied to flub. Both terms
                // therefore start from the same GetInt32(3)·two·two product.
                var flub2 = flub;
                flub = flub.Mul(VelocityStartCondition);
                flub = flub.Div(MathHelper.SafeSqrt(_accEnd));
                flub = flub.Mul(NumericConstants.GetReal(13));
                flub = NumberFactory.CreateNumber(NumericConstants.GetReal(14)).Sub(flub);
                flub = flub.Div(NumericConstants.GetReal(15));
                flub2 = flub2.Div(MathHelper.SafeSqrt(_accEnd));
                flub2 = NumberFactory.CreateNumber(NumericConstants.GetInt32(4)).Sub(flub2);
                flub2 = flub2.Div(NumericConstants.GetReal(16));
                flub2 = MathHelper.SafeSqrtVariant(flub.Mul(flub).Sub(flub2));

                // The candidate root plus flub is tried first and accepted if it lies between
                // GetInt32(0) and GetInt32(1), inclusive. Only if it is rejected is root minus
                // flub tried.
                var flub3 = flub2.Add(flub);
                if (flub3.IsGreaterOrEqualThan(NumericConstants.GetInt32(0)) && flub3.IsLessOrEqualThan(NumericConstants.GetInt32(1)))
                    _lam = flub3;
                else
                {
                    flub3 = flub2.Sub(flub);
                    // If this candidate is also out of range, _lam keeps whatever value it had
                    // before this call.
                    if (flub3.IsGreaterOrEqualThan(NumericConstants.GetInt32(0)) && flub3.IsLessOrEqualThan(NumericConstants.GetInt32(1)))
                        _lam = flub3;
                }
            }
        }

        /// <summary>
        /// This returns a localized display text from the resources, not any of the curve's values.
        /// </summary>
        public override string ToString()
        {
            return Resources.LocalizedText06;
        }

        /// <summary>
        /// Unlike the velocity and acceleration conditions, this is not cached. Each read evaluates
        /// degree GetInt32(2) at the point built from NumberKind GetInt32(0).
        /// </summary>
        public INumber JerkStartCondition
        {
            get
            {
                return Evaluate((byte)NumericConstants.GetInt32(2), NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0)));
            }
            set
            {
                // Throwing here matches IsJerkStartConditionAdjustable being false. The value can
                // only follow from the curve itself.
                throw new NotSupportedException();
            }
        }

        public bool IsJerkStartConditionAdjustable => false;

        /// <summary>
        /// This is read fresh from the curve at the point built from NumberKind GetInt32(1), and it
        /// cannot be assigned.
        /// </summary>
        public INumber JerkEndCondition
        {
            get
            {
                return Evaluate((byte)NumericConstants.GetInt32(2), NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1)));
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool IsJerkEndConditionAdjustable => false;
    }
}
