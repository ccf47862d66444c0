/*
 * Single entry point for obtaining an online variable tied to a visual element.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisuOnlineManager
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisuOnlineManager__RegOrdinal)]
    public interface IVisuOnlineManager
    {
        /// <summary>
        /// Takes the owning element and an instance path string, both marked in. It returns an
        /// IVisuOnlineVariable, which declares its own Release and Dispose.
        /// </summary>
        PELTELOR.ElreVia.VisuGenerated.IVisuOnlineVariable RegisterVariable([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] PELTELOR.ElreVia.VisuGenerated.IVisualElementIEC owningElement, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string stInstancePath, IGlobalContext globalContext);
    }
}
