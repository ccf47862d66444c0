// Written for the build: the dialog layout the motor selection calls as a method of the form (its using names
// Lanrovel.Engineering.Gui.Common, which no part of this assembly declares); it hands on to the dialogs' shared layout.
using System.Windows.Forms;
using Lanrovel.Gui.Common;

namespace Lanrovel.Engineering.Gui.Common
{
    internal static class FormExtensions
    {
        internal static void InitializeCommonDialog(this Form form, bool sizable)
        {
            FormLayout.InitializeCommonDialog(form, sizable);
        }
    }
}
