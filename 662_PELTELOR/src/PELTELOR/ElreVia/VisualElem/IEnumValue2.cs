using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Defines that a class has value with optional display name and display name type id.
    /// Value with and visibility attribute value.
    /// </summary>
    [ReleasedInterface]
    public interface IEnumValue2 : IEnumValue
    {
        /// <summary>
        /// Gets the visibility attribute value.
        /// </summary>
        /// <value>The visibility attribute value.</value>
        string VisibilityAttributeValue
        {
            // Compared by IDynamicEnumMemberVisibilityChecker.IsVisible to decide whether this
            // member is shown.
            get;
        }
    }
}
