using System.Collections.Generic;
using Lanrovel.Engineering.DeviceIPC.Contracts;
using Lanrovel.Gui.MotionControlBase;

namespace Lanrovel.Gui.MotionControls
{
    /// <summary>
    /// The motion controls of the motion function block types: an axis (AXIS_REF) and an axes group
    /// (AXES_GROUP_REF) node shows its own page (the navigation to its entries) and the page of its
    /// parameters. Node types without an entry show only the navigation to their child nodes.
    /// </summary>
    public class MotionControlFactory : IMotionControlFactory
    {
        public MotionControlFactory()
        {
            this.MotionSettingsTypeTable = new Dictionary<string, IMotionControlInfo[]>
            {
                { "AXIS_REF", new IMotionControlInfo[] { new MotionGenericBaseControlInfo(), new AxisParameterControlInfo() } },
                { "AXES_GROUP_REF", new IMotionControlInfo[] { new MotionGenericBaseControlInfo(), new AxisParameterControlInfo() } },
            };
            this.MotionDiagnosisTypeTable = new Dictionary<string, IMotionControlInfo>();
        }

        public Dictionary<string, IMotionControlInfo[]> MotionSettingsTypeTable { get; private set; }

        public Dictionary<string, IMotionControlInfo> MotionDiagnosisTypeTable { get; private set; }
    }
}
