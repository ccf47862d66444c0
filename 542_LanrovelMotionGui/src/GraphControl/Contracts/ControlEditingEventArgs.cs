/*
 * Carries one flag telling handlers whether the control is in edit mode. The constructor sets it,
 * and the public setter lets anyone overwrite it later.
 */
using System;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public class ControlEditingEventArgs: EventArgs
    {
        private bool _inInEditModeCurrently;
        public bool InInEditModeCurrently
        {
            get { return _inInEditModeCurrently; }
            set { _inInEditModeCurrently = value; }
        }
        public ControlEditingEventArgs(bool value)
        {
            InInEditModeCurrently = value;
        }
    }
}
