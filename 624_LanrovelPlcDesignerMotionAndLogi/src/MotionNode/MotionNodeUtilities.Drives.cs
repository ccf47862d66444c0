using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.MotionNode
{
    // Written from its caller (GenerateReferenceParameter): no part holds it.
    internal partial class MotionNodeUtilities
    {
        /// <summary>
        /// The names of the axes of the given device types below the controller's motion connector, in the
        /// order AxisConnectionHelper collects them (without validating their links).
        /// </summary>
        private static List<string> CollectUniversalDrives(IDeviceObject plc, List<int> devTypes)
        {
            return AxisConnectionHelper.CollectUniversalDrives(plc, devTypes, false, null).Select(entry => entry.DevBaseName).ToList();
        }
    }
}
