/*
 * Combinable flags; None, value zero, sets no flag.
 */
using System;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.Movement
{
    [Flags]
    public enum RunOption
    {
        None = 0,

        SignalBusy = 1,

        SuppressException = 2
    }
}
