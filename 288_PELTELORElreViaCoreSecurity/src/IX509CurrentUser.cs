/*
 * UI contract for the current X509 user: a hostable control plus a method to show a change dialog.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Security
{
    [ReleasedInterface]
    public interface IX509CurrentUser
    {
        void ShowChangeDialog();

        Control Control { get; }
    }
}
