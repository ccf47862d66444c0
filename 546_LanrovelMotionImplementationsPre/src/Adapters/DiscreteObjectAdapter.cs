/*
 * Adapts a bounded curve function for the presenter by forwarding point, scaling and unit queries
 * to that function and by keeping cached minimum and maximum Y values per degree of derivation.
 * The constructor fills both caches with placeholder numbers, and UpdateMinimumAndMaximum later
 * overwrites them from the function's GetMinimum and GetMaximum. Scaling members cast the function
 * to IScaledFunction and translate between the two scaling enums. Control-point support is
 * partial: GetControlPoints returns null here, and relocation is always allowed but its range
 * check comes from the base class.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;

namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    /// <summary>
    /// Subclasses such as the quadratic parabola adapter override GetControlPoints and
    /// MinimumPoints to add real control points on top of this forwarding layer.
    /// </summary>
    public class DiscreteObjectAdapter : MathematicalObjectAdapter, GraphicalObjectAdapter2, CurveAdapter, IComponentAdapter,
        IElementAdapter, System.ComponentModel.INotifyPropertyChanged, IAspectRatioAdapter, IPresenterElement
    {
        #region Fields
        /// <summary>
        /// The same function instance is passed to the base constructor, so this adapter and its
        /// base share one underlying function.
        /// </summary>
        private readonly BoundedCurveFunction discreteFunction;
        /// <summary>
        /// Each entry holds the cached maximum for one degree of derivation, with the index being
        /// the degree.
        /// </summary>
        private readonly Collection<INumber> maximumYValues;
        private readonly Collection<INumber> minimumYValues;
        private string comment;
        /// <summary>
        /// Only stored and returned by OverrideWithUserControlPoint; nothing in this class reads
        /// it.
        /// </summary>
        private IPoint userControlPoint;
        #endregion Fields

        #region Constructor
        public DiscreteObjectAdapter(BoundedCurveFunction discreteFunction,
            MeasureSystemObjectAdapter hMeasureSystemObjectAdapter,
            MeasureSystemObjectAdapter vMeasureSystemObjectAdapter) : base(discreteFunction, hMeasureSystemObjectAdapter, vMeasureSystemObjectAdapter)
        {
            this.discreteFunction = discreteFunction;
            // Both caches start with four entries because UpdateMinimumAndMaximum writes through
            // the indexer, and Collection's indexer replaces an existing slot rather than adding
            // one, so any index it writes must be below four.
            minimumYValues = new Collection<INumber>
                             {
                                 NumberFactory.CreateNumber((NumberKind) ConstantLookup.Get2(0)),
                                 NumberFactory.CreateNumber((NumberKind) ConstantLookup.Get2(0)),
                                 NumberFactory.CreateNumber((NumberKind) ConstantLookup.Get2(0)),
                                 NumberFactory.CreateNumber((NumberKind) ConstantLookup.Get2(0))
                             };
            maximumYValues = new Collection<INumber>
                             {
                                 NumberFactory.CreateNumber((NumberKind) ConstantLookup.Get2(0)),
                                 NumberFactory.CreateNumber((NumberKind) ConstantLookup.Get2(0)),
                                 NumberFactory.CreateNumber((NumberKind) ConstantLookup.Get2(0)),
                                 NumberFactory.CreateNumber((NumberKind) ConstantLookup.Get2(0))
                             };
        }
        #endregion Constructor

        #region GraphicalObjectAdapter2 Members

        #region Properties
        public IPoint OverrideWithUserControlPoint
        {
            #region Get
            get
            {
                return userControlPoint;
            }
            #endregion Get

            #region Set
            set
            {
                userControlPoint = value;
            }
            #endregion Set
        }

        public ReadOnlyCollection<INumber> MinimumYValues
        {
            // Returns a new list each call, so a caller keeps a snapshot that later
            // UpdateMinimumAndMaximum calls do not change.
            get { return minimumYValues.ToList().AsReadOnly(); }
        }

        public ReadOnlyCollection<INumber> MaximumYValues
        {
            get { return maximumYValues.ToList().AsReadOnly(); }
        }

        public virtual int MinimumPoints
        {
            // Virtual so derived adapters can require a different number of points; the quadratic
            // adapter overrides it.
            get { return ConstantLookup.Get2(4); }
        }
        #endregion Properties

        #region Methods
        public ReadOnlyCollection<IPoint> GetInternalPoints(byte degreeOfDerivation, int noOfCurvePoints,
            Func<INumber, INumber> converter)
        {
            // The function's result is copied into a new list before being wrapped, unlike the
            // export variant below, which returns the function's collection as is.
            return discreteFunction.GetInternalPoints(degreeOfDerivation, noOfCurvePoints, converter).ToList().AsReadOnly();
        }

        public ReadOnlyCollection<IPoint> GetInternalPointsForExport(byte degreeOfDerivation,
            int noOfCurvePoints)
        {
            return discreteFunction.GetInternalPointsForExport(degreeOfDerivation, noOfCurvePoints);
        }

        public INumber Scale(byte degreeOfDerivation, INumber a)
        {
            // The function must also implement IScaledFunction, otherwise this cast and those in
            // the other scaling members throw InvalidCastException.
            return ((IScaledFunction) discreteFunction).Scale(degreeOfDerivation, a);
        }

        public INumber Unscale(byte degreeOfDerivation, INumber a)
        {
            return ((IScaledFunction) discreteFunction).Unscale(degreeOfDerivation, a);
        }

        public INumber VerticalScaleFactor
        {
            get { return ((IScaledFunction) discreteFunction).VerticalScaleFactor; }
        }

        public ScalingType VerticalScaling
        {
            #region Get
            get
            {
                // Any scaling value other than None or FactorCalculation is reported as Norm, so
                // an added ScalingType2 member would also read back as Norm.
                switch (((IScaledFunction) discreteFunction).VerticalScaling)
                {
                    case ScalingType2.None : return ScalingType.None;
                    case ScalingType2.FactorCalculation : return ScalingType.Factor;
                    default : return ScalingType.Norm;
                }
            }
            #endregion Get

            #region Set
            set
            {
                // Mirrors the getter: None and Factor map one to one, and every other value,
                // including Norm, is stored as NormCalculation.
                switch (value)
                {
                    case ScalingType.None:
                        ((IScaledFunction)discreteFunction).VerticalScaling = ScalingType2.None;
                        break;
                    case ScalingType.Factor:
                        ((IScaledFunction)discreteFunction).VerticalScaling = ScalingType2.FactorCalculation;
                        break;
                    default:
                        ((IScaledFunction)discreteFunction).VerticalScaling = ScalingType2.NormCalculation;
                        break;
                }
            }
            #endregion Set
        }
        #endregion Methods
        #endregion GraphicalObjectAdapter2 Members

        #region IDiscreteFunctionAdapter Members

        #region Properties
        public string Comment
        {
            get => comment;
            set
            {
                // Raising the notification only on an actual change avoids redundant refreshes
                // when the same text is assigned again.
                if (comment != value)
                {
                    comment = value;
                    InvokePropertyChanged(ResourceStringLoader.GetString(11129));
                }
            }
        }
        #endregion Properties

        #region Methods
        public string GetVerticalScaleUnit(byte degreeOfDerivation)
        {
            return ((IScaledFunction) discreteFunction).GetVerticalScaleUnit(degreeOfDerivation);
        }

        public string HorizontalScaleUnit
        {
            // Unlike the vertical unit, the horizontal unit does not depend on the degree of
            // derivation.
            get { return discreteFunction.HorizontalDisplacementMeasureSystem.Unit; }
        }
        #endregion Methods

        #endregion IDiscreteFunctionAdapter Members

        #region IControlPointsAdapter Members

        #region Methods
        public virtual ReadOnlyCollection<IPoint> GetControlPoints(byte degreeOfDerivation)
        {
            // Callers must handle null here; derived adapters return real lists.
            return null;
        }
        #endregion Methods

        #endregion IControlPointsAdapter Members

        #region IControlPointsRelocator Members

        #region Methods
        /// <summary>
        /// Sealed so no subclass can turn relocation off.
        /// </summary>
        public sealed override bool CanRelocateControlPoint()
        {
            return true;
        }

        /// <summary>
        /// Sealed to keep the base class range check for every subclass.
        /// </summary>
        public sealed override bool CanRelocateControlPointTo(int controlPointIndex, IPoint location)
        {
            return base.CanRelocateControlPointTo(controlPointIndex, location);
        }
        #endregion Methods

        #endregion IControlPointsRelocator Members

        #region IInternalMinMaxProvider Members

        #region Methods
        public void UpdateMinimumAndMaximum()
        {
            // The index i is used both as the degree passed to the function and as the cache slot,
            // so every value it takes must be a valid index into the four-entry caches.
            for (byte i = (byte) ConstantLookup.Get2(0); i < ConstantLookup.Get2(7); i = (byte) (i + ConstantLookup.Get2(1)))
            {
                minimumYValues[i] = discreteFunction.GetMinimum(i);
                maximumYValues[i] = discreteFunction.GetMaximum(i);
            }
        }
        #endregion Methods

        #endregion IInternalMinMaxProvider Members
    }
}
