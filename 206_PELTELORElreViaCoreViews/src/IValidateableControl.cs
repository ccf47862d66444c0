/*
 * Validation contract that returns a bool and hands back a message and the failing control by
 * reference.
 */
#region Using Directives

using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;


#endregion

namespace PELTELOR.ElreVia.Core.Views
{
    [ReleasedInterface]
    public interface IValidateableControl
    {
        bool Validate(ref string stMessage, ref Control failedControl);
    }
}
