using _3S.ElreVia.POUObject;
using _3S.ElreVia.CFCObject;
using _3S.ElreVia.NavigatorControl;
using _3S.ElreVia.Core.Selection;

namespace AlleTro
{
    /// <summary>
    /// Raised when a function block is removed.
    /// </summary>
    public delegate void RemoveFunctionBlockEventHandler(object sender, RemoveFunctionBlockEventArgs e);
}
