// Written from its callers in this part: the motion GUI's contract, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    using Contracts;

    internal delegate void FireDelegateUpdating(GraphicalObjectsUpdatingEventArgs e);

    internal delegate void FireDelegateUpdated(GraphicalObjectsUpdatedEventArgs e);

    internal delegate void FireDelegateMerge(MergeEventArgs e);

    internal delegate void InvalidateCallback();

    internal delegate void InvalidateUpdateCallback(bool forceUpdate);

    internal delegate System.Collections.Generic.Dictionary<string, float> ScaleStepCalculation(float minimum, float maximum, float range, int size, int count);
}
