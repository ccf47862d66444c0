using System;
using System.ComponentModel;

namespace Lanrovel.Motion.Contracts.Model.Functions.Tappets
{
  /// <summary>
  /// Tappet belonging to a track.
  /// </summary>
  public interface ITrackTappet : ITappet, IMathematicalObject, ICloneable, INotifyPropertyChanged
  {
    /// <summary>
    /// Identifies the track this tappet belongs to.
    /// </summary>
    int TrackId { get;}
  }
}
