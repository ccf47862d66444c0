using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    #region Interface IHtml5ControlReferences
    // Collection of visu3s.html5control references
    [ReleasedInterface]
    public interface IHtml5ControlReferences
    {
        // Gets a collection of all resolved html5 control references in the current visualization.
        IEnumerable<IHtml5ControlReference> References { get; }

        // Adds a new reference to the current control project.
        void AddReference(IHtml5ControlReference reference);

        // Removes the given reference from the visualization.
        void RemoveReference(IHtml5ControlReference reference);

        // Finds a reference in the current visualization with the given parameters.
        // Returns the found reference or null if no match was found.
        IHtml5ControlReference FindReference(string name, string company);

        // Creates a new control reference and adds it to the current visualization.
        // At the same time the files from the installed element are copied to the unversioned folder.
        IHtml5ControlReference CreateReference(string name, string company);
    }
    #endregion
}
