/*
 * Extends IVisualElementIEC with a complete surrounding rectangle, beside the base interface's
 * GetSurroundingRect. Both return IVisuStructSimpleRectangle.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisualElementIEC3
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisualElementIEC3__RegOrdinal)]
    public interface IVisualElementIEC3 : PELTELOR.ElreVia.VisuGenerated.IVisualElementIEC
    {
        PELTELOR.ElreVia.VisuGenerated.IVisuStructSimpleRectangle GetCompleteSurroundingRect(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
