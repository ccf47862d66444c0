/*
 * Models a motion curve defined by a table of points. The points are normalized and stored in the
 * attached normed interpolation function, and every read of Points scales them back out to the
 * current start, end and vertical bounds. Initialize must run first: it sets the number factory
 * and measure systems, loads a default table from a resource string through ParsePoints, and
 * clamps the bounds. Position, EndPosition, UpperBound and LowerBound share four backing fields,
 * which the Points setter and the bound setters rewrite from the scaled first and last points.
 * GetInternalPoints caches one point list per derivative degree, and the start and end conditions
 * and the extremum queries read from that cache.
 */
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Implementations.Model.Functions.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Lanrovel.Motion.Common;

namespace Lanrovel.Motion.Implementations.Model.Functions.ScaledFunctions
{
  /// <summary>
  /// The InterpolationFunction is a scaled function that is described by a table of points.
  /// Its first and last point define the position and end position of the function. The points are stored
  /// normalized in the normed function and are scaled to the position, the end position and the vertical bounds.
  /// </summary>
  [VersionStamp("1.0.0.0")]
  public class InterpolationFunction : NormalizedFunctionBase, IInterpolationFunction
  {
    #region Fields

    /// <summary>
    /// Backing field of Position; the Points, UpperBound and LowerBound setters overwrite it
    /// directly with the first scaled point.
    /// </summary>
    private ExtremumPoint horizontalVerticalRangeCenter;

    /// <summary>
    /// The point table file path.
    /// </summary>
    private string pointTableFilePath;

    /// <summary>
    /// The resize mode.
    /// </summary>
    private ResizeKind resizeMode = ResizeKind.STRETCH;

    /// <summary>
    /// Backing field of EndPosition; like the start field, it is rewritten with the last scaled
    /// point whenever the points or bounds change.
    /// </summary>
    private ExtremumPoint verticalRange;
    /// <summary>
    /// Backing field of UpperBound, read by ScalePoints as the top of the vertical span.
    /// </summary>
    private INumber verticalRangeCenter;
    /// <summary>
    /// Backing field of LowerBound; ScalePoints places the lowest normalized point on this value.
    /// </summary>
    private INumber verticalRangeRadius;
    /// <summary>
    /// The Original* fields hold the raw, unnormalized values from the last assignment to Points
    /// and are written only by its setter.
    /// </summary>
    private ExtremumPoint originalPosition;
    private ExtremumPoint originalEndPosition;
    private INumber originalMaximum;
    private INumber originalMinimum;
    private ReadOnlyCollection<ExtremumPoint> originalPoints;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Only hands the normed function to the base; the number factory, measure systems, positions
    /// and point table are set later in Initialize, and most members depend on that state.
    /// </summary>
    public InterpolationFunction(INormedFunction normedFunction, FunctionClassification classification)
      : base(normedFunction, classification)
    {
    }

    #endregion

    /// <summary>
    /// Order matters here. NumberFactory, both positions and both bounds must be set before Points
    /// is assigned, because the Points setter normalizes with NumberFactory and then reads the
    /// scaled points, which use Position, EndPosition and the bounds.
    /// </summary>
    internal override void Initialize(INumberSet numberFactory, HorizontalMeasureSystem horizontalDisplacementMeasureSystem,
      IVerticalMeasureSystem verticalDisplacementMeasureSystem, int id, ExtremumPoint position, ExtremumPoint endPosition)
    {
      NumberFactory = numberFactory;
      horizontalVerticalRangeCenter = position;
      this.verticalRange = endPosition;
      HorizontalDisplacementMeasureSystem = horizontalDisplacementMeasureSystem;
      VerticalDisplacementMeasureSystem = verticalDisplacementMeasureSystem;
      // The initial bounds span the start and end heights; a start Y of 2 and an end Y of 5 give
      // an upper bound of 5 and a lower bound of 2.
      verticalRangeCenter = MathHelper.Max(horizontalVerticalRangeCenter.Y, this.verticalRange.Y);
      verticalRangeRadius = MathHelper.Min(horizontalVerticalRangeCenter.Y, this.verticalRange.Y);
      // Loads the default point table; the setter also moves the start and end fields onto the
      // first and last scaled points.
      Points = ParsePoints(Resources.LocalizedText02);
      // ResizeMode is STRETCH unless it was changed before this call. In KEEP_MAX mode the end is
      // placed the original table's width and height away from the start, bypassing the
      // EndPosition setter and its range checks.
      if (ResizeMode == ResizeKind.KEEP_MAX)
      {
        this.verticalRange = new ExtremumPoint2(horizontalVerticalRangeCenter.X.Add(OriginalWidth),
          horizontalVerticalRangeCenter.Y.Add(OriginalHeight));
      }

      // The base receives the caller's position and end position, not the values recomputed above.
      base.Initialize(numberFactory, horizontalDisplacementMeasureSystem, verticalDisplacementMeasureSystem, id, position, endPosition);
      // Clamping goes through the bound setters, so their own checks still apply, such as keeping
      // UpperBound at or above LowerBound.
      if (UpperBound.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax))
      {
        UpperBound = VerticalDisplacementMeasureSystem.RangeMax;
      }

      if (LowerBound.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin))
      {
        LowerBound = VerticalDisplacementMeasureSystem.RangeMin;
      }
    }

    #region Private methods

    /// <summary>
    /// Reads a table of brace-enclosed points such as "{0,0}{0.5,1}{1,2}". Removing "{" and
    /// splitting on "}" yields one entry per point plus an empty tail entry, which the length check
    /// below skips. Input without any "}" gives an empty list, which the Points setter rejects.
    /// </summary>
    private ReadOnlyCollection<ExtremumPoint> ParsePoints(string sets)
    {
      List<ExtremumPoint> points = new List<ExtremumPoint>();
      sets = sets.Replace("{", "");
      string[] strPoints = sets.Split(new [] { '}' });
      if (strPoints.Length > 1)
      {
        // If the first entry contains a ';', the fields are taken to be separated by ';' and the
        // numbers may use a decimal comma. For example, "{0,5;1}{1;2,5}" gives (0.5, 1) and (1,
        // 2.5).
        char decimalSeperator = strPoints[0].Contains(";") ? ';' : ',';
        // With ',' as the field separator the numbers are read in the invariant culture, so
        // decimals must then use '.'.
        CultureInfo culture = CultureInfo.InvariantCulture;
        if (decimalSeperator == ';' && strPoints.Any(x => x.Contains(",")))
        {
          // It may happen that the point x,y coordinates use the decimal comma
          // The CultureInfo to be used for converting them to decimal needs to be changed in that case
          culture = CultureInfo.GetCultureInfo("fr-FR");
        }

        foreach (string strPoint in strPoints)
        {
          string[] coordinates = strPoint.Split(new [] { decimalSeperator });
          // Entries with fewer than two fields, including the empty tail, are dropped. A third
          // field becomes the tagged value of a TaggedPoint. With four or more fields, the extra
          // fields are ignored and the point is kept as a plain ExtremumPoint2.
          if (coordinates.Length >= 2)
          {
            INumber x = NumberFactory.CreateNumber(coordinates[0], culture);
            INumber y = NumberFactory.CreateNumber(coordinates[1], culture);
            if (coordinates.Length == 3)
            {
              INumber a = NumberFactory.CreateNumber(coordinates[2], culture);
              points.Add(new TaggedPoint(x, y, a));
            }
            else
            {
              points.Add(new ExtremumPoint2(x, y));
            }
          }
        }
      }

      return new ReadOnlyCollection<ExtremumPoint>(points);
    }

    #endregion Private methods

    #region Interfaces

    #region I_And_E_Functions

    /// <inheritdoc />
    public bool IsVelocityStartConditionAdjustable => ((IAccelerationConditions)NormedInterpolationFunction).IsVelocityStartConditionAdjustable;

    /// <inheritdoc />
    public INumber VelocityStartCondition
    {
      // The setter discards its value; the start velocity is always the Y of the first cached
      // degree-1 point, so it follows from the table.
      get => GetInternalPoints(1, 0, null)[0].Y;
      set
      {
      }
    }

    /// <inheritdoc />
    public bool IsVelocityEndConditionAdjustable => ((IEndCondition)NormedInterpolationFunction).IsVelocityEndConditionAdjustable;

    /// <inheritdoc />
    public INumber VelocityEndCondition
    {
      // Same for the end: the Y of the last degree-1 point, with the setter ignored.
      get => GetInternalPoints(1, 0, null).Last().Y;
      set
      {
      }
    }

    /// <inheritdoc />
    public bool IsAccelerationStartConditionAdjustable => ((AccelerationStartConditionFunction)NormedInterpolationFunction).IsAccelerationStartConditionAdjustable;

    /// <inheritdoc />
    public INumber AccelerationStartCondition
    {
      // Degrees 2 and 3 give the acceleration and jerk conditions the same way, as the first or
      // last Y of GetInternalPoints with no converter.
      get => GetInternalPoints(2, 0, null)[0].Y;
      set
      {
      }
    }

    /// <inheritdoc />
    public bool IsAccelerationEndConditionAdjustable => ((IAccelerationConditions2)NormedInterpolationFunction).IsAccelerationEndConditionAdjustable;

    /// <inheritdoc />
    public INumber AccelerationEndCondition
    {
      get => GetInternalPoints(2, 0, null).Last().Y;
      set
      {
      }
    }

    /// <inheritdoc />
    public bool IsJerkStartConditionAdjustable => ((IDegreeBounds)NormedInterpolationFunction).IsJerkStartConditionAdjustable;

    /// <inheritdoc />
    public INumber JerkStartCondition
    {
      get => GetInternalPoints(3, 0, null)[0].Y;
      set
      {
      }
    }

    /// <inheritdoc />
    public bool IsJerkEndConditionAdjustable => ((IConditionAdjustability)NormedInterpolationFunction).IsJerkEndConditionAdjustable;

    /// <inheritdoc />
    public INumber JerkEndCondition
    {
      get => GetInternalPoints(3, 0, null).Last().Y;
      set
      {
      }
    }

    #endregion

    #region IAsymmetricFunction

    /// <inheritdoc />
    public void FlipHorizontally()
    {
      // Model updates and bounds checking are off while the table is replaced. The finally block
      // restores bounds checking to its earlier value, but it sets IsModelUpdateActive to true
      // even if it was false before.
      IsModelUpdateActive = false;
      var boundsChecking = IsBoundsCheckingActive;
      IsBoundsCheckingActive = false;
      try
      {
        ReadOnlyCollection<ExtremumPoint> points = Points;
        List<ExtremumPoint> newPoints = new List<ExtremumPoint>();
        // Walking backwards while mirroring X about the span keeps X ascending: with Position.X 0
        // and EndPosition.X 10, points at 3 and 8 become 2 and 7, in that order. Y and any tagged
        // value are kept unchanged.
        for (int i = points.Count - 1; i >= 0; i -= 1)
        {
          if (points[i] is IAnnotatedPoint annotatedPoint)
          {
            newPoints.Add(new TaggedPoint(EndPosition.X.Sub(points[i].X.Sub(Position.X)),
              points[i].Y, annotatedPoint.A));
          }
          else
          {
            newPoints.Add(new ExtremumPoint2(EndPosition.X.Sub(points[i].X.Sub(Position.X)),
              points[i].Y));
          }
        }

        // The setter renormalizes the mirrored table and moves the start and end onto it.
        Points = newPoints.AsReadOnly();
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(24771));
      }
      finally
      {
        IsBoundsCheckingActive = boundsChecking;
        IsModelUpdateActive = true;
      }
    }

    /// <inheritdoc />
    public void FlipVertically()
    {
      IsModelUpdateActive = false;
      var boundsChecking = IsBoundsCheckingActive;
      IsBoundsCheckingActive = false;
      try
      {
        ReadOnlyCollection<ExtremumPoint> points = Points;
        // Each Y becomes doubleheight minus Y minus LowerBound, which reverses the order of the
        // heights while keeping the point order. The Points setter renormalizes against the first
        // point and the height range, so only the mirrored shape survives, not this offset; tagged
        // values are negated along with it.
        var doubleheight = MathHelper.Double(UpperBound.Sub(LowerBound));
        List<ExtremumPoint> newPoints = new List<ExtremumPoint>();
        foreach (var point in points)
        {
          if (point is IAnnotatedPoint annotatedPoint)
          {
            newPoints.Add(new TaggedPoint(point.X, 
              doubleheight.Sub(point.Y).Sub(LowerBound), MathHelper.Negate(annotatedPoint.A)));
          }
          else
          {
            newPoints.Add(new ExtremumPoint2(point.X,
              doubleheight.Sub(point.Y).Sub(LowerBound)));
          }
            
        }

        Points = newPoints.AsReadOnly();
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(24731));
      }
      finally
      {
        IsBoundsCheckingActive = boundsChecking;
        IsModelUpdateActive = true;
      }
    }

    #endregion

    #region IBlendingFunction

    /// <summary>
    /// Position of the first point that was set.
    /// </summary>
    public ExtremumPoint OriginalPosition
    {
      get
      {
        return originalPosition;
      }

      private set
      {
        originalPosition = value;
      }
    }

    /// <summary>
    /// Position of the last point that was set.
    /// </summary>
    public ExtremumPoint OriginalEndPosition
    {
      get
      {
        return originalEndPosition;
      }

      private set
      {
        originalEndPosition = value;
      }
    }

    /// <summary>
    /// Maximum of the points that were set.
    /// </summary>
    public INumber OriginalMaximum
    {
      get
      {
        return originalMaximum;
      }

      private set
      {
        originalMaximum = value;
      }
    }

    /// <summary>
    /// Minimum of the points that were set.
    /// </summary>
    public INumber OriginalMinimum
    {
      get
      {
        return originalMinimum;
      }

      private set
      {
        originalMinimum = value;
      }
    }

    /// <summary>
    /// Original height.
    /// </summary>
    public INumber OriginalHeight
    {
      // Measured from the first to the last point, not from the minimum to the maximum, which
      // OriginalVerticalRange gives. For points (2,1),(4,3),(6,0) the height is -1 and the
      // vertical range is 3.
      get
      {
        return OriginalEndPosition.Y.Sub(OriginalPosition.Y);
      }
    }

    /// <summary>
    /// Original vertical range;
    /// </summary>
    public INumber OriginalVerticalRange
    {
      get
      {
        return OriginalMaximum.Sub(OriginalMinimum);
      }
    }

    /// <summary>
    /// Original width.
    /// </summary>
    public INumber OriginalWidth
    {
      // With the same points the width is 4. KEEP_MAX uses this width and OriginalHeight to place
      // one end relative to the other.
      get
      {
        return OriginalEndPosition.X.Sub(OriginalPosition.X);
      }
    }

    /// <summary>
    /// All points that were set.
    /// </summary>
    public ReadOnlyCollection<ExtremumPoint> OriginalPoints
    {
      get
      {
        return originalPoints;
      }

      private set
      {
        originalPoints = value;
      }
    }

    /// <summary>
    /// All points of the <see cref="IInterpolationFunction"/>.
    /// </summary>
    public ReadOnlyCollection<ExtremumPoint> Points
    {
      get
      {
        // Recomputed on every read by scaling the normed function's stored points, so each read
        // returns a new collection that reflects the current positions and bounds.
        return ScalePoints(NormedInterpolationFunction.Points);
      }

      set
      {
        // At least two points are required, because the first and last define the span.
        if (value.Count < 2)
        {
          throw new ArgumentException(SharedDataLoader.GetSharedValue(24617));
        }

        // The normed function keeps only normalized values, while the raw input goes into the
        // Original* properties, so later rescaling leaves those unchanged.
        NormedInterpolationFunction.Points = NormalizePoints(value);
        OriginalPosition = value.First();
        OriginalEndPosition = value.Last();
        OriginalMinimum = GetMinimumY(value);
        OriginalMaximum = GetMaximumY(value);
        OriginalPoints = value;
        ResetInternalPoints();
        var points = Points;
        // The start and end fields are written directly, so the Position and EndPosition setters,
        // with their range checks and Update calls, are bypassed. The stored ends become the
        // scaled first and last points rather than the raw ones.
        horizontalVerticalRangeCenter = new ExtremumPoint2(points.First().X, points.First().Y);
        verticalRange = new ExtremumPoint2(points.Last().X, points.Last().Y);
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(32754));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(32761));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(32712));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(32723));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(32678));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31919));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31840));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31867));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31373));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31384));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31337));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31346));
      }
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Gets the internal points for a degree of derivation.
    /// </summary>
    public override ReadOnlyCollection<ExtremumPoint> GetInternalPoints(byte degreeOfDerivation, int noOfCurvePoints, Func<INumber, INumber> converter)
    {
      // Results are cached per degree in all_functions_of_one_degree, and a cached list is
      // returned as is. noOfCurvePoints is not used.
      if (all_functions_of_one_degree[degreeOfDerivation] == null)
      {
        if (degreeOfDerivation == 0)
        {
          all_functions_of_one_degree[degreeOfDerivation] = Points;
        }
        else
        {
          // For degree 1 and up, the base samples twice as many points as the table has. For a
          // 5-point table over X 0 to 10 that is 10 samples, and minXDifference is 10 / 10 * 2 =
          // 2.
          int pointsIncludingBaseFunctionPoints = Points.Count * 2;
          IList<ExtremumPoint> normedPoints = base.GetInternalPoints(degreeOfDerivation, pointsIncludingBaseFunctionPoints, null);
          // The first sample is always kept and serves as the reference for the first comparison.
          List<ExtremumPoint> tempPoints = new List<ExtremumPoint>() { normedPoints[0] };
          ExtremumPoint lastAddedPoint = normedPoints[0];
          int lastAddedIndex = 0;
          // A point qualifies when its Y differs from the last kept point or it lies more than
          // minXDifference to its right. The first degree*2 - 1 qualifying points are skipped and
          // every later one is kept. For degree 1 the counter starts at 2: the first qualifying
          // point leaves it at 1 and is dropped, and the second brings it to 0 and is kept.
          int pointCounter = degreeOfDerivation * 2;
          INumber minXDifference = EndPosition.X.Sub(Position.X).Div(pointsIncludingBaseFunctionPoints).Mul(2);
          for (int i = 1; i < normedPoints.Count; i += 1)
          {
            ExtremumPoint point = normedPoints[i];

            if (!point.Y.IsEqualTo(lastAddedPoint.Y) ||
                !point.X.Sub(lastAddedPoint.X).IsLessOrEqualThan(minXDifference))
            {
              pointCounter -= 1;
              if (pointCounter <= 0)
              {
                tempPoints.Add(point);
                lastAddedPoint = point;
                lastAddedIndex = i;
              }
            }
          }

          // The last sample is always appended if the loop did not keep it.
          if (lastAddedIndex != normedPoints.Count - 1)
          {
            tempPoints.Add(normedPoints[normedPoints.Count - 1]);
          }

          // With three or more points, the first Y is replaced by straight-line extrapolation from
          // the next two points. Neighbours (1,2) and (2,4) with a first point at X 0 give (1 - 0)
          // * (4 - 2) / (1 - 2) + 2 = 0.
          if (tempPoints.Count >= 3)
          {
            INumber y1MinusY2 = tempPoints[2].Y.Sub(tempPoints[1].Y);
            INumber p2XMinusBez2X = tempPoints[1].X.Sub(tempPoints[2].X);
            INumber p1XMinusStP2X = tempPoints[1].X.Sub(tempPoints[0].X);
            var p0 = new ExtremumPoint2(tempPoints[0].X, p1XMinusStP2X.Mul(y1MinusY2).Div(p2XMinusBez2X).Add(tempPoints[1].Y));
            tempPoints[0] = p0;
            int lastPointIndex = tempPoints.Count - 1;
            // Mirror of the step above for the end: the last point's Y is extended along the line
            // through the two points before it.
            y1MinusY2 = tempPoints[lastPointIndex - 2].Y.Sub(tempPoints[lastPointIndex - 1].Y);
            p2XMinusBez2X = tempPoints[lastPointIndex - 2].X.Sub(tempPoints[lastPointIndex - 1].X);
            p1XMinusStP2X = tempPoints[lastPointIndex].X.Sub(tempPoints[lastPointIndex - 1].X);
            p0 = new ExtremumPoint2(tempPoints[lastPointIndex].X,
              p1XMinusStP2X.Mul(y1MinusY2).Div(p2XMinusBez2X).Add(tempPoints[lastPointIndex - 1].Y));
            tempPoints[lastPointIndex] = p0;
          }

          // The list is cached before the notifications, so a handler that reads these points gets
          // the cached list instead of triggering another computation. Degrees above 3 are cached
          // without notifications.
          all_functions_of_one_degree[degreeOfDerivation] = tempPoints.AsReadOnly();
          switch (degreeOfDerivation)
          {
            case 0:
              {
                RaisePropertyChanged("PointsPropGroupOne");
                RaisePropertyChanged("Points");

                break;
              }

            case 1:
              {
                RaisePropertyChanged(SharedDataLoader.GetSharedValue(25046));
                RaisePropertyChanged(SharedDataLoader.GetSharedValue(25005));

                break;
              }

            case 2:
              {
                RaisePropertyChanged(SharedDataLoader.GetSharedValue(25018));
                RaisePropertyChanged(SharedDataLoader.GetSharedValue(24991));

                break;
              }

            case 3:
              {
                RaisePropertyChanged(SharedDataLoader.GetSharedValue(24926));
                RaisePropertyChanged(SharedDataLoader.GetSharedValue(24873));

                break;
              }
          }
        }
      }

      if (converter == null)
      {
        return all_functions_of_one_degree[degreeOfDerivation];
      }

      // The converter is applied afresh on each call and changes only Y, producing plain
      // ExtremumPoint2 entries. Tagged values are therefore dropped from the converted copy, and
      // the cache itself is left unchanged.
      return all_functions_of_one_degree[degreeOfDerivation].Select(x => new ExtremumPoint2(x.X, converter(x.Y))).Cast<ExtremumPoint>().ToList().AsReadOnly();
    }
    #endregion Overrides

    #endregion Interfaces

    #region Overrides

    /// <inheritdoc />
    public override INumber Denormalize(byte degreeOfDerivation, INumber value)
    {
      // A zero-width span yields zero for every degree, which also avoids dividing by the width
      // below.
      if (EndPosition.X.IsEqualTo(Position.X))
      {
        return NumberFactory.CreateNumber(NumberKind.Zero);
      }

      // The value is scaled by the bound span and divided by the width once per degree. For value
      // 0.5, bounds 4 to 8 and width 2, degree 1 gives 0.5 * 4 / 2 = 1 before Scale. Degree 0
      // skips the division and gets the first point's Y added afterwards. Skipping the loop for a
      // width of 1 leaves the result unchanged.
      INumber numerator = EndPosition.X.Sub(Position.X);
      INumber denominator = UpperBound.Sub(LowerBound);
      INumber result = value.Mul(denominator);
      if (!numerator.IsEqualTo(1))
      {
        for (var i = 1; i <= degreeOfDerivation; i += 1)
        {
          result = result.Div(numerator);
        }
      }
      
      result = Scale(degreeOfDerivation, result);
      if (degreeOfDerivation == 0)
      {
        return result.Add(Points.First().Y);
      }

      return result;
    }

    /// <summary>
    /// retrieves the maximum value for a specified degree of derivation
    /// </summary>
    public override INumber GetMaximum(byte degree)
    {
      // Scans the cached points of the given degree and returns only the Y value; on ties the
      // earliest point wins.
      var iterationValues = GetInternalPoints(degree, 0, null);
      var currentMax = iterationValues[0];
      foreach (var xy in iterationValues)
      {
        if (xy.Y.IsGreaterThan(currentMax.Y))
        {
          currentMax = xy;
        }
      }

      return currentMax.Y;
    }

    /// <summary>
    /// retrieves the minimum value for a specified degree of derivation
    /// </summary>
    public override INumber GetMinimum(byte degree)
    {
      // Same scan as GetMaximum with the comparison reversed.
      var iterationValues = GetInternalPoints(degree, 0, null);
      var currentMin = iterationValues[0];
      foreach (var xy in iterationValues)
      {
        if (xy.Y.IsLessThan(currentMin.Y))
        {
          currentMin = xy;
        }
      }

      return currentMin.Y;
    }

    /// <summary>
    /// This methods calculates the minimum Y value of the input set points
    /// </summary>
    private INumber GetMinimumY(ReadOnlyCollection<ExtremumPoint> points)
    {
      // Returns null for an empty collection; the Points setter never reaches that case because it
      // requires two points first.
      if (points.Count <= 0)
      {
        return null;
      }

      var minY = points[0].Y;
      foreach (var xy in points)
      {
        if (xy.Y.IsLessThan(minY))
        {
          minY = xy.Y;
        }
      }

      return minY;
    }

    /// <summary>
    /// This methods calculates the maximum Y value of the input set points
    /// </summary>
    private INumber GetMaximumY(ReadOnlyCollection<ExtremumPoint> points)
    {
      if (points.Count <= 0)
      {
        return null;
      }

      var maxY = points[0].Y;
      foreach (var xy in points)
      {
        if (xy.Y.IsGreaterThan(maxY))
        {
          maxY = xy.Y;
        }
      }

      return maxY;
    }

    /// <summary>
    /// This methods normalizes the points relative to the first point, the width and the vertical range of the points.
    /// </summary>
    private ReadOnlyCollection<ExtremumPoint> NormalizePoints(ReadOnlyCollection<ExtremumPoint> points)
    {
      // X is mapped so the first point is 0 and the last is 1. Y is shifted so the first point is
      // 0, then divided by the full height range. For (2,1),(4,3),(6,0), width 4 and height 3 give
      // (0,0),(0.5,0.667),(1,-0.333). A zero width or height maps that coordinate to zero.
      List<ExtremumPoint> tempList = new List<ExtremumPoint>();
      if (points.Count > 0)
      {
        ExtremumPoint firstPoint = points.First();
        ExtremumPoint lastPoint = points.Last();
        INumber width = lastPoint.X.Sub(firstPoint.X);
        INumber minY = firstPoint.Y;
        INumber maxY = lastPoint.Y;
        foreach (ExtremumPoint point in points)
        {
          minY = MathHelper.Min(minY, point.Y);
          maxY = MathHelper.Max(maxY, point.Y);
        }

        INumber height = maxY.Sub(minY);
        foreach (ExtremumPoint point in points)
        {
          IAnnotatedPoint firstAnnotated = firstPoint as IAnnotatedPoint;
          IAnnotatedPoint annotated = point as IAnnotatedPoint;
          INumber x = width.IsEqualTo(0)
            ? NumberFactory.CreateNumber(NumberKind.Zero)
            : point.X.Sub(firstPoint.X).Div(width);
          INumber y = height.IsEqualTo(0)
            ? NumberFactory.CreateNumber(NumberKind.Zero)
            : point.Y.Sub(firstPoint.Y).Div(height);
          // The tagged value is kept only when the first point is tagged too. It is then taken
          // relative to the first point's tagged value and divided by the height; otherwise the
          // point loses it.
          if (annotated != null && firstAnnotated != null)
          {
            INumber a = height.IsEqualTo(0)
              ? NumberFactory.CreateNumber(NumberKind.Zero)
              : annotated.A.Sub(firstAnnotated.A).Div(height);
            tempList.Add(new TaggedPoint(x, y, a));
          }
          else
          {
            tempList.Add(new ExtremumPoint2(x, y));
          }
        }
      }

      return tempList.AsReadOnly();
    }

    /// <summary>
    /// This methods scales the points of the normed function to the position, end position and vertical bounds.
    /// </summary>
    private ReadOnlyCollection<ExtremumPoint> ScalePoints(ReadOnlyCollection<ExtremumPoint> points)
    {
      List<ExtremumPoint> tempList = new List<ExtremumPoint>();
      // Without both ends set, the result is an empty list.
      if (Position != null &&
          EndPosition != null &&
          Position.X != null &&
          EndPosition.X != null)
      {
        // X maps 0 to Position.X and 1 to EndPosition.X. Y is shifted by minus the lowest
        // normalized Y, multiplied by the bound span and offset by LowerBound. For points from
        // NormalizePoints this puts the lowest point on LowerBound and the highest on UpperBound:
        // with bounds 10 to 13, the normalized Y values 0, 0.667 and -0.333 become 11, 13 and 10.
        // Tagged values are scaled by the span only.
        INumber XWidth = EndPosition.X.Sub(Position.X);
        INumber deviation = verticalRangeCenter.Sub(verticalRangeRadius);
        INumber normalizedDeviation = points.First().Y.Sub(GetMinimumY(points));
        foreach (ExtremumPoint point in points)
        {
          if (point is IAnnotatedPoint xYA)
            tempList.Add(new TaggedPoint(
              point.X.Mul(XWidth)
                .Add(Position.X),
              point.Y.Add(normalizedDeviation)
                .Mul(deviation)
                .Add(LowerBound),
              xYA.A.Mul(deviation)));
          else
            tempList.Add(new ExtremumPoint2(
              point.X.Mul(XWidth)
                .Add(Position.X),
              point.Y.Add(normalizedDeviation)
                .Mul(deviation)
                .Add(LowerBound)));
        }
      }

      return tempList.AsReadOnly();
    }
    #endregion Overrides

    #region IInterpolationFunction

    /// <summary>
    /// Uses 'as', so this is null when the normed function has another type.
    /// </summary>
    public INormedInterpolationFunction NormedInterpolationFunction => NormedFunction as INormedInterpolationFunction;

    /// <summary>
    /// Gets or sets the point table file path.
    /// </summary>
    /// <value>
    /// The point table file path.
    /// </value>
    public string PointTableFilePath
    {
      get
      {
        return pointTableFilePath;
      }

      set
      {
        // Notifies only on an actual change.
        if (pointTableFilePath != value)
        {
          pointTableFilePath = value;
          RaisePropertyChanged("PointTableFilePath");
        }
      }
    }

    /// <summary>
    /// Gets or sets the resize mode.
    /// </summary>
    /// <value>
    /// The resize mode.
    /// </value>
    public ResizeKind ResizeMode
    {
      get
      {
        return resizeMode;
      }

      set
      {
        if (value == resizeMode)
        {
          return;
        }

        resizeMode = value;
        // Switching to KEEP_MAX moves the end through the EndPosition setter to the start plus the
        // original width and height. Because that setter is now in KEEP_MAX mode, it derives the
        // start back from the end, so the start stays where it was. Switching away leaves the
        // positions unchanged.
        if (ResizeMode == ResizeKind.KEEP_MAX)
        {
          EndPosition = new ExtremumPoint2(Position.X.Add(OriginalWidth),
            Position.Y.Add(OriginalHeight));
        }

        RaisePropertyChanged("ResizeMode");
      }
    }

    /// <summary>
    /// Gets or sets the vertical upper bound.
    /// </summary>
    /// <value>The vertical upper bound.</value>
    public INumber UpperBound
    {
      get
      {
        return verticalRangeCenter;
      }

      set
      {
        // Values outside the vertical measure range or below LowerBound are ignored without
        // notice; a value equal to LowerBound is accepted.
        if (value.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax))
        {
          return;
        }

        if (value.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin))
        {
          return;
        }

        if (value.Sub(LowerBound).IsLessThan(0))
        {
          return;
        }

        // A new bound changes the scaled points, so the start and end fields are rewritten from
        // the first and last scaled points before Update runs.
        verticalRangeCenter = value;
        ResetInternalPoints();
        var points = Points;
        horizontalVerticalRangeCenter =
          new ExtremumPoint2(points.First().X, points.First().Y);
        verticalRange = new ExtremumPoint2(points.Last().X, points.Last().Y);
        if (IsModelUpdateActive)
        {
          Update();
        }

        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31320));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31265));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31285));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31288));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31239));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31262));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31211));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31182));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31143));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31154));
      }
    }

    /// <summary>
    /// Gets or sets the vertical lower bound.
    /// </summary>
    /// <value>The vertical lower bound.</value>
    public INumber LowerBound
    {
      get
      {
        return verticalRangeRadius;
      }

      set
      {
        // Same rules as UpperBound, mirrored: the value must lie within the vertical range and not
        // above UpperBound.
        if (value.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax))
        {
          return;
        }

        if (value.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin))
        {
          return;
        }

        if (UpperBound.Sub(value).IsLessThan(0))
        {
          return;
        }

        verticalRangeRadius = value;
        ResetInternalPoints();
        var points = Points;
        horizontalVerticalRangeCenter =
          new ExtremumPoint2(points.First().X, points.First().Y);
        verticalRange = new ExtremumPoint2(points.Last().X, points.Last().Y);
        if (IsModelUpdateActive)
        {
          Update();
        }

        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31107));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31114));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31133));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31078));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31082));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31041));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31070));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(31025));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30986));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30949));
      }
    }

    /// <summary>
    /// Gets whether the position and the vertical bounds lie within the ranges of the measure systems.
    /// </summary>
    private bool BoundsAreWithinVerticalRange
    {
      // Returns true while initializing or when either end is unset. Otherwise the start X must
      // lie in the horizontal range and the start Y in the vertical range, UpperBound must not
      // exceed the vertical maximum, and LowerBound must not fall below the vertical minimum.
      get
      {
        if (IsInitializing)
        {
          return true;
        }

        if (horizontalVerticalRangeCenter == null)
        {
          return true;
        }

        if (verticalRange == null)
        {
          return true;
        }

        if (horizontalVerticalRangeCenter.X.IsLessThan(HorizontalDisplacementMeasureSystem.RangeMin) ||
            horizontalVerticalRangeCenter.X.IsGreaterThan(HorizontalDisplacementMeasureSystem.RangeMax))
        {
          return false;
        }

        if (horizontalVerticalRangeCenter.Y.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) ||
            horizontalVerticalRangeCenter.Y.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax))
        {
          return false;
        }

        if (UpperBound.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax))
        {
          return false;
        }

        if (LowerBound.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin))
        {
          return false;
        }

        return true;
      }
    }

    #region I_And_E_Functions

    /// <inheritdoc />
    public override ExtremumPoint Position
    {
      get
      {
        return horizontalVerticalRangeCenter;
      }

      set
      {
        // Assigning an equal point returns before any state changes or notifications.
        if (horizontalVerticalRangeCenter != null &&
            horizontalVerticalRangeCenter.Equals(value))
        {
          return;
        }

        // The previous state is saved so that an out-of-range move can be retried or undone.
        var beforePos = horizontalVerticalRangeCenter;
        var beforeEnd = verticalRange;
        var beforeMax = verticalRangeCenter;
        var beforeMin = verticalRangeRadius;
        horizontalVerticalRangeCenter = value;
        INumber yDifference = horizontalVerticalRangeCenter.Y.Sub(beforePos.Y);
        // In KEEP_MAX mode the end follows the start by the original width and height: with width
        // 10 and height 3, moving the start from (0,5) to (2,6) puts the end at (12,9). A purely
        // horizontal move keeps the end's Y. In other modes only the end's Y follows, so a
        // horizontal move changes the width.
        if (ResizeMode == ResizeKind.KEEP_MAX)
        {
          if (!beforePos.X.IsEqualTo(horizontalVerticalRangeCenter.X) &&
              !beforePos.Y.IsEqualTo(horizontalVerticalRangeCenter.Y))
          {
            verticalRange = new ExtremumPoint2(horizontalVerticalRangeCenter.X.Add(OriginalWidth),
              horizontalVerticalRangeCenter.Y.Add(OriginalHeight));
          }
          else if (!beforePos.X.IsEqualTo(horizontalVerticalRangeCenter.X))
          {
            verticalRange = new ExtremumPoint2(horizontalVerticalRangeCenter.X.Add(OriginalWidth),
              beforeEnd.Y);
          }
          else
          {
            verticalRange = new ExtremumPoint2(beforeEnd.X,
              horizontalVerticalRangeCenter.Y.Add(OriginalHeight));
          }
        }
        else
        {
          verticalRange = new ExtremumPoint2(verticalRange.X,
            verticalRange.Y.Add(yDifference));
        }

        // Both bounds move by the same Y offset, which keeps the span: bounds 4 to 9 become 5 to
        // 10 for a rise of 1.
        verticalRangeCenter = verticalRangeCenter.Add(yDifference);
        verticalRangeRadius = verticalRangeRadius.Add(yDifference);
        // An out-of-range move is retried as a purely horizontal move, with the end and bounds
        // restored. If that also fails, everything is restored and the setter returns without
        // Update or notifications.
        if (!BoundsAreWithinVerticalRange)
        {
          horizontalVerticalRangeCenter = new ExtremumPoint2(value.X, beforePos.Y);
          verticalRange = beforeEnd;
          verticalRangeCenter = beforeMax;
          verticalRangeRadius = beforeMin;
          if (!BoundsAreWithinVerticalRange)
          {
            horizontalVerticalRangeCenter = beforePos;
            verticalRange = beforeEnd;
            verticalRangeCenter = beforeMax;
            verticalRangeRadius = beforeMin;
            return;
          }
        }

        if (IsModelUpdateActive)
        {
          Update();
        }

        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30966));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30973));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30912));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30923));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30940));
        // The second group of notifications is raised only when X changed.
        if (horizontalVerticalRangeCenter.X.Sub(beforePos.X).IsEqualTo(0))
        {
          return;
        }

        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30880));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30911));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30868));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30831));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30784));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30803));
      }
    }

    /// <inheritdoc />
    public override object Clone()
    {
      // The clone gets a cloned normed function and is initialized with this start and end, which
      // runs the resource table through ParsePoints. Its table is then replaced with this
      // instance's scaled points, and those become the clone's Original* values.
      InterpolationFunction function =
         new InterpolationFunction(
         ((INormedFunction)NormedInterpolationFunction).Clone() as INormedInterpolationFunction, Classification);
      function.Initialize(
        NumberFactory,
        HorizontalDisplacementMeasureSystem,
        VerticalDisplacementMeasureSystem,
        function.ComponentId,
        Position,
        EndPosition);
      function.Points = Points;
      BuildClonedObject(function);
      return function;
    }

    /// <inheritdoc />
    public override ExtremumPoint EndPosition
    {
      get
      {
        return verticalRange;
      }

      set
      {
        if (verticalRange != null &&
            verticalRange.Equals(value))
        {
          return;
        }

        // A null value is ignored rather than stored.
        if (value == null)
        {
          return;
        }

        var beforePos = horizontalVerticalRangeCenter;
        var beforeEnd = verticalRange;
        var beforeMax = verticalRangeCenter;
        var beforeMin = verticalRangeRadius;
        verticalRange = value;
        INumber yDifference = verticalRange.Y.Sub(beforeEnd.Y);
        // Mirror of the Position setter. In KEEP_MAX mode the start follows the end by the
        // original width and height; otherwise only the start's Y moves with the end. Both bounds
        // shift by the same Y offset.
        if (ResizeMode == ResizeKind.KEEP_MAX)
        {
          if (!beforeEnd.X.IsEqualTo(verticalRange.X) &&
              !beforeEnd.Y.IsEqualTo(verticalRange.Y))
          {
            horizontalVerticalRangeCenter = new ExtremumPoint2(verticalRange.X.Sub(OriginalWidth),
              verticalRange.Y.Sub(OriginalHeight));
          }
          else if (!beforeEnd.X.IsEqualTo(verticalRange.X))
          {
            horizontalVerticalRangeCenter = new ExtremumPoint2(verticalRange.X.Sub(OriginalWidth),
              beforePos.Y);
          }
          else
          {
            horizontalVerticalRangeCenter = new ExtremumPoint2(beforePos.X,
              verticalRange.Y.Sub(OriginalHeight));
          }
        }
        else
        {
          horizontalVerticalRangeCenter = new ExtremumPoint2(horizontalVerticalRangeCenter.X,
            horizontalVerticalRangeCenter.Y.Add(yDifference));
        }

        verticalRangeCenter = verticalRangeCenter.Add(yDifference);
        verticalRangeRadius = verticalRangeRadius.Add(yDifference);
        // The fallback keeps the new end X with the old end Y and restores the rest. If that is
        // still out of range, the previous state is kept and nothing is raised.
        if (!BoundsAreWithinVerticalRange)
        {
          verticalRange = new ExtremumPoint2(value.X, beforeEnd.Y);
          horizontalVerticalRangeCenter = beforePos;
          verticalRangeCenter = beforeMax;
          verticalRangeRadius = beforeMin;
          if (!BoundsAreWithinVerticalRange)
          {
            horizontalVerticalRangeCenter = beforePos;
            verticalRange = beforeEnd;
            verticalRangeCenter = beforeMax;
            verticalRangeRadius = beforeMin;
            return;
          }
        }

        if (IsModelUpdateActive)
        {
          Update();
        }

        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30764));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30763));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30782));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30721));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30741));
        // As in Position, the second notification group is raised only for a horizontal change.
        if (verticalRange.X.Sub(beforeEnd.X).IsEqualTo(0))
        {
          return;
        }

        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30750));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30709));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30658));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30629));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30654));
        RaisePropertyChanged(SharedDataLoader.GetSharedValue(30601));
      }
    }

    /// <inheritdoc />
    public override void ResetMarginValues()
    {
    }

    /// <inheritdoc />
    public override string ToString()
    {
      // Returns resource text rather than any point data.
      return Resources.LocalizedText05;
    }

    #endregion
    #endregion Overrides
  }
}
