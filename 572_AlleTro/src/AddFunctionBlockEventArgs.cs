/*
 * Declares the handler signature for events carrying AddFunctionBlockEventArgs.
 */
using PELTELOR.ElreVia.POUObject;

namespace AlleTro
{
    public delegate void AddFunctionBlockEventHandler(object sender, AddFunctionBlockEventArgs e);
}
