/*
 * Declares the contract for reading a project's Html5 control references by its integer handle and
 * writing them back.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    [ReleasedInterface]
    public interface IHtml5ControlReferencesProvider
    {
        IHtml5ControlReferences LoadFromProject( int projectHandle );

        void SaveToProject( int projectHandle, IHtml5ControlReferences references );
    }
}
