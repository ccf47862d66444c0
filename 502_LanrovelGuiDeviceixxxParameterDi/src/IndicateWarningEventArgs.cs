/*
 * Event data that carries the boolean result of the warning indicator's latest check.
 */
using System;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs
{
    public class IndicateWarningEventArgs : EventArgs
    {
        public IndicateWarningEventArgs(bool canIndicateWarning)
        {
            CanIndicateWarning = canIndicateWarning;
        }

        public bool CanIndicateWarning { get; }
    }
}
