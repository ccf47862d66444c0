using System.Windows.Controls;

namespace Lanrovel.Common.Controls
{
    /// <summary>
    /// The tree view of the device tree (287's DeviceTreeControl names it), showing the folders'
    /// elements; no part held it.
    /// </summary>
    public class MultiSelectTreeView : TreeView
    {
    }
}
