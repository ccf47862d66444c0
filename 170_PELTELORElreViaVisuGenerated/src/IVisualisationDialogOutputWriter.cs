/*
 * Writes dialog output parameters from a list of output entries, together with a dialog result.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisualisationDialogOutputWriter
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisualisationDialogOutputWriter__RegOrdinal)]
    public interface IVisualisationDialogOutputWriter
    {
        /// <summary>
        /// The short result has the same type as IVisualisationDialogIEC.GetResult. Both arguments
        /// are in only.
        /// </summary>
        void UpdateOutputParameters([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] PELTELOR.ElreVia.VisuGenerated.IVisuStructDialogOutputInfoList pOutputInfolist, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] short result, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
