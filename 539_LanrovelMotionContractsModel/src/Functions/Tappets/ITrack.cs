/*
 * Declares a change-notifying track with a get-only id and a settable name, working direction and
 * mode.
 */
using System.ComponentModel;

namespace Lanrovel.Motion.Contracts.Model.Functions.Tappets
{
  public interface ITrack : INotifyPropertyChanged
  {
    int Id { get; }
    string Name { get; set; }
    CurveFamily WorkingDirection { get; set; }
    LimitMode TrackMode { get; set; }
  }
}
