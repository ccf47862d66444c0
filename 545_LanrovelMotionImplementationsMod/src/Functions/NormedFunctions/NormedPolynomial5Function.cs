/*
 * Describes a normalised quintic motion profile on x from 0 to 1 whose position runs from 0 at the
 * start to 1 at the end, with start and end velocity and acceleration as adjustable boundary
 * conditions. The four condition fields are the inputs. UpdateCoefficients derives the six
 * coefficients from them, and every condition setter calls it, so the coefficients always match
 * the latest conditions. Evaluate passes the coefficients in ascending power order to the base
 * class's EvaluatePolynomial, and jerk is read back through it. InitializeMembers has to run
 * before any condition is read, because it fills both the coefficients and the conditions.
 */
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using System.Collections.Generic;

namespace Lanrovel.Motion.Implementations.Model.Functions.NormedFunctions
{
    public class NormedPolynomial5Function : NormedFunctionBase, INormedPolynomial5Function
    {
        /// <summary>
        /// Boundary conditions, the only inputs of the profile; the coefficient fields below are
        /// always recomputed from them.
        /// </summary>
        private INumber _velocityStartCondition;
        private INumber _accelarationStartCondition;
        private INumber _velocityEndCondition;
        private INumber _accelarationEndCondition;
        private INumber _c0;
        private INumber _c1;
        private INumber _c2;
        private INumber _c3;
        private INumber _c4;
        private INumber _c5;

        /// <summary>
        /// Starts from 10x^3 - 15x^4 + 6x^5, which goes from 0 to 1 with its first and second
        /// derivatives zero at both ends (at x = 1: 30 - 60 + 30 = 0 and 60 - 180 + 120 = 0). The
        /// four conditions are then read back from it, so they all begin at zero, and
        /// UpdateCoefficients with those values reproduces the same coefficients.
        /// </summary>
        protected override void InitializeMembers()
        {
            Coefficient0 = NumberFactory.CreateNumber(NumberKind.Zero);
            Coefficient1 = NumberFactory.CreateNumber(NumberKind.Zero);
            Coefficient2 = NumberFactory.CreateNumber(NumberKind.Zero);
            Coefficient3 = NumberFactory.CreateNumber(10);
            Coefficient4 = NumberFactory.CreateNumber(-15);
            Coefficient5 = NumberFactory.CreateNumber(6);
            _velocityStartCondition = Evaluate(1, NumberFactory.CreateNumber(NumberKind.Zero));
            _velocityEndCondition = Evaluate(1, NumberFactory.CreateNumber(NumberKind.One));
            _accelarationStartCondition = Evaluate(2, NumberFactory.CreateNumber(NumberKind.Zero));
            _accelarationEndCondition = Evaluate(2, NumberFactory.CreateNumber(NumberKind.One));
        }

        /// <summary>
        /// Initialises the copy first so that every field holds a value, then takes over this
        /// instance's four conditions and rebuilds the coefficients once, rather than going through
        /// the setters, each of which would rebuild.
        /// </summary>
        public override INormedFunction Clone()
        {
            var clone = new NormedPolynomial5Function() { NumberFactory = NumberFactory };
            clone.InitializeMembers();
            clone._velocityStartCondition = _velocityStartCondition;
            clone._velocityEndCondition = _velocityEndCondition;
            clone._accelarationStartCondition = _accelarationStartCondition;
            clone._accelarationEndCondition = _accelarationEndCondition;
            clone.UpdateCoefficients();
            return clone;
        }

        public override INumber Evaluate(byte degree, INumber x)
        {
            // Index i of the list is the coefficient of x^i. The list is rebuilt on every call, so
            // it always reflects the current coefficients.
            var coefficents = new List<INumber> { Coefficient0, Coefficient1, Coefficient2, Coefficient3, Coefficient4, Coefficient5 }.AsReadOnly();
            return EvaluatePolynomial(degree, x, coefficents);
        }

        public override byte MaximumDegree => 5;

        #region IGesPolynomial5Function

        public override bool IsVelocityStartConditionAdjustable => true;
        public override bool IsVelocityEndConditionAdjustable => true;
        /// <summary>
        /// Each condition setter stores the value and immediately recomputes all coefficients from
        /// all four conditions, so the conditions can be set in any order; setting all four
        /// rebuilds four times.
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

        public override string ToString() => Resources.LocalizedText12;

        #endregion IGesPolynomial5Function

        /// <summary>
        /// Read-only from outside; only InitializeMembers and UpdateCoefficients write the
        /// coefficients.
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

        /// <summary>
        /// Solves for the quintic with p(0) = 0 and p(1) = 1 that meets the four conditions: c1 and
        /// c2 fix start velocity and acceleration directly, and c3 to c5 solve the three end
        /// equations. The constants 10, -15 and 6 sum to 1, and each condition's terms across c1 to
        /// c5 sum to zero, so p(1) stays 1. Example: start velocity 1 with the rest 0 gives c1 = 1,
        /// c3 = 4, c4 = -7, c5 = 3, so p(1) = 1 + 4 - 7 + 3 = 1 and p'(1) = 1 + 12 - 28 + 15 = 0.
        /// </summary>
        private void UpdateCoefficients()
        {
            Coefficient0 = NumberFactory.CreateNumber(NumberKind.Zero);
            Coefficient1 = VelocityStartCondition;
            Coefficient2 = AccelerationStartCondition.Div(2);

            // Each coefficient starts from its default value and accumulates the condition terms;
            // the chain of reassignments builds a single sum.
            Coefficient3 = NumberFactory.CreateNumber(10);
            Coefficient3 = Coefficient3.Sub(VelocityStartCondition.Mul(6));
            Coefficient3 = Coefficient3.Sub(VelocityEndCondition.Mul(4));
            Coefficient3 = Coefficient3.Sub(AccelerationStartCondition.Mul(1.5));
            Coefficient3 = Coefficient3.Add(AccelerationEndCondition.Div(2));

            Coefficient4 = NumberFactory.CreateNumber(-15);
            Coefficient4 = Coefficient4.Add(VelocityStartCondition.Mul(8));
            Coefficient4 = Coefficient4.Add(VelocityEndCondition.Mul(7));
            Coefficient4 = Coefficient4.Add(AccelerationStartCondition.Mul(1.5));
            Coefficient4 = Coefficient4.Sub(AccelerationEndCondition);

            Coefficient5 = NumberFactory.CreateNumber(6);
            Coefficient5 = Coefficient5.Sub(VelocityStartCondition.Mul(3));
            Coefficient5 = Coefficient5.Sub(VelocityEndCondition.Mul(3));
            Coefficient5 = Coefficient5.Sub(AccelerationStartCondition.Div(2));
            Coefficient5 = Coefficient5.Add(AccelerationEndCondition.Div(2));
        }

        #region INormedDerivableFunction

        /// <summary>
        /// Jerk is not a free condition here: with six coefficients it follows from the other
        /// conditions and is read as the third derivative of the current polynomial at each end.
        /// </summary>
        public override bool IsJerkStartConditionAdjustable => false;
        public override INumber JerkStartCondition => Evaluate(3, NumberFactory.CreateNumber(NumberKind.Zero));
        public override bool IsJerkEndConditionAdjustable => false;
        public override INumber JerkEndCondition => Evaluate(3, NumberFactory.CreateNumber(NumberKind.One));

        #endregion INormedDerivableFunction
    }
}
