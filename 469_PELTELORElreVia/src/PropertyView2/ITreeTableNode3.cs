using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PropertyView2
{
    /// <summary>
    /// Extends ITreeTableNode2 so a caller can swap a child in place; the view is not refreshed, so
    /// the caller must update it.
    /// </summary>
    [ReleasedInterface]
    public interface ITreeTableNode3: ITreeTableNode2
    {
        /// <summary>
        /// This function is used to set a child node without updating the view
        /// </summary>
        /// <param name="nIndex">Index of the child to be replaced</param>
        /// <param name="child">The new child node</param>
        void SetChild(int nIndex, ITreeTableNode child);
    }
}
