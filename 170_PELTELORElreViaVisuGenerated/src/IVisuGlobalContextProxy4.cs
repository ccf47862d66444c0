/*
 * IVisuGlobalContextProxy4 names every earlier proxy level and IGlobalContext as bases. In C# that
 * only repeats what inheriting Proxy3 already implies, so an implementer still owes every member
 * down the chain. Its one new member is tagged with a published "VisuElemBase." name, like the
 * members at the other levels.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    [PELTELOR.ElreVia.IECCodeConverter.GlobalContextExtensionInterfaceAttribute("VisuElemBase", "3.5.2.0")]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute((PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersOrdinal.VisuGenerated_IVisuGlobalContextProxy4__RegOrdinal))]
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IVisuGlobalContextProxy4 : IVisuGlobalContextProxy3, IVisuGlobalContextProxy2, IVisuGlobalContextProxy, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext
    {
        /// <summary>
        /// pClientData and pDrawBackground are the two inout arguments. pDrawBackground travels as
        /// a BoolWrapper rather than a plain bool, and that wrapper object is the channel for the
        /// inout value, apart from the bool return. The bitmap name, size point, bitmap flags,
        /// background colour and top-level flag are all marked in.
        /// </summary>
        [PELTELOR.ElreVia.IECCodeConverter.Publish("VisuElemBase.Visu_FctHandleVisuDrawBackground2")]
        bool Visu_FctHandleVisuDrawBackground2([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.inout)] IVisuStructClientData pClientData, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] IVisualisationIEC visu, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string stBmp, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] IVisuStructPoint ptbmpsize, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] long dwBmpFlags, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] long dwBgColor, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.inout)] PELTELOR.ElreVia.ConvertedIECCode.BoolWrapper pDrawBackground, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] bool xTopLevelVisu, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
