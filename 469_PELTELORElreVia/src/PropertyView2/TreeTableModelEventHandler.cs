using PELTELOR.ElreVia.Core.Components;

namespace  PELTELOR.ElreVia.PropertyView2
{
    /// <summary>
    /// the delegate for the treetable's event handler
    /// </summary>
    [ReleasedDelegate]
    public delegate void TreeTableModelEventHandler(object sender, TreeTableModelEventArgs e);
}
