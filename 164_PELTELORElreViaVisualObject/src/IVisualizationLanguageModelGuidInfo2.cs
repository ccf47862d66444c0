using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// This service provides access to constants (currently only guids besides a check function on demand, but the update function itself is const).
    /// Possible reasons for invalid return values are objects not loaded or installed.
    /// They are available only if the VisualizationLanguageModel assembly is loaded. To assure this, get access to the service via IServiceManager
    /// instead of IComponentManager!  Provides protection against these two cases:
    ///  - OpenAsProject included in the application and VisuInputs not yet loaded (Assembly not loaded!)
    ///  - VisuInputs installed but not functional (Assembly loaded, but nor for use intended)
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationLanguageModelGuidInfo2 : IVisualizationLanguageModelGuidInfo
    {
        /// <summary>
        /// Update function, assuring that all necessary guids are available.
        /// If calling this function, the caller has to handle a possible <see cref="System.InvalidOperationException">InvalidOperationException</see> if the input assembly is not available
        /// </summary>
        void AssureAllNecessaryGuidsAvailable();
    }
}
