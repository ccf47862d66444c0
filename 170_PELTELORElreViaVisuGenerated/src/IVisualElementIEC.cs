/*
 * Core contract for one visual element. It covers client data, hit testing, painting, text and
 * tooltip, bounds, info queries, input handling and lifecycle. Every member takes the global
 * context as its last argument.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisualElementIEC
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisualElementIEC__RegOrdinal)]
    public interface IVisualElementIEC
    {
        /// <summary>
        /// Client data is read with a getter and replaced through a setter that returns bool.
        /// </summary>
        PELTELOR.ElreVia.VisuGenerated.IVisuStructClientData GetClientData(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        bool SetClientData(PELTELOR.ElreVia.VisuGenerated.IVisuStructClientData pClientData, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>
        /// The point is an IVisuStructPoint; IVisuStructPoint2 exposes its coordinates as shorts.
        /// </summary>
        bool ContainsPoint(PELTELOR.ElreVia.VisuGenerated.IVisuStructPoint pt, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>
        /// Here dwFlags is a long passed by value, unlike the LongWrapper flags of
        /// GetTextProperties.
        /// </summary>
        bool Paint(long dwFlags, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>
        /// dwOptAlignment and dwFlags are inout LongWrapper objects, so values come back through
        /// them alongside the bool return. font carries no usage attribute.
        /// </summary>
        bool GetTextProperties(PELTELOR.ElreVia.VisuGenerated.IVisuStructFont font, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.inout)] PELTELOR.ElreVia.ConvertedIECCode.LongWrapper dwOptAlignment, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.inout)] PELTELOR.ElreVia.ConvertedIECCode.LongWrapper dwFlags, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        PELTELOR.ElreVia.VisuGenerated.IVisuStructSimpleRectangle GetSurroundingRect(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>
        /// pData is inout, so the answer is written into the IVisu_StructElementInfo passed in,
        /// while the short return carries a separate value.
        /// </summary>
        short ElementInfo([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.inout)] PELTELOR.ElreVia.VisuGenerated.IVisu_StructElementInfo pData, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        bool Destruct(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        bool Update(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>
        /// Initialize takes the parent visualisation; Destruct and Update take only the context.
        /// All three return bool.
        /// </summary>
        bool Initialize(PELTELOR.ElreVia.VisuGenerated.IVisualisationIEC parentVisu, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        char[] GetText(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        bool SetStaticState(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>
        /// elemIndex is a short, marked in.
        /// </summary>
        bool GetUpdateRects([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] short elemIndex, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        char[] GetTooltip(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>
        /// Input arrives as an IVisuStructEvent, and a bool is returned.
        /// </summary>
        bool HandleInput(PELTELOR.ElreVia.VisuGenerated.IVisuStructEvent pEvent, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
