/*
 * Builds and wraps the C5xx OPC UA server control. CreateDialog sets up a control that fills its
 * host, with the firewall link hidden. The other overrides forward to that control.
 */
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Gui.OpcUaServerDialogs;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors.OpcUaServer
{
    public class C5xxOpcUaSettingDialog : OpcUaSettingDialogBase
    {
        OpcUaServerControlDialogForC5xx dialog;
        
        internal override void CreateDialog(LesControllerDevice lesController)
        {
            dialog = new OpcUaServerControlDialogForC5xx
            {
                Dock = DockStyle.Fill,
                BackColor = SystemColors.Control,
                IsFirewallLinkLableVisible = false,
                Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)))
            };
        }

        /// <summary>
        /// The null-conditional calls make Initialize, OnHide and OnShow no-ops before CreateDialog
        /// runs. Until then, GetControl returns null.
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
