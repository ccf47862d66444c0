using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Diff generic node representing an input action.
    /// </summary>
    [ReleasedInterface]
    public interface IInputActionDiffGenericNode : IDiffGenericListMemberNode
    {
        /// <summary>
        /// Gets the input action.
        /// </summary>
        IInputAction InputAction
        {
            // The action this compare node stands for, so diffs can be traced back to the action
            // itself.
            get;
        }
    }
}
