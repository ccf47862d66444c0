/*
 * Lets an element report whether it is static, through one bool query taking the global context.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisualElementStaticIEC
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisualElementStaticIEC__RegOrdinal)]
    public interface IVisualElementStaticIEC
    {
        bool IsStaticElement(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
