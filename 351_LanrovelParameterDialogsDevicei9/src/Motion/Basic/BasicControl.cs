// Written for the build: the basic motion page that the i900 dialog tree registers under this name.
// No part holds its controls, so it is a plain page; it holds what its halt controls share.
using System;
using System.Collections.Generic;
using Lanrovel.Gui.ParameterDialogs;

namespace Lanrovel.ParameterDialogs.Devicei900.Motion.Basic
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
