/*
 * Proxy level 8 adds one member taking client data and an antialiasing flag. An implementer of
 * this interface must provide every member of levels one through eight, because each level
 * inherits all the ones below it.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    [PELTELOR.ElreVia.IECCodeConverter.GlobalContextExtensionInterfaceAttribute("VisuElemBase", "3.5.12.0")]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute((PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersOrdinal.VisuGenerated_IVisuGlobalContextProxy8__RegOrdinal))]
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IVisuGlobalContextProxy8 : IVisuGlobalContextProxy7, IVisuGlobalContextProxy6, IVisuGlobalContextProxy5, IVisuGlobalContextProxy4, IVisuGlobalContextProxy3, IVisuGlobalContextProxy2, IVisuGlobalContextProxy, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext
    {
        /// <summary>
        /// Same shape as VisuFctSetElementLookDeactive in level 5: inout client data, one in flag,
        /// the global context, and a bool return.
        /// </summary>
        [PELTELOR.ElreVia.IECCodeConverter.Publish("VisuElemBase.VisuFctSetAntialiasingInactive")]
        bool VisuFctSetAntialiasingInactive([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.inout)] IVisuStructClientData pClientData, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] bool xAntialiasingInactive, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
