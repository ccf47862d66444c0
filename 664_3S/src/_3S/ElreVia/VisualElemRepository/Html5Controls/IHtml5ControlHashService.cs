using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    #region Interface IHtml5ControlHashService
    // Provides access to the checking functionality for an IHtmlControlDataModel object
    [ReleasedInterface]
    public interface IHtml5ControlHashService
    {
        // Calculates the hash value for the given html5element.
        // The calculated alue depends on all files that were found in essential folders of the element.
        IHtml5ControlHashValue CalculateHash(IHtml5VisualElementIdentification html5element);
    }
    #endregion
}
