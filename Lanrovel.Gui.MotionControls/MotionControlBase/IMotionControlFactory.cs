using System.Collections.Generic;
using Lanrovel.Engineering.DeviceIPC.Contracts;

namespace Lanrovel.Gui.MotionControlBase
{
    /// <summary>
    /// The motion controls by the node type of a motion menu node (upper case, as the motion parameter
    /// configuration reads it): the settings controls (the first is the node's own page, the others its
    /// entries) and the diagnosis control.
    /// </summary>
    public interface IMotionControlFactory
    {
        Dictionary<string, IMotionControlInfo[]> MotionSettingsTypeTable { get; }

        Dictionary<string, IMotionControlInfo> MotionDiagnosisTypeTable { get; }
    }
}
