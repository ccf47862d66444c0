/*
 * Proxy level 7 adds one member whose parameters resemble Visu_FctHandleVisuDrawBackground2 from
 * level 4, but in a different order and with an extra dwFlags. Callers moving between the two must
 * reorder their arguments; it is not enough to append one at the end. It inherits every earlier
 * level and IGlobalContext.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    [PELTELOR.ElreVia.IECCodeConverter.GlobalContextExtensionInterfaceAttribute("VisuElemBase", "3.5.7.0")]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute((PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersOrdinal.VisuGenerated_IVisuGlobalContextProxy7__RegOrdinal))]
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IVisuGlobalContextProxy7 : IVisuGlobalContextProxy6, IVisuGlobalContextProxy5, IVisuGlobalContextProxy4, IVisuGlobalContextProxy3, IVisuGlobalContextProxy2, IVisuGlobalContextProxy, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext
    {
        /// <summary>
        /// Here pDrawBackground comes second, right after pClientData, so both inout arguments
        /// lead; in level 4 it follows dwBgColor. dwFlags sits between dwBgColor and xTopLevelVisu.
        /// Three adjacent parameters share the long type (dwBmpFlags, dwBgColor, dwFlags), so
        /// swapping two of them still compiles; check positions against this signature.
        /// </summary>
        [PELTELOR.ElreVia.IECCodeConverter.Publish("VisuElemBase.Visu_FctDrawBackgroundAndStaticElements2Converted")]
        bool Visu_FctDrawBackgroundAndStaticElements2Converted([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.inout)] IVisuStructClientData pClientData, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.inout)] PELTELOR.ElreVia.ConvertedIECCode.BoolWrapper pDrawBackground, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] IVisualisationIEC visu, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string stBmp, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] IVisuStructPoint ptbmpsize, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] long dwBmpFlags, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] long dwBgColor, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] long dwFlags, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] bool xTopLevelVisu, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
