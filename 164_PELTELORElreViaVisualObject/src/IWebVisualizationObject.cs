using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Visualization client object for browser clients, carrying editable view settings.
    /// </summary>
    [ReleasedInterface()]
    public interface IWebVisualizationObject : IObject
    {
        /// <summary>
        /// Provides access to the VisualizationClient specific settings (<see cref="IWebVisualizationViewSettings"/>).
        /// </summary>
        IWebVisualizationViewSettings ViewSettings { get; }
    }
}
