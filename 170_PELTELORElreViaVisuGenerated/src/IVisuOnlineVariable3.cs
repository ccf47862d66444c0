/*
 * Adds a type assertion against a list of short type codes.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisuOnlineVariable3
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisuOnlineVariable3__RegOrdinal)]
    public interface IVisuOnlineVariable3 : PELTELOR.ElreVia.VisuGenerated.IVisuOnlineVariable2, PELTELOR.ElreVia.VisuGenerated.IVisuOnlineVariable
    {
        /// <summary>
        /// The type codes come as a short array plus a separate short count, so callers must keep
        /// iCountTypes consistent with the array. The codes are the same short kind that GetType in
        /// level 2 returns.
        /// </summary>
        bool AssertHasType([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] short[] piTypes, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] short iCountTypes, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] bool xShowError, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
