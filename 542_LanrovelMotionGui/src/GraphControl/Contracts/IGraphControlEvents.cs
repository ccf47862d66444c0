// Written from its callers in this part: the motion GUI's contract, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// The graph control's events as its scales and operations raise them.
    /// </summary>
    public interface IGraphControlEvents
    {
        void FireUpdateObjects(GraphicalObjectsUpdatedEventArgs e);

        void FireUpdatingObjects(GraphicalObjectsUpdatingEventArgs e);

        void FireActualRangeChanging(ActualRangeChangedEventArgs e);

        void FireActualRangeChanged(ActualRangeChangedEventArgs e);
    }
}
