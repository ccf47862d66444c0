using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Determines the type of the tree node
    /// </summary>
    [TypeGuid("{B560E152-2E58-4A66-ABA5-4096F8C01EC0}")]
    public enum VisualizationVariableInfoType
    {
        /// <summary>
        /// Kind of tree node in the variable usage report; values are stored.
        /// </summary>
        [ReleasedEnumMember]
        Visualization = 0,
        [ReleasedEnumMember]
        VisualizationManager = 1,
        [ReleasedEnumMember]
        Frame = 2,
        [ReleasedEnumMember]
        Variable = 3
    }
}
