using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Exposes the view settings shared by all visualization client kinds, beside the client's own
    /// download requirement.
    /// </summary>
    [ReleasedInterface()]
    public interface IVisualizationClientObject2 : IVisualizationClientObject
    {
        /// <summary>
        /// Providing access to common VisualizationClient settings.
        /// </summary>
        ICommonVisualizationClientViewSettings CommonViewSettings { get; }
    }
}
