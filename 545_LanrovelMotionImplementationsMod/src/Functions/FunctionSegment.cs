/*
 * Models one segment of a function as a start position and a width, with links to its left and
 * right neighbours and a table of margin synchronization flags. Initialize must run before use: it
 * stores the number set, id, position and width, and it fills the flag table. Without it,
 * EndPosition, MoveBoundary and the flag lookups fail on null fields or missing keys. The internal
 * setters and MoveBoundary raise PropertyChanged only when a value actually changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;

namespace Lanrovel.Motion.Implementations.Model.Functions
{
  public class FunctionSegment : ISegment, ICloneable, INotifyPropertyChanged
  {
    private int index;
    private int segmentId;

    private INumber position;
    private INumber width;

    private ISegment leftSegment;
    private ISegment rightSegment;

    /// <summary>
    /// Maps each side to a table from segment coordinate to flag; Initialize adds only coordinates
    /// 1 and 2 for each side, so any other coordinate throws KeyNotFoundException on lookup.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<MarginSetting, System.Collections.Generic.Dictionary<byte, bool>> marginSynchronization;

    private INumberSet numberSet;

    /// <summary>
    /// Initializes a new instance of the <see cref="FunctionSegment"/> class.
    /// </summary>
    public FunctionSegment()
    {
      marginSynchronization = new System.Collections.Generic.Dictionary<MarginSetting, System.Collections.Generic.Dictionary<byte, bool>>();
    }

    /// <inheritdoc />
    public int SegmentId { get { return segmentId; } }

    /// <inheritdoc />
    public int Index { get { return index; } internal set
      {
        if (index != value)
        {
          index = value;
          OnPropertyChanged(nameof(Index));
        }
      }
    }

    /// <inheritdoc />
    public INumber Position { get { return position; } }

    /// <inheritdoc />
    public INumber EndPosition { get { return position.Add(width); } }

    /// <inheritdoc />
    public INumber Width { get { return width; } }

    /// <inheritdoc />
    public ISegment LeftSegment { get { return leftSegment; } internal set
      {
        if (leftSegment != value)
        {
          leftSegment = value;
          OnPropertyChanged(nameof(LeftSegment));
        }
      }
    }

    /// <inheritdoc />
    public ISegment RightSegment { get { return rightSegment; } internal set
      {
        if (rightSegment != value)
        {
          rightSegment = value;
          OnPropertyChanged(nameof(RightSegment));
        }
      }
    }

    /// <inheritdoc />
    public bool CanMoveBoundaryTo(INumber position, INumber newWidth)
    {
      // Only the width is tested and the position argument is ignored; for example, with a
      // tolerance of 0.01 a width of 0.005 is refused.
      return newWidth.IsGreaterOrEqualThan(numberSet.ToleranceOffsetValue);
    }

    /// <inheritdoc />
    public void MoveBoundary(INumber position, INumber newWidth)
    {
      // A width below tolerance makes the call do nothing rather than throw.
      if (newWidth.IsGreaterOrEqualThan(numberSet.ToleranceOffsetValue))
      {
        if (!this.position.IsEqualTo(position) || !width.IsEqualTo(newWidth))
        {
          this.position = position;
          width = newWidth;
          // One Width notification covers a change to position, width or both.
          OnPropertyChanged(nameof(Width));
        }
      }
    }

    /// <inheritdoc />
    public bool IsMarginValueSettingSynchronized(MarginSetting marginValueType, byte segmentCoordinate)
    {
      // Coordinate 0 returns false without touching the table.
      if (segmentCoordinate != 0)
      {
        return marginSynchronization[marginValueType][segmentCoordinate];
      }

      return false;
    }

    /// <inheritdoc />
    public void SetMarginValueSettingSynchronized(MarginSetting marginValueType, byte segmentCoordinate, bool synchronized)
    {
      // There is no coordinate 0 guard here, so coordinate 0 throws KeyNotFoundException.
      if (synchronized == marginSynchronization[marginValueType][segmentCoordinate])
      {
        return;
      }

      marginSynchronization[marginValueType][segmentCoordinate] = synchronized;
      OnPropertyChanged(nameof(Width));
    }

    /// <summary>
    /// Numbers, neighbour links and the number set are shared by reference with the source, but
    /// each inner flag table is copied, so flag changes on the clone leave the source untouched.
    /// </summary>
    protected virtual void BuildClonedObject(FunctionSegment target)
    {
      target.position = position;
      target.width = width;
      target.leftSegment = leftSegment;
      target.rightSegment = rightSegment;
      target.numberSet = numberSet;
      target.segmentId = segmentId;
      target.index = index;

      foreach (var entry in marginSynchronization)
      {
        target.marginSynchronization[entry.Key] = new Dictionary<byte, bool>(entry.Value);
      }
    }

    public object Clone()
    {
      // Initialize is not called on the clone, so its empty flag table is filled only by
      // BuildClonedObject.
      var result = new FunctionSegment();

      BuildClonedObject(result);

      return result;
    }

    protected void OnPropertyChanged(string propertyName)
    {
      // The event args carry this segment alongside the property name.
      PropertyChanged?.Invoke(this, new ModelPropertyChangedEventArgs(propertyName, this));
    }

    /// <summary>
    /// Calling it twice throws ArgumentException, because the Left and Right keys already exist;
    /// the width is not checked against the tolerance here.
    /// </summary>
    internal virtual void Initialize(INumberSet numberSet, int segmentId, INumber position, INumber width)
    {
      this.segmentId = segmentId;
      this.position = position;
      this.width = width;
      this.numberSet = numberSet;

      marginSynchronization.Add(MarginSetting.Left, new Dictionary<byte, bool>());
      marginSynchronization.Add(MarginSetting.Right, new Dictionary<byte, bool>());

      // Each loop adds keys 1 and 2 with true, so every flag starts synchronized.
      for (byte i = 1; i <= 2; i++)
      {
        marginSynchronization[MarginSetting.Left].Add(i, true);
      }

      for (byte i = 1; i <= 2; i++)
      {
        marginSynchronization[MarginSetting.Right].Add(i, true);
      }
    }

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion
  }
}
