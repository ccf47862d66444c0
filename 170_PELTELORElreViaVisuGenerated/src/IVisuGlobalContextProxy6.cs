/*
 * Proxy level 6 adds a single member that maps a long code to a short result. Like the others, it
 * inherits every earlier level and IGlobalContext.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    [PELTELOR.ElreVia.IECCodeConverter.GlobalContextExtensionInterfaceAttribute("VisuElemBase", "3.5.6.0")]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute((PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersOrdinal.VisuGenerated_IVisuGlobalContextProxy6__RegOrdinal))]
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IVisuGlobalContextProxy6 : IVisuGlobalContextProxy5, IVisuGlobalContextProxy4, IVisuGlobalContextProxy3, IVisuGlobalContextProxy2, IVisuGlobalContextProxy, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext
    {
        /// <summary>
        /// lmType arrives as a long while the result is a short, so the returned code is narrower
        /// than the one passed in.
        /// </summary>
        [PELTELOR.ElreVia.IECCodeConverter.Publish("VisuElemBase.Visu_FctGetVisuType")]
        short Visu_FctGetVisuType([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] long lmType, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
