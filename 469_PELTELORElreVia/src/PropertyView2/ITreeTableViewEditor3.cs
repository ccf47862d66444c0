using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PropertyView2
{
    /// <summary>
    /// extends the tree table view editor by the immediate update flag
    /// </summary>
    [ReleasedInterface]
    public interface ITreeTableViewEditor3 : ITreeTableViewEditor2
    {
        /// <summary>
        /// whether the edited value is updated immediately
        /// </summary>
        bool ImmediateUpdate { get; }
    }
}
