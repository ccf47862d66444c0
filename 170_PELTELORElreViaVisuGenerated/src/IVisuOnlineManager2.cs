/*
 * Extends IVisuOnlineManager with a registration method that also carries a conversion string.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisuOnlineManager2
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisuOnlineManager2__RegOrdinal)]
    public interface IVisuOnlineManager2 : PELTELOR.ElreVia.VisuGenerated.IVisuOnlineManager
    {
        /// <summary>
        /// Takes the same first two arguments as RegisterVariable plus stConversion, all marked in.
        /// Code holding only an IVisuOnlineManager reference must cast to this interface to pass a
        /// conversion.
        /// </summary>
        PELTELOR.ElreVia.VisuGenerated.IVisuOnlineVariable RegisterVariableAndConversion([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] PELTELOR.ElreVia.VisuGenerated.IVisualElementIEC owningElement, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string stInstancePath, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string stConversion, IGlobalContext globalContext);
    }
}
