using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Implementations.Model.Functions.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Lanrovel.Motion.Implementations.Model.Functions.ScaledFunctions
{
    /// <summary>
    /// The class <see cref="ModifiedSineFunction"/> represents a modified sine shaped motion function. You can set
    /// the first order start and end condition via the properties <see cref="VelocityStartCondition"/> and <see cref="VelocityEndCondition"/>.
    /// The acceleration start and end conditions are taken from the normed function.
    /// You must specify the interval bounds in the form of points by the <see cref="Position"/>
    /// and <see cref="EndPosition"/> properties.
    /// This class is not thread safe.
    /// </summary>
    [VersionStamp("1.0.0.0")]
    public class ModifiedSineFunction : NormalizedFunctionBase, IModifiedSineFunction
    {
        #region Fields

        ///<dd>The position start point.</dd>
        private ExtremumPoint startPoint;
        ///<dd>The position end point.</dd>
        private ExtremumPoint endPoint;
        ///<dd>The velocity start condition for the motion function.</dd>
        private INumber unscaledVelocityStart;
        ///<dd>The velocity end condition for the motion function.</dd>
        private INumber unscaledVelocityEnd;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Construct an instance of <see cref="ModifiedSineFunction"/>.
        /// </summary>
        /// <param name="normedFunction">The normed function which is to be scaled.</param>
        /// <param name="classification">The classification of the function.</param>
        public ModifiedSineFunction(INormedModifiedSineFunction normedFunction, FunctionClassification classification)
            : base(normedFunction, classification)
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Stellt fest, ob die Geschwindigkeits Anfangsbedingung editierbar / verstellbar ist.
        /// Gibt TRUE wenn die Editierbar ist, andernfalls FALSE.
        /// </summary>
        public bool IsVelocityStartConditionAdjustable
        {
            get { return NormedModifiedSineFunction.IsVelocityStartConditionAdjustable; }
        }

        /// <summary>
        /// Ruft den aktuellen Geschwindigkeit Anfangsbedingung ab oder legt sie fest.
        /// </summary>
        public virtual INumber VelocityStartCondition
        {
            set
            {
                if (!IsVelocityStartConditionAdjustable)
                {
                    // Callers must check IsVelocityStartConditionAdjustable first, as
                    // ResetMarginValues and both flip methods do.
                    throw new NotImplementedException();
                }

                // A value whose rounded size exceeds MaxVelocityLimit is dropped without any
                // change or notification.
                if (MathHelper.RoundNumericError(value).IsGreaterThan(MaxVelocityLimit))
                {
                    return;
                }

                // Velocities are kept unscaled, so a later change of Position or EndPosition
                // rescales them instead of changing their physical meaning.
                INumber unscaledValue = Unscale(DerivationOrderBasic.First, value);

                if (unscaledVelocityStart.IsEqualTo(unscaledValue))
                {
                    return;
                }

                // The normed function gets the new value before GetMinimum/GetMaximum run, so the
                // range check sees the curve as it would be with the requested velocity.
                NormedModifiedSineFunction.VelocityStartCondition = Normalize(DerivationOrderBasic.First, value);

                if (IsBoundsCheckingActive)
                {
                    INumber minimumValue = GetMinimum(DerivationOrderBasic.Stationary);
                    INumber maximumValue = GetMaximum(DerivationOrderBasic.Stationary);

                    if (minimumValue.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) ||
                        maximumValue.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax))
                    {
                        INumber scaledOldVS_1 = Scale(DerivationOrderBasic.First, unscaledVelocityStart);
                        INumber scaledVS_1 = OptimizeVS(NormedModifiedSineFunction, scaledOldVS_1, value);

                        if (!scaledOldVS_1.IsEqualTo(scaledVS_1))
                        {
                            // lasse die neu angegebene Eingabe verkleinern/vergrößern für gültige Position
                            unscaledVelocityStart = Unscale(DerivationOrderBasic.First, scaledVS_1);
                            ResetInternalPoints();
                        }

                        // The normed function is always rewritten from the stored unscaled value,
                        // so it keeps neither the rejected request nor a stale value. The stored
                        // value is the old one, or the one OptimizeVS returned if that differs.
                        NormedModifiedSineFunction.VelocityStartCondition = Normalize(DerivationOrderBasic.First, Scale(DerivationOrderBasic.First, unscaledVelocityStart));
                        // Raised even when the request was replaced or rejected, so bound views
                        // read the getter again and show the value actually kept.
                        RaisePropertyChanged("VelocityStartCondition");
                        return;
                    }
                }

                // The requested value is stored only when the range check passed or bounds
                // checking is off.
                unscaledVelocityStart = unscaledValue;

                // While IsModelUpdateActive is false, as inside ResetMarginValues and the flip
                // methods, the internal points are not reset here.
                if (IsModelUpdateActive)
                {
                    ResetInternalPoints();
                }

                RaisePropertyChanged("VelocityStartCondition");
            }

            get { return Scale(DerivationOrderBasic.First, unscaledVelocityStart); }
        }

        /// <summary>
        /// Stellt fest, ob die Beschleunigungs Anfangsbedingung editierbar / verstellbar ist.
        /// Gibt TRUE wenn die Editierbar ist, andernfalls FALSE.
        /// </summary>
        public bool IsAccelerationStartConditionAdjustable
        {
            get { return NormedModifiedSineFunction.IsAccelerationStartConditionAdjustable; }
        }

        /// <summary>
        /// Ruft die Beschleunigungs Anfangsbedingung ab oder legt sie fest.
        /// </summary>
        public INumber AccelerationStartCondition
        {
            get { return Denormalize(DerivationOrderBasic.Second, NormedModifiedSineFunction.AccelerationStartCondition); }
            set {
            }

        }

        /// <summary>
        /// Stellt fest, ob die Geschwindigkeits Endbedingung editierbar / verstellbar ist.
        /// Gibt TRUE wenn die Editierbar ist, andernfalls FALSE.
        /// </summary>
        public bool IsVelocityEndConditionAdjustable
        {
            get { return NormedModifiedSineFunction.IsVelocityEndConditionAdjustable; }
        }

        /// <summary>
        /// Ruft den aktuellen Geschwindigkeit Endbedingung ab oder legt sie fest.
        /// </summary>
        public virtual INumber VelocityEndCondition
        {
            get { return Scale(DerivationOrderBasic.First, unscaledVelocityEnd); }
            set
            {
                if (!IsVelocityEndConditionAdjustable)
                {
                    throw new NotImplementedException();
                }

                if (MathHelper.RoundNumericError(value).IsGreaterThan(MaxVelocityLimit))
                {
                    return;
                }

                INumber unscaledValue = Unscale(DerivationOrderBasic.First, value);

                if(unscaledVelocityEnd.IsEqualTo(unscaledValue))
                {
                    return;
                }

                NormedModifiedSineFunction.VelocityEndCondition = Normalize(DerivationOrderBasic.First, value);

                if (IsBoundsCheckingActive)
                {
                    INumber minimumValue = GetMinimum(DerivationOrderBasic.Stationary);
                    INumber maximumValue = GetMaximum(DerivationOrderBasic.Stationary);

                    if (minimumValue.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) ||
                        maximumValue.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax))
                    {
                        INumber scaledOldVE_1 = Scale(DerivationOrderBasic.First, unscaledVelocityEnd);
                        INumber scaledVE_1 = OptimizeVE(NormedModifiedSineFunction, scaledOldVE_1, value);

                        if (!scaledOldVE_1.IsEqualTo(scaledVE_1))
                        {
                            // lasse die neu angegebene Eingabe verkleinern/vergrößern für gültige Position
                            unscaledVelocityEnd = Unscale(DerivationOrderBasic.First, scaledVE_1);
                            ResetInternalPoints();
                        }

                        NormedModifiedSineFunction.VelocityEndCondition = Normalize(DerivationOrderBasic.First, Scale(DerivationOrderBasic.First, unscaledVelocityEnd));
                        RaisePropertyChanged("VelocityEndCondition");
                        return;
                    }
                }

                unscaledVelocityEnd = unscaledValue;

                if (IsModelUpdateActive)
                {
                    ResetInternalPoints();
                }

                RaisePropertyChanged("VelocityEndCondition");
            }
        }

        /// <summary>
        /// Stellt fest, ob die Beschleunigungs Endbedingung editierbar / verstellbar ist.
        /// Gibt TRUE wenn die Editierbar ist, andernfalls FALSE.
        /// </summary>
        public bool IsAccelerationEndConditionAdjustable
        {
            get { return NormedModifiedSineFunction.IsAccelerationEndConditionAdjustable; }
        }

        /// <summary>
        /// Ruft die Beschleunigungs Endbedingung ab oder legt sie fest.
        /// </summary>
        public INumber AccelerationEndCondition
        {
            get { return Denormalize(DerivationOrderBasic.Second, NormedModifiedSineFunction.AccelerationEndCondition); }
            set {
            }

        }

        /// <summary>
        /// Holt den normierten rechnerischen Ursprung dieser Baugruppe auf dem <see cref="NormalizedFunctionBase"/> als <see cref="INormedModifiedSineFunction"/>.
        /// </summary>
        protected INormedModifiedSineFunction NormedModifiedSineFunction
        {
            // Yields null when NormedFunction is not an INormedModifiedSineFunction.
            get { return NormedFunction as INormedModifiedSineFunction; }
        }

        /// <summary>
        /// Holt die Abschnittspunkte der Funktion für eine <see cref="DerivationOrderBasic" />. Die Punkte werden vorzugsweise
        /// auf der X-Achse gleichmässig verteilt.
        /// <para>
        ///   <list type="table">
        ///   <title>Abarbeitungstabelle für die Rückgabe
        /// </title>
        ///   <listheader>
        ///     <term>Schritt</term>
        ///     <term>Richtung</term>
        ///     <term>Bedingung</term>
        ///     <term>Resultat</term>
        ///   </listheader>
        ///   <item>
        ///     <term>1</term>
        ///     <term>Start bis Ende</term>
        ///     <term></term>
        ///     <term>Berechne die Teilung des rechnerischen Ursprungs, so dass sich der X-Wert von der <see cref="Position" /> bis zur <see cref="EndPosition" />
        /// befindet.</term>
        ///   </item>
        ///   </list>
        /// </para>
        /// </summary>
        /// <param name="degreeOfDerivation">Ordnung des Derivats.</param>
        /// <param name="noOfCurvePoints">Anzahl der für die Darstellung der Kurve verwendeten Punkte.</param>
        /// <param name="converter">Die Funktion wird für jeden zu kalkulierenden Y-Wert aufgerufen, um eine vom Anwender gesetzte
        /// Konvertierung durchzuführen.</param>
        /// <returns>Eine Liste mit den Punkten.</returns>
        public override ReadOnlyCollection<ExtremumPoint> GetInternalPoints(byte degreeOfDerivation, int noOfCurvePoints, Func<INumber, INumber> converter)
        {
            // Points are computed once per derivation degree and reused from ccierelfonobtsmmt
            // while its entry is not null.
            if (ccierelfonobtsmmt[degreeOfDerivation] == null)
            {
                Log.Trace(string.Format(CultureInfo.InvariantCulture, "Calculating internal points of component " + ComponentId.ToString()));
                var internalPointsList = new List<ExtremumPoint>();
                INumber rangeX = EndPosition.X.Sub(Position.X);
                // xMaxFlip is the X at the Lambda split of the interval. Example: Position.X 0,
                // EndPosition.X 100 and Lambda 0.5 give 50.
                var xMaxFlip = Position.X.Add(rangeX.Mul(Lambda));

                if (degreeOfDerivation != DerivationOrderBasic.Second)
                {
                    // Evenly spaced samples. Example: range 100 and 11 points give a step of 10,
                    // so x runs 0, 10, …, 100.
                    var yStepWidth = rangeX.Div(noOfCurvePoints - 1);

                    for (var indexY = 0; indexY < noOfCurvePoints; indexY += 1)
                    {
                        var currentValueX = Position.X.Add(yStepWidth.Mul(indexY));

                        // If accumulated rounding carries x past EndPosition.X, the exact end
                        // point is added instead and sampling stops, so the curve never extends
                        // beyond the interval.
                        if (currentValueX.IsLessOrEqualThan(EndPosition.X))
                        {
                            internalPointsList.Add(new ExtremumPoint2(currentValueX, Evaluate(degreeOfDerivation, currentValueX)));
                        }
                        else
                        {
                            internalPointsList.Add(new ExtremumPoint2(EndPosition.X, Evaluate(degreeOfDerivation, EndPosition.X)));
                            break;
                        }
                        if (currentValueX.IsGreaterOrEqualThan(EndPosition.X))
                        {
                            break;
                        }
                    }
                }
                else
                {
                    var currentValueX = Position.X;
                    var xMaxFlipIncrement = rangeX.Mul(Lambda);

                    for (var indexY = 0; indexY < noOfCurvePoints; indexY += 1)
                    {
                        // The first (noOfCurvePoints - 1) / 3 steps, in integer division, cover
                        // the span from Position.X to xMaxFlip, and the remaining steps cover the
                        // rest. Example: 31 points, range 100 and Lambda 0.5 give 10 steps of 5 up
                        // to x = 50, then steps of 5 again for the remaining 50. With 30 points
                        // the divisor is 29 / 3 = 9.
                        var yStepWidth = (indexY < ((noOfCurvePoints - 1) / 3) ? xMaxFlipIncrement.Div((noOfCurvePoints - 1) / 3) : rangeX.Sub(xMaxFlipIncrement).Div((noOfCurvePoints - 1) / 3));

                        if (currentValueX.IsLessThan(xMaxFlip) && currentValueX.Add(yStepWidth).IsGreaterThan(xMaxFlip))
                        {
                            // A step that would jump across xMaxFlip is pulled back to a tenth of
                            // a first-segment step before it, and the branch below places it the
                            // same distance after it. With the numbers above that offset is 0.5,
                            // so the point lands at 49.5 or 50.5.
                            currentValueX = xMaxFlip.Sub((xMaxFlipIncrement).Div((noOfCurvePoints - 1) / 3).Div(10));
                        }
                        else if (currentValueX.IsGreaterThan(xMaxFlip) && currentValueX.Sub(yStepWidth).IsLessThan(xMaxFlip))
                        {
                            currentValueX = xMaxFlip.Add((xMaxFlipIncrement).Div((noOfCurvePoints - 1) / 3).Div(10));
                        }

                        if (currentValueX.IsLessOrEqualThan(EndPosition.X))
                        {
                            internalPointsList.Add(new ExtremumPoint2(currentValueX, Evaluate(degreeOfDerivation, currentValueX)));
                        }
                        else
                        {
                            internalPointsList.Add(new ExtremumPoint2(EndPosition.X, Evaluate(degreeOfDerivation, EndPosition.X)));
                            break;
                        }

                        if (currentValueX.IsGreaterOrEqualThan(EndPosition.X))
                        {
                            break;
                        }

                        currentValueX = currentValueX.Add(yStepWidth);
                    }
                }

                Log.Trace(String.Format(CultureInfo.InvariantCulture, "Calculated internal points of component " + ComponentId.ToString()));
                ccierelfonobtsmmt[degreeOfDerivation] = internalPointsList.AsReadOnly();
            }

            if (converter != null)
            {
                // The converter is applied to a fresh copy on every call, so the stored points
                // stay unconverted and converted results are never kept.
                return ccierelfonobtsmmt[degreeOfDerivation].Select(point => new ExtremumPoint2(point.X, converter(point.Y))).Cast<ExtremumPoint>().ToList().AsReadOnly();
            }

            return ccierelfonobtsmmt[degreeOfDerivation];

        }

        ///<dd>
        /// Ruft die Startwertposition der Funktion ab oder legt sie fest.
        ///</dd>
        public override ExtremumPoint Position
        {
            get { return startPoint; }
            set
            {
                if (startPoint != null && startPoint.Equals(value))
                {
                    return;
                }

                var originValue = startPoint;

                // Start and end must not share a Y. An equal Y is moved up by PositionTolerance,
                // or down if that would pass RangeMax, and left unchanged if it would then fall
                // below RangeMin. Example: Y 10, tolerance 0.01 and RangeMax 10 give 9.99.
                if (EndPosition != null && EndPosition.Y != null && value.Y.IsEqualTo(EndPosition.Y))
                {
                    INumber valueY_1 = value.Y.Add(PositionTolerance);

                    if (VerticalDisplacementMeasureSystem.RangeMax.IsLessThan(valueY_1))
                    {
                        valueY_1 = value.Y.Sub(PositionTolerance);
                    }

                    if (VerticalDisplacementMeasureSystem.RangeMin.IsGreaterThan(valueY_1))
                    {
                        valueY_1 = value.Y;
                    }

                    startPoint = new ExtremumPoint2(value.X, valueY_1);
                }
                else
                {
                    startPoint = value;
                }

                if (IsBoundsCheckingActive && !mfkpdyqdbltohgnbu)
                {
                    // Update runs before the range check so the normed velocities are renormalized
                    // for the new start point before min and max are read.
                    Update();
                    
                    INumber minimumY = GetMinimum(DerivationOrderBasic.Stationary);
                    INumber maximumY = GetMaximum(DerivationOrderBasic.Stationary);
                    
                    if (minimumY.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) ||
                        minimumY.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax) ||
                        maximumY.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) ||
                        maximumY.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax))
                    {
                        // The previous point is restored without a PropertyChanged. Internal
                        // points and normed velocities are rebuilt because Update already ran with
                        // the rejected point.
                        startPoint = originValue;
                        Update();
                        return;
                    }
                }

                if (IsModelUpdateActive)
                {
                    Update();
                }

                RaisePropertyChanged("Position");
            }
        }

        #endregion Properties

        #region Methods

        ///<dd>
        /// The method <see cref="Clone"/> implements the method <see cref="ICloneable.Clone"/>.
        ///</dd>
        ///<return>Eine Kopie dieses Exemplars als Objekt.</return>
        public override object Clone()
        {
            // The copy gets its own clone of the normed function, so changing one instance does
            // not alter the other's curve.
            var result = new ModifiedSineFunction(NormedFunction.Clone() as INormedModifiedSineFunction, Classification);
            BuildClonedObject(result);
            return result;
        }

        /// <summary>
        /// Resets the margin values of All adjustable conditions.
        /// </summary>
        public override void ResetMarginValues()
        {
            // Suppresses the per-property ResetInternalPoints while several conditions change.
            // IsModelUpdateActive is always true afterwards, even if it was false before.
            IsModelUpdateActive = false;

            try
            {
                var zeroValue = NumberFactory.CreateNumber(NumberKind.Zero);

                if(IsVelocityStartConditionAdjustable)
                {
                    VelocityStartCondition = zeroValue;
                }
                
                if(IsVelocityEndConditionAdjustable)
                {
                    VelocityEndCondition = zeroValue;
                }
                
                if(IsAccelerationStartConditionAdjustable)
                {
                    AccelerationStartCondition = zeroValue;
                }

                if (IsAccelerationEndConditionAdjustable)
                {
                    AccelerationEndCondition = zeroValue;
                }

                // Both jerk conditions report not adjustable, so their throwing setters are never
                // reached from here.
                if (IsJerkStartConditionAdjustable)
                {
                    JerkStartCondition = zeroValue;
                }

                if (IsJerkEndConditionAdjustable)
                {
                    JerkEndCondition = zeroValue;
                }
            }
            finally
            {
                IsModelUpdateActive = true;
            }
        }

        /// <summary>
        /// Build the cloned component.
        /// </summary>
        /// <param name="clonedComponent">The cloned object to build.</param>
        protected override void BuildClonedObject(ModelFunctionBase clonedComponent)
        {
            // Components of any other type are ignored.
            if (!(clonedComponent is ModifiedSineFunction model))
            {
                return;
            }

            base.BuildClonedObject(model);

            model.startPoint = startPoint;
            model.endPoint = endPoint;
            model.unscaledVelocityStart = unscaledVelocityStart;
            model.unscaledVelocityEnd = unscaledVelocityEnd;

            model.AccelerationStartCondition = AccelerationStartCondition;
            model.AccelerationEndCondition = AccelerationEndCondition;
        }

        /// <summary>
        /// Aktualisiert diese Baugruppe.
        /// </summary>
        public override void Update()
        {
            ResetInternalPoints();

            SyncNormedFunction();
        }

        /// <summary>
        /// The normed function holds velocities relative to the current interval, so after any
        /// change of the points they are renormalized from the stored unscaled values. The null
        /// checks cover a call before Initialize has set them.
        /// </summary>
        private void SyncNormedFunction()
        {
            if (unscaledVelocityStart != null)
            {
                NormedModifiedSineFunction.VelocityStartCondition = Normalize(DerivationOrderBasic.First, Scale(DerivationOrderBasic.First, unscaledVelocityStart));
            }

            if (unscaledVelocityEnd != null)
            {
                NormedModifiedSineFunction.VelocityEndCondition = Normalize(DerivationOrderBasic.First, Scale(DerivationOrderBasic.First, unscaledVelocityEnd));
            }
        }

        ///<dd>
        /// Ruft die Endwertposition der Funktion ab oder legt sie fest.
        ///</dd>
        public override ExtremumPoint EndPosition
        {
            get { return endPoint; }
            set
            {
                if (endPoint != null && endPoint.Equals(value))
                {
                    return;
                }

                var originValue = endPoint;

                if (Position.Y != null && value.Y.IsEqualTo(Position.Y))
                {
                    INumber valueY_1 = value.Y.Add(PositionTolerance);

                    if (VerticalDisplacementMeasureSystem.RangeMax.IsLessThan(valueY_1))
                    {
                        valueY_1 = value.Y.Sub(PositionTolerance);
                    }

                    if (VerticalDisplacementMeasureSystem.RangeMin.IsGreaterThan(valueY_1))
                    {
                        valueY_1 = value.Y;
                    }

                    endPoint = new ExtremumPoint2(value.X, valueY_1);
                }
                else
                {
                    endPoint = value;
                }

                if (IsBoundsCheckingActive && !mfkpdyqdbltohgnbu)
                {
                    Update();

                    INumber minimumY = GetMinimum(DerivationOrderBasic.Stationary);
                    INumber maximumY = GetMaximum(DerivationOrderBasic.Stationary);

                    if (minimumY.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) ||
                        minimumY.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax) ||
                        maximumY.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) ||
                        maximumY.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax))
                    {
                        endPoint = originValue;
                        Update();
                        return;
                    }
                }

                if (IsModelUpdateActive)
                {
                    Update();
                }

                RaisePropertyChanged("EndPosition");
            }
        }

        ///<dd>
        /// Initialisiert eine instanz von der Klasse <see cref="ModifiedSineFunction"/>.
        ///</dd>
        ///<param name="dataImplementation">The number set used by this model.</param>
        ///<param name="horizontalMeasureSystem">The horizontal measure system to use for this component.</param>
        ///<param name="verticalMeasureSystem">The vertical measure system to use for this component.</param>
        ///<param name="functionOrder">The maximum order of the function.</param>
        ///<param name="position">The position start point to be used by this component.</param>
        ///<param name="endPosition">The position end point to be used by this component.</param>
        internal override void Initialize(INumberSet dataImplementation, HorizontalMeasureSystem horizontalMeasureSystem, IVerticalMeasureSystem verticalMeasureSystem,
          int functionOrder, ExtremumPoint position, ExtremumPoint endPosition)
        {
            base.Initialize(dataImplementation, horizontalMeasureSystem, verticalMeasureSystem, functionOrder, position, endPosition);

            // Each Initialize starts with Lambda 0.5. This goes through the Lambda setter,
            // including its bounds check.
            Lambda = NumberFactory.CreateNumber(0.5);
            // We need to denormalize our properties

            if (NormedModifiedSineFunction != null)
            {
                // The unscaled velocities are derived from the normed function once here;
                // afterwards they are the stored source and the normed values follow them.
                unscaledVelocityStart = Unscale(DerivationOrderBasic.First, Denormalize(DerivationOrderBasic.First, NormedModifiedSineFunction.VelocityStartCondition));
                unscaledVelocityEnd = Unscale(DerivationOrderBasic.First, Denormalize(DerivationOrderBasic.First, NormedModifiedSineFunction.VelocityEndCondition));
            }
            else
            {
                // Falls back to zero velocities when NormedFunction is not an
                // INormedModifiedSineFunction.
                unscaledVelocityStart = dataImplementation.CreateNumber(NumberKind.Zero);
                unscaledVelocityEnd = dataImplementation.CreateNumber(NumberKind.Zero);
            }
        }

        /// <summary>
        /// Spiegelt die aktuelle Funktion passend vertikal.
        /// Diese Operation ändert die Funktions-Parameter so, dass die Funktion vertikal gespiegelt wird.
        /// </summary>
        public void FlipVertically()
        {
            // Bounds checking is switched off because the intermediate states of the mirror may
            // leave the vertical range. The finally block restores the previous setting.
            IsModelUpdateActive = false;
            var temporaryIsBoundsCheckingActive = IsBoundsCheckingActive;
            IsBoundsCheckingActive = false;

            try
            {
                INumber valueRangeY = GetMinimum(DerivationOrderBasic.Stationary);
                INumber numberRangeY = GetMaximum(DerivationOrderBasic.Stationary);
                var mirrorValueY = valueRangeY.Add(numberRangeY);

                INumber orignalPosY = Position.Y;

                // Das ist notwendig, um den Abfall von "OutOfBounds" bei der valueTempPosition und valueTempPositionEnd zu vermeiden.
                Position = new ExtremumPoint2(Position.X, mirrorValueY);
                EndPosition = new ExtremumPoint2(EndPosition.X, mirrorValueY.Sub(EndPosition.Y));
                Position = new ExtremumPoint2(Position.X, mirrorValueY.Sub(orignalPosY));
                if (IsVelocityStartConditionAdjustable)
                {
                    // A vertical mirror reverses the slope, so the boundary velocities change
                    // sign.
                    VelocityStartCondition = MathHelper.NegateNumber(VelocityStartCondition);
                }

                if (IsVelocityEndConditionAdjustable)
                {
                    VelocityEndCondition = MathHelper.NegateNumber(VelocityEndCondition);
                }

                ResetInternalPoints();

                RaisePropertyChanged("FlipVertically");
            }
            finally
            {
                IsBoundsCheckingActive = temporaryIsBoundsCheckingActive;
                IsModelUpdateActive = true;
            }
        }

        /// <summary>
        /// Spiegelt die aktuelle Funktion passend horizontal.
        /// </summary>
        public void FlipHorizontally()
        {
            IsModelUpdateActive = false;

            var temporaryIsBoundsCheckingActive = IsBoundsCheckingActive;

            try
            {
                IsBoundsCheckingActive = false;

                var valueRangeY = Position.Y;
                var numberRangeY = EndPosition.Y;
                var mirrorValueY = valueRangeY.Add(numberRangeY.Sub(valueRangeY).Div(3));

                // Setze und flippe die lokalen Start- und Endpunkte der Funktion.
                // Das ist notwendig, um den Abfall von "OutOfBounds" bei der valueTempPosition und valueTempPositionEnd zu vermeiden.
                Position = new ExtremumPoint2(Position.X, mirrorValueY);
                // Position is first moved to an intermediate Y so that start and end never share a
                // Y during the swap. Otherwise the EndPosition setter would shift the new end by
                // PositionTolerance. Example: start Y 0 and end Y 30 give an intermediate of 10;
                // the end then becomes 0 and the start becomes 30.
                EndPosition = new ExtremumPoint2(EndPosition.X, valueRangeY);
                Position = new ExtremumPoint2(Position.X, numberRangeY);

                // The split point is mirrored with the interval. Example: Lambda 0.3 becomes 0.7.
                Lambda = NumberFactory.CreateNumber(NumberKind.One).Sub(Lambda);
                // Start and end velocities are swapped and negated together; if either is not
                // adjustable, neither changes.
                if (IsVelocityStartConditionAdjustable && IsVelocityEndConditionAdjustable)
                {
                    // Flippe Anfangs- und Endgeschwindigkeitsbedingungen.
                    var temporaryVelocityEndCondition = VelocityStartCondition;
                    VelocityStartCondition = MathHelper.NegateNumber(VelocityEndCondition);
                    VelocityEndCondition = MathHelper.NegateNumber(temporaryVelocityEndCondition);
                }
                ResetInternalPoints();

                RaisePropertyChanged("FlipHorizontally");
            }
            finally
            {
                IsBoundsCheckingActive = temporaryIsBoundsCheckingActive;
                IsModelUpdateActive = true;
            }
        }

        /// <summary>
        /// Liefert die unterliegende Zeichenkette.
        /// </summary>
        ///<return>Eine Zeichenfolge, die dieses Exemplar darstellt.</return>
        ///<seealso cref="object.ToString"/>
        public override string ToString()
        {
            return Resources.LocalizedText08;
        }

        #endregion Methods

        /// <summary>
        /// Holt oder setzt den Lambda-Wert der Funktion.
        /// </summary>
        /// <value>
        /// Der Lambda-Wert der Funktion.
        /// </value>
        public INumber Lambda
        {
            get { return NormedModifiedSineFunction.Lambda; }
            set
            {
                if (value != null)
                {
                    // Lambda must lie strictly between 0 and 1; a null value skips this check.
                    if (value.IsLessOrEqualThan(0) || value.IsGreaterOrEqualThan(1))
                    {
                        throw new ArgumentOutOfRangeException("The lambda value must lie between 0 and 1.", "value");
                    }
                }

                var originValue = NormedModifiedSineFunction.Lambda;
                NormedModifiedSineFunction.Lambda = value;

                if (IsBoundsCheckingActive)
                {
                    INumber valueRangeY = GetMinimum(DerivationOrderBasic.Stationary);
                    INumber numberRangeY = GetMaximum(DerivationOrderBasic.Stationary);
                    if (valueRangeY.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) ||
                        numberRangeY.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax))
                    {
                        // A Lambda that pushes the curve outside the vertical range is undone, and
                        // Lambda is still raised so bound views read the restored value.
                        NormedModifiedSineFunction.Lambda = originValue;
                        RaisePropertyChanged("Lambda");
                        return;
                    }
                }

                ResetInternalPoints();

                RaisePropertyChanged("Lambda");
                OnLambdaChanged();
            }
        }

        /// <summary>
        /// Tritt auf, wenn die Eigenschaft <see cref="Lambda"/> geändert wird.
        /// </summary>
        protected virtual void OnLambdaChanged()
        {
            RaisePropertyChanged("IsModifiedSineEventProperty");
            RaisePropertyChanged("Lambda");
        }

        
        #region Properties IJerkableFunction

        /// <summary>
        /// Stellt fest, ob die Ruckanfangsbedingung editierbar / verstellbar ist.
        /// Gibt TRUE wenn die Editierbar ist, andernfalls FALSE.
        /// </summary>
        /// <value>
        /// TRUE, falls die Ruckanfangsbedingung editierbar, ansonsten FALSE.
        /// </value>
        public bool IsJerkStartConditionAdjustable
        {
            get { return false; }
        }

        /// <summary>
        /// Ruft die Ruckanfangsbedingung ab oder legt sie fest.
        /// </summary>
        /// <value>
        /// Die Ruckanfangsbedingung.
        /// </value>
        public INumber JerkStartCondition
        {
            get { return Denormalize(DerivationOrderBasic.Third, NormedModifiedSineFunction.JerkStartCondition); }
            // Jerk conditions come only from the normed function; IsJerkStartConditionAdjustable
            // is always false.
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Stellt fest, ob die Ruckendbedingung editierbar / verstellbar ist.
        /// Gibt TRUE wenn die Editierbar ist, andernfalls FALSE.
        /// </summary>
        /// <value>
        /// TRUE, falls die Ruckendbedingung editierbar, ansonsten FALSE.
        /// </value>
        public bool IsJerkEndConditionAdjustable
        {
            get { return false; }
        }

        /// <summary>
        /// Ruft die Ruckendbedingung ab oder legt sie fest.
        /// </summary>
        /// <value>
        /// Die Ruckendbedingung.
        /// </value>
        public INumber JerkEndCondition
        {
            get { return Denormalize(DerivationOrderBasic.Third, NormedModifiedSineFunction.JerkEndCondition); }
            set { throw new NotSupportedException(); }
        }

        #endregion Properties IJerkableFunction
    }
}
