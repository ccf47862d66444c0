/*
 * Builds and wraps the I900 OPC UA server control. CreateDialog sets up a control that fills its
 * host, with the firewall link hidden. The other overrides forward to that control.
 */
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Gui.OpcUaServerDialogs;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors.OpcUaServer
{
    public class I9xxOpcUaSettingDialog : OpcUaSettingDialogBase
    {
        OpcUaServerControlDialogForI900 dialog;

        internal override void CreateDialog(LesControllerDevice lesController)
        {
            dialog = new OpcUaServerControlDialogForI900
            {
                Dock = DockStyle.Fill,
                BackColor = SystemColors.Control,
                IsFirewallLinkLableVisible = false,
                Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)))
            };
        }

        /// <summary>
        /// Before CreateDialog runs, these forwarding calls do nothing, and GetControl returns
        /// null.
        /// </summary>
        internal override void Initialize(LesControllerDevice lesController)
        {
            dialog?.Initialize(lesController.Device);
        }

        internal override UserControl GetControl()
        {
            return dialog;
        }

        internal override void OnHide()
        {
            dialog?.OnHide();
        }

        internal override void OnShow()
        {
            dialog?.OnShow();
        }
    }
}
