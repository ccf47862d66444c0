/*
 * Adds one prepared-value switch to the online variable chain.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisuOnlineVariable4
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisuOnlineVariable4__RegOrdinal)]
    public interface IVisuOnlineVariable4 : PELTELOR.ElreVia.VisuGenerated.IVisuOnlineVariable3, PELTELOR.ElreVia.VisuGenerated.IVisuOnlineVariable2, PELTELOR.ElreVia.VisuGenerated.IVisuOnlineVariable
    {
        /// <summary>
        /// Takes a single in bool and the context and returns nothing, so this call does not tell
        /// the caller whether the setting took effect.
        /// </summary>
        void SetUsePreparedValue([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] bool xUsePreparedValue, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
