using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    #region Interface IHtml5ControlHashValue
    // Represents a hash value.
    [ReleasedInterface]
    public interface IHtml5ControlHashValue
    {
        // The string respresentation of the hash value.
        string StringRepresentation { get; }
    }
    #endregion
}
