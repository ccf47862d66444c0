// Written for the build: the basic motion page of the velocity mode that the i900 dialog tree
// registers under this name. No part holds its controls, so it is a plain page; it holds what its
// halt and quick stop controls share.
using System;
using System.Collections.Generic;
using Lanrovel.Gui.ParameterDialogs;

namespace Lanrovel.ParameterDialogs.Devicei900.Motion.BasicVM
{
    public class BasicControlVM : ParameterDialogBase
    {
        /// <summary>Per device, the set velocity the halt control works from offline, and whether it does.</summary>
        internal static readonly Dictionary<string, Tuple<double, bool>> haltSetVelocityData = new Dictionary<string, Tuple<double, bool>>();

        /// <summary>Per device, the set velocity the quick stop control works from offline, and whether it does.</summary>
        internal static readonly Dictionary<string, Tuple<double, bool>> quickStopSetVelocityData = new Dictionary<string, Tuple<double, bool>>();
    }
}
