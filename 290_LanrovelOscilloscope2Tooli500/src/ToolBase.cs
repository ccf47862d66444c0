using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Oscilloscope2.Tool.i500.Device;

namespace Lanrovel.Oscilloscope2.Tool.i500
{
    /// <summary>
    /// The i500 tool, which the oscilloscope add-in (345) registers for the i500 family: the
    /// i700 tool's base with the i500 device facade and its byte array number set, in which the
    /// device hands out its recorder memory.
    /// </summary>
    public class ToolBase : Lanrovel.Oscilloscope2.Tool.i700.ToolBase
    {
        public ToolBase(object contextObject, IToolImplementationsContainer toolImplementationsContainer)
            : base(contextObject, toolImplementationsContainer)
        {
        }

        public override string TargetPlatformName => "i500";

        protected override IEnumerable<string> FamilyNumberSetNames => new[] { "BYTEARRAY" };

        protected override IDeviceFacade CreateDeviceFacade() => new DeviceFacadeI500(this, ContextObject);

        public override INumberSet GetFittingNumberSet(object number)
        {
            return number is byte[] ? GetNumberSet("BYTEARRAY") : base.GetFittingNumberSet(number);
        }
    }
}
