using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PropertyView2
{
    /// <summary>
    /// extends the tree table view editor by a position offset per editing control
    /// </summary>
    [ReleasedInterface]
    public interface ITreeTableViewEditor2 : ITreeTableViewEditor
    {
        /// <summary>
        /// set the position offset for the given editing control
        /// </summary>
        /// <param name="lPositionOffset">the position offset</param>
        /// <param name="control">the editing control</param>
        void SetPositionOffset(long lPositionOffset, Control control);

        /// <summary>
        /// get the position offset of the given editing control
        /// </summary>
        /// <param name="control">the editing control</param>
        /// <returns>the position offset</returns>
        long GetPositionOffset(Control control);
    }
}
