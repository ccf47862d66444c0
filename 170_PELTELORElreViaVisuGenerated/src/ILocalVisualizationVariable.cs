using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Provides functions for initialization of local visualization variables.
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(registerIdentifiers: false)]
    public interface ILocalVisualizationVariable
    {
        /// <summary>
        /// Initializes the LocalVisualizationVariable instance.
        /// </summary>
        /// <param name="stInstancePath">IEC instance path</param>
        /// <param name="typeClass">TypeClass of the variable</param>
        void Initialize(string stInstancePath, TypeClass typeClass);
    }
}
