/*
 * Declares a cloneable, change-notifying segment with id, index, position, end, width and left and
 * right neighbours; callers can test a boundary move with CanMoveBoundaryTo before MoveBoundary,
 * and toggle margin synchronization per continuity kind and degree.
 */
using Lanrovel.Motion.Contracts.Math;
using System;
using System.ComponentModel;

namespace Lanrovel.Motion.Contracts.Model.Functions
{
  public interface ISegment : ICloneable, INotifyPropertyChanged
  {
    int SegmentId { get; }
    int Index { get; }
    INumber Position { get; }
    INumber EndPosition { get; }
    INumber Width { get; }
    ISegment LeftSegment { get; }
    ISegment RightSegment { get; }

    bool CanMoveBoundaryTo(INumber x, INumber y);
    void MoveBoundary(INumber x, INumber y);

    bool IsMarginValueSettingSynchronized(ContinuityKind kind, byte degree);
    void SetMarginValueSettingSynchronized(ContinuityKind kind, byte degree, bool synchronized);
  }
}
