using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PropertyView2
{
    /// <summary>
    /// extends the tree table view editor by the end edit flag and the old value
    /// </summary>
    [ReleasedInterface]
    public interface ITreeTableViewEditor4 : ITreeTableViewEditor3
    {
        /// <summary>
        /// whether the editor is being called from end edit
        /// </summary>
        bool FromEndEdit { get; set; }

        /// <summary>
        /// the value before editing
        /// </summary>
        object OldValue { get; }
    }
}
