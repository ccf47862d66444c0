/*
 * Adds one more level to the global-context proxy chain. IVisuGlobalContextProxy3 inherits
 * IVisuGlobalContextProxy2, IVisuGlobalContextProxy and IGlobalContext, so an implementer must
 * supply all of their members as well as the one declared here. The attribute pair ties the
 * interface to the "VisuElemBase" extension string and to a registration ordinal.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    [PELTELOR.ElreVia.IECCodeConverter.GlobalContextExtensionInterfaceAttribute("VisuElemBase", "3.5.1.0")]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute((PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersOrdinal.VisuGenerated_IVisuGlobalContextProxy3__RegOrdinal))]
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IVisuGlobalContextProxy3 : IVisuGlobalContextProxy2, IVisuGlobalContextProxy, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext
    {
        /// <summary>
        /// The array and the short count are passed separately, both marked in. Callers must keep
        /// iElemCount consistent with the array they hand over. The result is a rectangle
        /// interface.
        /// </summary>
        [PELTELOR.ElreVia.IECCodeConverter.Publish("VisuElemBase.VisuFctCalculateSurroundingSimpleRectOfElemArray")]
        IVisuStructSimpleRectangle VisuFctCalculateSurroundingSimpleRectOfElemArray([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] IVisualElementIEC[] ielemarray, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] short iElemCount, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
