/*
 * Delegate receiving a window message by reference and returning a bool.
 */
#region Using Directives

using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.Core.Views
{
    [ReleasedDelegate]
    public delegate bool WndProcCallback(ref Message m);
}
