using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.CFCObject;
using _3S.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.Selection;

namespace AlleTro
{
    /// <summary>
    /// Raised when a function block is removed.
    /// </summary>
    public delegate void RemoveFunctionBlockEventHandler(object sender, RemoveFunctionBlockEventArgs e);
}
