/*
 * Defines the steps a controller-specific OPC UA settings dialog implements. CreateDialog builds
 * the control, Initialize binds it to a controller, GetControl exposes it, and OnShow and OnHide
 * pass visibility changes on.
 */
using System.Windows.Forms;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors.OpcUaServer
{
    public abstract class OpcUaSettingDialogBase
    {
        internal abstract void OnShow();
        internal abstract void OnHide();
        internal abstract void CreateDialog(LesControllerDevice lesController);
        internal abstract void Initialize(LesControllerDevice lesController);
        internal abstract UserControl GetControl();

        /// <summary>
        /// The internal constructor limits subclasses to this assembly or its friend assemblies.
        /// </summary>
        internal OpcUaSettingDialogBase()
        {
        }
    }
}
