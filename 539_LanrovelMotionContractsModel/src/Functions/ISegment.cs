using Lanrovel.Motion.Contracts.Math;
using System;
using System.ComponentModel;

namespace Lanrovel.Motion.Contracts.Model.Functions
{
  /// <summary>
  /// A curve segment whose boundary can be moved; the left and right neighbours expose adjacency,
  /// so a boundary move affects two segments.
  /// </summary>
  public interface ISegment : ICloneable, INotifyPropertyChanged
  {
    int SegmentId { get; }
    int Index { get; }
    Quantity Position { get; }
    Quantity EndPosition { get; }
    Quantity Width { get; }
    ISegment LeftSegment { get; }
    ISegment RightSegment { get; }

    /// <summary>
    /// Lets callers test a boundary move before committing it with MoveBoundary.
    /// </summary>
    bool CanMoveBoundaryTo(Quantity x, Quantity y);
    void MoveBoundary(Quantity x, Quantity y);

    /// <summary>
    /// Per continuity kind and derivative degree, tells whether margin values stay synchronized
    /// with the neighbour.
    /// </summary>
    bool IsMarginValueSettingSynchronized(ContinuityKind kind, byte degree);
    void SetMarginValueSettingSynchronized(ContinuityKind kind, byte degree, bool synchronized);
  }
}
