/*
 * TextBox whose native window is the Windows IP address control, so the address is typed in
 * separate fields while the managed TextBox members still apply.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Controls
{
    public class IpTextBox : TextBox
    {
        private const int WM_KEYDOWN = 0x100;


        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                /* Allows the use of the native ip address control. 
                 */
                cp.ClassName = "SysIPAddress32";
                cp.Style = 0x50010000; //WS_VISIBLE | WS_TABSTOP | WS_CHILD 
                cp.ExStyle = 0x204; //WS_EX_CLIENTEDGE | WS_EX_NOPARENTNOTIFY

                return cp;
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Claiming Left and Right as input keys keeps the containing form from using them to
            // move focus.
            if (keyData == Keys.Left || keyData == Keys.Right)  //using these key for sub-field navigation
            {
                return true;
            }

            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        protected override bool ProcessDialogKey(Keys keyData) //include native events
        {
            return base.ProcessDialogKey(keyData);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter is raised as a KeyDown event and marked handled, so KeyDown handlers see it
            // before any dialog key processing does.
            if (msg.Msg == WM_KEYDOWN
                && (Keys.Return == keyData))
            {
                OnKeyDown(new KeyEventArgs(Keys.Return));
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
