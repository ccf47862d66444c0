using PELTELOR.ElreVia.Core.Components;
using System;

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
    public interface IVisualizationLanguageModelGuidInfo
    {
        /// <summary>
        /// The type guid of the visualization global fb.
        /// If calling this function, the caller has to handle a possible <see cref="System.InvalidOperationException">InvalidOperationException</see> if the input assembly is not available
        /// </summary>
        System.Guid VisuInputsFBGuid { get; }

        /// <summary>
        /// Update the guids currently provided by the service.
        /// This might be necessary if the input assembly is loaded on demand. The update function is not const.
        /// If calling this function, the caller has to handle a possible <see cref="System.InvalidOperationException">InvalidOperationException</see> if the input assembly is not available
        /// </summary>
        void Update();
    }
}
