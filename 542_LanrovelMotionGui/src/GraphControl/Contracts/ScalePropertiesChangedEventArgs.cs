/*
 * Carries no data, so a handler learns only that scale properties changed.
 */
using System;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public class ScalePropertiesChangedEventArgs : EventArgs
    {
        public ScalePropertiesChangedEventArgs()
        {
        }
    }
}
