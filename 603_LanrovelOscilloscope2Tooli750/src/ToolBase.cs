using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Oscilloscope2.Tool.i750.Device;

namespace Lanrovel.Oscilloscope2.Tool.i750
{
    /// <summary>
    /// The i750 tool, which the oscilloscope add-in (345) registers for the i750 family: the
    /// i700 tool's base (same number sets, same recorder file) with the i750 device facade.
    /// </summary>
    public class ToolBase : Lanrovel.Oscilloscope2.Tool.i700.ToolBase
    {
        public ToolBase(object contextObject, IToolImplementationsContainer toolImplementationsContainer)
            : base(contextObject, toolImplementationsContainer)
        {
        }

        public override string TargetPlatformName => "i750";

        protected override IDeviceFacade CreateDeviceFacade() => new DeviceFacadeI750(this, ContextObject);
    }
}
