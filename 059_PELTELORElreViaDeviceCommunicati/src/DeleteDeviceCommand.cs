/*
 * Offers deletion of the selected network node on the device editor's communication page as a
 * standard command. It shows only in a context menu while the front editor's active page is a
 * communication page. It is enabled when that page exists and has any node selected, with no check
 * of scan state. Each Enabled or ExecuteBatch call refreshes _compage through CommPageHelper;
 * execution ignores its arguments and calls the page's DeleteSelectedDevice.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.DeviceCommunicationEditor;
using System.Drawing;
using PELTELOR.ElreVia.DeviceEditor;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Class DeleteDeviceCommand represents a command for deleting a communication device within the device editor's communication settings page.
    /// </summary>
    [TypeGuid("{6245BBB6-D3FF-447d-A4AC-F4FC9C2B0B64}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_communication_settings.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/delete_selected_device.htm")]
    public class DeleteDeviceCommand : IStandardCommand
    {
        /// <summary>
        /// Two-part batch name; BatchCommand returns this same array instance on every call.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = { "devicecommunication", "deletedevice" };
        /// <summary>
        /// Overwritten by TryToGetComPage on each Enabled or ExecuteBatch call, and read only after
        /// a successful lookup in that call.
        /// </summary>
        private CommunicationPage _compage = null;

        public string[] CreateBatchArguments()
        {
            // Empty, since ExecuteBatch takes nothing from its arguments.
            return new string[0];
        }

        public void AddedToUI()
        {
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public Guid Category
        {
            get { return DeviceCommunicationCommandCategory.COMMUNICATION_CATEGORY; }
        }

        public string Name
        {
            get { return Strings.Command_DeleteDevice_Name; }
        }

        public string Description
        {
            get { return Strings.Command_DeleteDevice_Descr; }
        }

        public bool IsVisible(bool bContextMenu)
        {

            // Outside a context menu the result is always false; inside, the active view, the
            // front editor view and its active page must all pass the checks below.
            if (bContextMenu)
            {
                // check whether active view is device editor			
                if (APEnvironment.Engine.Frame.ActiveView is IEditorFrameBase)
                {
                    IEditorView openedDeviceEditorView = APEnvironment.Engine.Frame.EditorViewInFront;
                    if (openedDeviceEditorView != null)
                    {
                        IEditorFrameBase deviceEditor = openedDeviceEditorView.Editor as IEditorFrameBase;
                        if (deviceEditor != null)
                        {
                            if (deviceEditor.GetActiveEditorPage() is IDeviceCommunicationEditor)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        public bool Enabled
        {
            // Short-circuit evaluation reads _compage only after the lookup succeeded; unlike the
            // add-device command, a running scan does not disable deletion.
            get
            {
                // Communication page must exist
                if (TryToGetComPage() && _compage.SelectedNetworkNode != null)
                {
                    return true;
                }
                return false;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (TryToGetComPage())
            {
                // Only a missing page skips the call; the selection is not re-checked here.
                _compage.DeleteSelectedDevice();
            }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public void RemovedFromUI()
        {
        }

        public Icon SmallIcon
        {
            // Loaded from the embedded resource through the resource manager on each get;
            // LargeIcon returns the same image.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.DelItemSmall.ico"); }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        private bool TryToGetComPage()
        {
            _compage = CommPageHelper.GetComPage();
            return _compage != null;
        }
    }
}
