/*
 * Models a fifth-degree polynomial motion function as a scaled wrapper around a normed polynomial,
 * which it receives at construction and reaches through NormedPolynomial5Function. The six
 * coefficient getters read their values from that normed function, and Coefficients packs them in
 * order. Each boundary-condition setter first stores the value through the base class. It then
 * compares the stored result with the previous one and raises change notifications for two
 * coefficient resource names only when the value really changed. Cloning first clones the normed
 * function, then wraps the copy in a new instance, and finally lets BuildClonedObject copy the
 * base-class state onto it.
 */
namespace Lanrovel.Motion.Implementations.Model.Functions.ScaledFunctions
{
    using global::System.Collections.ObjectModel;
    using Lanrovel.Motion.Contracts.Math;
    using Lanrovel.Motion.Contracts.Model;
    using Lanrovel.Motion.Contracts.Model.Functions;
    using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
    using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
    using Lanrovel.Motion.Implementations.Model.Functions.Base;

    /// <summary>
    /// Implementation of the <see cref="IPolynomial5Function"/> interface.
    /// </summary>
    [VersionStamp("1.0.0.0")]
    public class Polynomial5Function
        : ScaledPolynomialFunction,
          IPolynomial5Function
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="Polynomial5Function"/> class.
        /// </summary>
        /// <param name="normedFunction">The encapsulated normed polynomial function.</param>
        /// <param name="classification">The classification of the function.</param>
        public Polynomial5Function(INormedPolynomial5Function normedFunction, FunctionClassification classification)
            : base(normedFunction, classification)
        {
        }

        #endregion

        #region Members

        /// <inheritdoc />
        public INumber C0
        {
            get
            {
                // The coefficient is returned as the normed function holds it, with no Denormalize
                // step, unlike the jerk conditions further down.
                return this.NormedPolynomial5Function.C0;
            }
        }

        /// <inheritdoc />
        public INumber C1
        {
            get
            {
                return this.NormedPolynomial5Function.C1;
            }
        }

        /// <inheritdoc />
        public INumber C2
        {
            get
            {
                return this.NormedPolynomial5Function.C2;
            }
        }

        /// <inheritdoc />
        public INumber C3
        {
            get
            {
                return this.NormedPolynomial5Function.C3;
            }
        }

        /// <inheritdoc />
        public INumber C4
        {
            get
            {
                return this.NormedPolynomial5Function.C4;
            }
        }

        /// <inheritdoc />
        public INumber C5
        {
            get
            {
                return this.NormedPolynomial5Function.C5;
            }
        }

        /// <inheritdoc />
        public override ReadOnlyCollection<INumber> Coefficients
        {
            get
            {
                // The array index equals the coefficient number, so Coefficients[0] is C0 and
                // Coefficients[5] is C5. A new array and collection are built on every access, so
                // later changes to the function are not reflected in a collection obtained
                // earlier.
                var coefficients = new[] { this.C0, this.C1, this.C2, this.C3, this.C4, this.C5 };

                return new ReadOnlyCollection<INumber>(coefficients);
            }
        }

        /// <inheritdoc />
        public override INumber VelocityStartCondition
        {
            get
            {
                return base.VelocityStartCondition;
            }

            set
            {
                // The old value is captured before the base setter runs so that the outcome of the
                // assignment can be compared against it.
                var backupValue = base.VelocityStartCondition;

                base.VelocityStartCondition = value;

                // The comparison reads back the stored value rather than the incoming one, so an
                // assignment the base class leaves equal to the old value raises no notifications.
                if (base.VelocityStartCondition.IsEqualTo(backupValue))
                {
                    return;
                }

                // A changed start velocity raises notifications for the C0 and C1 resource names;
                // the end-side setters use other pairs.
                this.RaisePropertyChanged(Resources.PolynomialC0);

                this.RaisePropertyChanged(Resources.PolynomialC1);
            }
        }

        /// <inheritdoc />
        public override INumber VelocityEndCondition
        {
            get
            {
                return base.VelocityEndCondition;
            }

            set
            {
                var backupValue = base.VelocityEndCondition;

                base.VelocityEndCondition = value;

                // Same read-back comparison as in the start setter; an unchanged value returns
                // before any notification is raised.
                if (base.VelocityEndCondition.IsEqualTo(backupValue))
                {
                    return;
                }

                // A changed end velocity raises notifications for the C3 and C4 resource names,
                // the same pair that EndPosition raises.
                this.RaisePropertyChanged(Resources.PolynomialC3);

                this.RaisePropertyChanged(Resources.PolynomialC4);
            }
        }

        /// <inheritdoc />
        public override INumber AccelerationStartCondition
        {
            get
            {
                return base.AccelerationStartCondition;
            }

            set
            {
                var backupValue = base.AccelerationStartCondition;

                base.AccelerationStartCondition = value;

                // As with velocity, equality is tested on the value the base class actually
                // stored.
                if (base.AccelerationStartCondition.IsEqualTo(backupValue))
                {
                    return;
                }

                // A changed start acceleration raises notifications for the C0 and C2 resource
                // names.
                this.RaisePropertyChanged(Resources.PolynomialC0);

                this.RaisePropertyChanged(Resources.PolynomialC2);
            }
        }

        /// <inheritdoc />
        public override INumber AccelerationEndCondition
        {
            get
            {
                return base.AccelerationEndCondition;
            }

            set
            {
                var backupValue = base.AccelerationEndCondition;

                base.AccelerationEndCondition = value;

                if (base.AccelerationEndCondition.IsEqualTo(backupValue))
                {
                    return;
                }

                // A changed end acceleration raises notifications for the C1 and C2 resource
                // names.
                this.RaisePropertyChanged(Resources.PolynomialC1);

                this.RaisePropertyChanged(Resources.PolynomialC2);
            }
        }

        /// <inheritdoc />
        public override INumber JerkStartCondition
        {
            get
            {
                // Jerk has only a getter here and is never stored as a condition. It is computed
                // by the normed function and passed through Denormalize with the argument 3.
                return this.Denormalize(3, this.NormedPolynomial5Function.JerkStartCondition);
            }
        }

        /// <inheritdoc />
        public override INumber JerkEndCondition
        {
            get
            {
                // Like the start jerk, this value comes from the normed polynomial function.
                return this.Denormalize(3, this.NormedPolynomial5Function.JerkEndCondition);
            }
        }

        /// <inheritdoc />
        public override ExtremumPoint Position
        {
            get
            {
                return base.Position;
            }

            set
            {
                var backupValue = base.Position;

                base.Position = value;

                // When the previous position was null, the early return is skipped, so both
                // notifications fire even if the new value is null as well.
                if (backupValue != null && backupValue.Equals(base.Position))
                {
                    return;
                }

                // A changed start position raises notifications for the C0 and C5 resource names.
                this.RaisePropertyChanged(Resources.PolynomialC0);

                this.RaisePropertyChanged(Resources.PolynomialC5);
            }
        }

        /// <inheritdoc />
        public override ExtremumPoint EndPosition
        {
            get
            {
                return base.EndPosition;
            }

            set
            {
                var backupValue = base.EndPosition;

                base.EndPosition = value;

                // Same null handling as Position: a null previous end position always counts as a
                // change.
                if (backupValue != null && backupValue.Equals(base.EndPosition))
                {
                    return;
                }

                this.RaisePropertyChanged(Resources.PolynomialC3);

                this.RaisePropertyChanged(Resources.PolynomialC4);
            }
        }

        /// <inheritdoc />
        public override object Clone()
        {
            // Clone normed function
            var clonedNormedFunction = this.NormedFunction.Clone();

            // Create function instance
            var clonedFunction = new Polynomial5Function(clonedNormedFunction as INormedPolynomial5Function, this.Classification);

            // Build cloned object.
            this.BuildClonedObject(clonedFunction);

            // Return function.
            return clonedFunction;
        }

        /// <inheritdoc />
        protected override void BuildClonedObject(ModelFunctionBase clonedComponent)
        {
            // If the target is not a Polynomial5Function, the method returns without calling the
            // base, so none of the base-class state is copied onto it.
            var function = clonedComponent as Polynomial5Function;

            if (function == null)
            {
                return;
            }

            base.BuildClonedObject(function);
        }

        #endregion

        /// <summary>
        /// Gets the encapsulated normed function of the current function.
        /// </summary>
        public INormedPolynomial5Function NormedPolynomial5Function
        {
            get
            {
                // The as-cast yields null instead of throwing when NormedFunction is not an
                // INormedPolynomial5Function, and every coefficient and jerk getter above
                // dereferences this result.
                return this.NormedFunction as INormedPolynomial5Function;
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // The text comes from a localized resource and does not include the coefficient
            // values.
            return Resources.LocalizedText12;
        }
    }
}
