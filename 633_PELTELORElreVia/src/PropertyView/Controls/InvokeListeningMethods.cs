/*
 * Internal identifiers for two edit notifications: begin edit and end edit.
 */
namespace PELTELOR.ElreVia.PropertyView.Controls
{
    internal enum InvokeListeningMethods
    {
        OnBeginEdit = 0,
        OnEndEdit = 1
    }
}
