using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    #region Interface IHtml5ControlReference
    // Provides the functionality for accessing a reference of an html5 control in the project.
    [ReleasedInterface]
    public interface IHtml5ControlReference
    {
        // Name of the referenced html5 control.
        string Name { get; }

        // Company of the referenced html5 control.
        string Company { get; }

        // Version of the referenced html5 control.
        string Version { get; set; }

        // Hash of the referenced html5 control that was accepted by the user of the project.
        // This value must match the hash of the installed html5 control that is referenced by the visualization.
        // Only controls with matching hash can be loaded into a visualization.
        string AcceptedHashValue { get; set; }
    }
    #endregion
}
