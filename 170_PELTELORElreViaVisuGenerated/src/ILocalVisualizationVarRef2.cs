using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECCodeConverter;
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// ILocalVisualizationVarRef extension.
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(registerIdentifiers: false)]
    public interface ILocalVisualizationVarRef2 : ILocalVisualizationVarRef
    {
        /// <summary>
        /// Completes the initialization of this instance.
        /// </summary>
        /// <param name="localVisualizationVariable">local visu variable</param>
        /// <param name="globalContext">global context</param>
        void Initialize(ILocalVisualizationVariable localVisualizationVariable, IGlobalContext globalContext);
    }
}
