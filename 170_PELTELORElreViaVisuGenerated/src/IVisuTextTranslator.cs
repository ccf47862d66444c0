/*
 * A single translation call that returns an element-texts object.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisuTextTranslator
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisuTextTranslator__RegOrdinal)]
    public interface IVisuTextTranslator
    {
        /// <summary>
        /// Takes the element texts, dynamic texts and a namespace string, plus text and tooltip
        /// identifiers as char arrays rather than strings, all marked in. The result comes back as
        /// a returned IVisuStructElementTexts, not by changing pElementTexts, which is in only.
        /// </summary>
        PELTELOR.ElreVia.VisuGenerated.IVisuStructElementTexts GetLanguageText([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] PELTELOR.ElreVia.VisuGenerated.IVisuStructElementTexts pElementTexts, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] PELTELOR.ElreVia.VisuGenerated.IVisuStructDynamicTexts pDynamicTexts, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string stNamespace, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] char[] pstTextGuid, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] char[] pstTooltipGuid, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
