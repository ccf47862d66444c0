/*
 * A separate contract, not derived from IVisualElementIEC, that reports an int extra client data
 * size.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisualElementIEC2
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisualElementIEC2__RegOrdinal)]
    public interface IVisualElementIEC2
    {
        int GetAdditionalClientDataSize(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
