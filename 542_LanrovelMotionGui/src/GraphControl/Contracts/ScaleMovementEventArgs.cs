/*
 * Carries one read-only flag, fixed at construction, that is true when scale movement has started
 * and false otherwise.
 */
using System;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public class ScaleMovementEventArgs : EventArgs
    {
        private bool _movementStarted;
        public bool MovementStarted
        {
            get { return _movementStarted; }
        }
        public ScaleMovementEventArgs(bool movementStarted): base()
        {
            this._movementStarted = movementStarted;
        }
    }
}
