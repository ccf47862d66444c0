/*
 * Carries a reference line's X and Y position and the id of the segment under it. The constructor
 * sets all three once, and they are read-only afterwards.
 */
using System;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public class ReferenceLinePositionEventArgs : EventArgs
    {
        #region properties

        public float XPosition { get; private set; }

        public float YPosition { get; private set; }

        public int UnderlyingSegmentId { get; private set; }

        #endregion properties

        public ReferenceLinePositionEventArgs(float posX, float posY, int underlyingSegId)
        {
            XPosition = posX;
            YPosition = posY;
            UnderlyingSegmentId = underlyingSegId;
        }
    }
}
