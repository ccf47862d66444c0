// Written for the build: a page that the dialog tree (Defines.ActuatingSpeedOverview) registers
// under this name. No part holds its controls, so it is a plain page: the container shows it
// under its title, and the base class runs its (empty) parameter monitoring.
using System;
using System.Collections.Generic;
using Lanrovel.Gui.ParameterDialogs;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Positioning.Basic
{
    public class BasicControl : ParameterDialogBase
    {
        /// <summary>
        /// Per device id, the set velocity entered offline and whether the halt controls work
        /// from it; the halt controls share it, and it outlives them.
        /// </summary>
        internal static readonly Dictionary<string, Tuple<double, bool>> setVelocityData = new Dictionary<string, Tuple<double, bool>>();
    }
}
