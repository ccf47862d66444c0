/*
 * Declares a single member that sets horizontal and vertical scaling factors on an element.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisualElementOfflineScalingIEC
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisualElementOfflineScalingIEC__RegOrdinal)]
    public interface IVisualElementOfflineScalingIEC
    {
        /// <summary>
        /// Both factors are single-precision floats, marked in. The bool return is the only result.
        /// </summary>
        bool SetOfflineScalingFactors([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] float rHorizontalScalingFactor, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] float rVerticalScalingFactor, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
