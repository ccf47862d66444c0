/*
 * Returns a namespace string through a single method that takes the global context.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisualisationCallerInfo
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisualisationCallerInfo__RegOrdinal)]
    public interface IVisualisationCallerInfo
    {
        string GetCallerNamespace(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
