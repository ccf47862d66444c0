using System;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Identifies the component whose control point or track is merged.
    /// </summary>
    public class MergeEventArgs : EventArgs
    {
        public MergeEventArgs(UniqueId componentId, int controlPointIndex) : base()
        {
            PrimaryComponentId = componentId;
            ControlPointIndex = controlPointIndex;
        }

        public UniqueId PrimaryComponentId { get; private set; }

        /// <summary>
        /// A zero or positive value represents index.
        /// -1 denotes track
        /// </summary>
        public int ControlPointIndex { get; private set; }
    }
}
