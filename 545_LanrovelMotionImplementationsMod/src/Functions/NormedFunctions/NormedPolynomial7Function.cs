/*
 * Describes a normalised seventh-degree motion profile on x from 0 to 1 with position 0 at the
 * start and 1 at the end, where start and end velocity, acceleration and jerk are all adjustable.
 * The six condition fields are the inputs. Every condition setter reruns UpdateCoefficients, which
 * derives the eight coefficients from them, so the coefficients track the latest conditions.
 * Evaluate passes the coefficients in ascending power order to the base class's
 * EvaluatePolynomial. InitializeMembers must run before use because it sets both the coefficients
 * and the conditions, and Clone relies on it for the same reason.
 */
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using System.Collections.Generic;

namespace Lanrovel.Motion.Implementations.Model.Functions.NormedFunctions
{
    public class NormedPolynomial7Function : NormedFunctionBase, INormedPolynomial7Function
    {
        /// <summary>
        /// Six boundary conditions, the only inputs; all eight coefficients are recomputed from
        /// them.
        /// </summary>
        private INumber _velocityStartCondition;
        private INumber _accelarationStartCondition;
        private INumber _velocityEndCondition;
        private INumber _accelarationEndCondition;
        private INumber _jerkStartCondition;
        private INumber _jerkEndCondition;
        private INumber _c0;
        private INumber _c1;
        private INumber _c2;
        private INumber _c3;
        private INumber _c4;
        private INumber _c5;
        private INumber _c6;
        private INumber _c7;

        /// <summary>
        /// Starts from 35x^4 - 84x^5 + 70x^6 - 20x^7, whose value at 1 is 35 - 84 + 70 - 20 = 1.
        /// Because its lowest power is 4, every derivative up to the third is zero at x = 0, so the
        /// six conditions read from it here are zero. UpdateCoefficients with those zeros gives
        /// back these same coefficients.
        /// </summary>
        protected override void InitializeMembers()
        {
            Coefficient0 = NumberFactory.CreateNumber(NumberKind.Zero);
            Coefficient1 = NumberFactory.CreateNumber(NumberKind.Zero);
            Coefficient2 = NumberFactory.CreateNumber(NumberKind.Zero);
            Coefficient3 = NumberFactory.CreateNumber(NumberKind.Zero);
            Coefficient4 = NumberFactory.CreateNumber(35);
            Coefficient5 = NumberFactory.CreateNumber(-84);
            Coefficient6 = NumberFactory.CreateNumber(70);
            Coefficient7 = NumberFactory.CreateNumber(-20);

            _velocityStartCondition = Evaluate(1, NumberFactory.CreateNumber(NumberKind.Zero));
            _velocityEndCondition = Evaluate(1, NumberFactory.CreateNumber(NumberKind.Zero));
            _accelarationStartCondition = Evaluate(2, NumberFactory.CreateNumber(NumberKind.Zero));
            _accelarationEndCondition = Evaluate(2, NumberFactory.CreateNumber(NumberKind.Zero));
            _jerkStartCondition = Evaluate(3, NumberFactory.CreateNumber(NumberKind.Zero));
            _jerkEndCondition = Evaluate(3, NumberFactory.CreateNumber(NumberKind.Zero));
        }

        /// <summary>
        /// Fills the copy with defaults, then takes over all six conditions and rebuilds the
        /// coefficients once, instead of going through the setters, each of which would rebuild.
        /// </summary>
        public override INormedFunction Clone()
        {
            var clone = new NormedPolynomial7Function() { NumberFactory = NumberFactory };
            clone.InitializeMembers();
            clone._velocityStartCondition = _velocityStartCondition;
            clone._velocityEndCondition = _velocityEndCondition;
            clone._accelarationStartCondition = _accelarationStartCondition;
            clone._accelarationEndCondition = _accelarationEndCondition;
            clone._jerkStartCondition = _jerkStartCondition;
            clone._jerkEndCondition = _jerkEndCondition;
            clone.UpdateCoefficients();
            return clone;
        }

        public override INumber Evaluate(byte degree, INumber x)
        {
            // Index i multiplies x^i. The list is rebuilt on every call, so it reflects the latest
            // coefficients.
            var coefficents = new List<INumber> { Coefficient0, Coefficient1, Coefficient2, Coefficient3, Coefficient4, Coefficient5, Coefficient6, Coefficient7 }.AsReadOnly();
            return EvaluatePolynomial(degree, x, coefficents);
        }

        public override byte MaximumDegree => 7;

        #region IGesPolynomial5Function

        public override bool IsVelocityStartConditionAdjustable => true;
        public override bool IsVelocityEndConditionAdjustable => true;
        /// <summary>
        /// Each setter stores the value and recomputes all eight coefficients at once, so the
        /// conditions may be set in any order.
        /// </summary>
        public override INumber VelocityStartCondition
        {
            get => _velocityStartCondition;
            set
            {
                _velocityStartCondition = value;
                UpdateCoefficients();
            }
        }

        public override bool IsAccelerationStartConditionAdjustable => true;
        public override bool IsAccelerationEndConditionAdjustable => true;

        public override INumber AccelerationStartCondition
        {
            get => _accelarationStartCondition;
            set
            {
                _accelarationStartCondition = value;
                UpdateCoefficients();
            }
        }

        public override INumber VelocityEndCondition
        {
            get => _velocityEndCondition;
            set
            {
                _velocityEndCondition = value;
                UpdateCoefficients();
            }
        }

        public override INumber AccelerationEndCondition
        {
            get => _accelarationEndCondition;
            set
            {
                _accelarationEndCondition = value;
                UpdateCoefficients();
            }
        }

        /// <summary>
        /// Unlike the quintic, jerk is a free condition at both ends, because eight coefficients
        /// leave room for two more constraints.
        /// </summary>
        public override bool IsJerkStartConditionAdjustable => true;

        public override INumber JerkStartCondition
        {
            get => _jerkStartCondition;
            set
            {
                _jerkStartCondition = value;
                UpdateCoefficients();
            }
        }

        public override bool IsJerkEndConditionAdjustable => true;

        public override INumber JerkEndCondition
        {
            get => _jerkEndCondition;
            set
            {
                _jerkEndCondition = value;
                UpdateCoefficients();
            }
        }

        public override string ToString() => Resources.LocalizedText13;

        #endregion IGesPolynomial5Function

        /// <summary>
        /// Written only by InitializeMembers and UpdateCoefficients.
        /// </summary>
        public INumber Coefficient0
        {
            get => _c0;
            private set => _c0 = value;
        }

        public INumber Coefficient1
        {
            get => _c1;
            private set => _c1 = value;
        }

        public INumber Coefficient2
        {
            get => _c2;
            private set => _c2 = value;
        }

        public INumber Coefficient3
        {
            get => _c3;
            private set => _c3 = value;
        }

        public INumber Coefficient4
        {
            get => _c4;
            private set => _c4 = value;
        }

        public INumber Coefficient5
        {
            get => _c5;
            private set => _c5 = value;
        }

        public INumber Coefficient6
        {
            get => _c6;
            private set => _c6 = value;
        }

        public INumber Coefficient7
        {
            get => _c7;
            private set => _c7 = value;
        }

        /// <summary>
        /// Solves for the degree-seven polynomial with p(0) = 0 and p(1) = 1 that meets all six
        /// conditions: c1 to c3 follow directly from the start conditions as v0, a0/2 and j0/6, and
        /// c4 to c7 are the closed-form solution of the four end equations.
        /// </summary>
        private void UpdateCoefficients()
        {
            Coefficient0 = NumberFactory.CreateNumber(NumberKind.Zero);
            Coefficient1 = VelocityStartCondition;
            Coefficient2 = AccelerationStartCondition.Div(2);
            Coefficient3 = JerkStartCondition.Div(6);

            // In each of c4 to c7 the trailing constant is the default coefficient, and each
            // condition's terms across c1 to c7 sum to zero, so p(1) stays 1. For start velocity:
            // 1 - 20 + 45 - 36 + 10 = 0.
            Coefficient4 = VelocityStartCondition.Mul(-20)
                .Sub(AccelerationStartCondition.Mul(5))
                .Sub(JerkStartCondition.Mul(2).Div(3))
                .Sub(VelocityEndCondition.Mul(15))
                .Add(AccelerationEndCondition.Mul(2.5))
                .Sub(JerkEndCondition.Div(6))
                .Add(35);

            // Example: start velocity 1 with all else 0 gives c1 = 1, c4 = 15, c5 = -39, c6 = 34,
            // c7 = -10, so p(1) = 1 + 15 - 39 + 34 - 10 = 1 and p'(1) = 1 + 60 - 195 + 204 - 70 =
            // 0.
            Coefficient5 = VelocityStartCondition.Mul(45)
                .Add(AccelerationStartCondition.Mul(10))
                .Add(JerkStartCondition)
                .Add(VelocityEndCondition.Mul(39))
                .Add(AccelerationEndCondition.Mul(-7))
                .Add(JerkEndCondition.Div(2))
                .Sub(84);

            // Div(-3) and Div(-2) carry the sign in the divisor, giving minus two thirds of the
            // start jerk and minus half of the end jerk.
            Coefficient6 = VelocityStartCondition.Mul(-36)
                .Add(AccelerationStartCondition.Mul(-7.5))
                .Add(JerkStartCondition.Mul(2).Div(-3))
                .Add(VelocityEndCondition.Mul(-34))
                .Add(AccelerationEndCondition.Mul(6.5))
                .Add(JerkEndCondition.Div(-2))
                .Add(70);

            // With all conditions zero this reduces to -20, and the default coefficients give
            // p'''(1) = 840 - 5040 + 8400 - 4200 = 0, matching a zero end jerk.
            Coefficient7 = VelocityStartCondition.Mul(10)
                .Add(AccelerationStartCondition.Mul(2))
                .Add(JerkStartCondition.Div(6))
                .Add(VelocityEndCondition.Mul(10))
                .Add(AccelerationEndCondition.Mul(-2))
                .Add(JerkEndCondition.Div(6))
                .Sub(20);
        }
    }
}
