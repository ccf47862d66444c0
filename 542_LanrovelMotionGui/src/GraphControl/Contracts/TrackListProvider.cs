// Written from its callers in this part: the motion GUI's contract, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public delegate System.Collections.ObjectModel.ReadOnlyCollection<ITrack> TrackListProvider();
}
