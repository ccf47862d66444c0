using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Tells whether property node objects are built fresh or replace existing ones that must be
    /// released.
    /// </summary>
    public enum PropertyNodeUpdateType
    {
        /// <summary>
        /// objects are created for the first time
        /// </summary>
        [ReleasedEnumMember]
        Initialize,
        /// <summary>
        /// objects are updated, old objects needs to be released
        /// </summary>
        [ReleasedEnumMember]
        Update,
        // The hierarchical properties' data entry (666) names it.
        Automatic = 4897,
        // The element model's hierarchical properties type tree (663): a value of the function block's initialization.
        [ReleasedEnumMember]
        FbInit = 10850
    }
}
