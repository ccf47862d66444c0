using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// This interface allows to specify an invisibility checker for enum members
    /// </summary>
    [ReleasedInterface]
    public interface IEnumValueInformation2 : IEnumValueInformation
    {
        /// <summary>
        /// Returns the Type Guid of the Checker class
        /// </summary>
        string DynamicEnumMemberVisibilityCheckerTypeGuid
        {
            // Held as a string type guid, so the checker has to be created by type lookup, not by
            // direct reference.
            get;
        }
    }
}
