/*
 * Applies a shared dialog look to a form: program icon, no minimize or maximize buttons, no
 * taskbar entry, a fixed border and centering on the parent when shown.
 */
using Lanrovel.PlcDesigner.Common.Properties;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.Common.Gui
{
    public static class FormLayout
    {

        public static void InitializeCommonDialog(Form form)
        {
            SetCommonDialogProperties(form);
        }


        private static void SetCommonDialogProperties(Form form)
        {
            form.Icon = Resources.PlcDesigner;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterParent;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
        }
    }
}
