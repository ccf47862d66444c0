/*
 * Adds a SetVariables variant that also takes a conversion string and returns the online variable.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisu_EditboxInput2
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisu_EditboxInput2__RegOrdinal)]
    public interface IVisu_EditboxInput2 : PELTELOR.ElreVia.VisuGenerated.IVisu_EditboxInput
    {
        /// <summary>
        /// Takes the same four arguments as SetVariables plus pstConversion. This mirrors how
        /// IVisuOnlineManager2.RegisterVariableAndConversion adds a conversion to RegisterVariable.
        /// The returned IVisuOnlineVariable gives the caller a handle that the void SetVariables
        /// does not.
        /// </summary>
        PELTELOR.ElreVia.VisuGenerated.IVisuOnlineVariable SetVariables2([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] PELTELOR.ElreVia.VisuGenerated.IVisualElementIEC owningElement, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string pstVariable, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string pstMinVariable, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string pstMaxVariable, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string pstConversion, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
