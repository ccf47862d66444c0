using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions
{
    // The members of APEnvironment and its DependencyBag that the trace call (its object factory) uses, moved here
    // unchanged from APEnvironment.ChartsAndAlarms.cs.
    static partial class APEnvironment
    {
        public static ITraceMgrVariable CreateTraceMgrVariable()
        {
            return s_bag.Value.TraceMgrVariableProvider.Create();
        }

        public static ITraceMgrPacket CreateTraceMgrPacket()
        {
            return s_bag.Value.TraceMgrPacketProvider.Create();
        }
    }

    partial class DependencyBag
    {
        [InjectSingleInstance]
        public ISingleInstanceProvider<ITraceMgrVariable> TraceMgrVariableProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITraceMgrPacket> TraceMgrPacketProvider { get; private set; }
    }
}
