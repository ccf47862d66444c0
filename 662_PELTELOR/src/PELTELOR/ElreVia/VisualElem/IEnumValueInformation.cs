using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// This interface provides a collection of values and 
    /// the possibility to use a converter
    /// </summary>
    /// <remarks>
    /// All objects that are intended for use in a VisualElem instance must provide this information 
    /// </remarks>
    [ReleasedInterface]
    public interface IEnumValueInformation
    {
        /// <summary>
        /// returns the guid of the the library
        /// </summary>
        string LibraryId
        {
            // Given as a string, not a Guid, so callers must parse it themselves if they need a
            // Guid value.
            get;
        }

        /// <summary>
        /// returns the list of possible values
        /// </summary>
        IEnumValue[] EnumValues
        {
            // Every object used in a VisualElem must supply this list of possible values.
            get;
        }
    }
}
