/*
 * Offers the edit-gateway action on the device editor's communication page as a standard command.
 * It shows only in a context menu while the front editor's active page is a communication page. It
 * is enabled only while the selected network node is a gateway that is not scanning. Enabled and
 * ExecuteBatch refresh _compage through CommPageHelper on each call; execution ignores its
 * arguments and asks the page to edit the gateway. No icon is supplied for either size.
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
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Class EditGatewayCommand represents the command for editing the communication gateway properties within the device editor's communication settings page.
    /// </summary>
	[TypeGuid("{284B1A83-0ED5-48ba-9B3D-12D1616D2F5D}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_communication_settings.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/edit_gateway.htm")]
    public class EditGatewayCommand : IStandardCommand
    {
		/// <summary>
		/// Two-part batch name; BatchCommand returns this same array instance on every call.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "devicecommunication", "editgateway" };
        /// <summary>
        /// Overwritten by TryToGetComPage on each Enabled or ExecuteBatch call, and read only after
        /// a successful lookup in that call.
        /// </summary>
        private CommunicationPage _compage = null;

        public string[] CreateBatchArguments()
        {
            // No arguments are produced, because ExecuteBatch ignores them.
            return  new string[0];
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
            get { return Strings.Command_EditGateway_Name; }
        }

        public string Description
        {
            get { return Strings.Command_EditGateway_Descr; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Outside a context menu the result is always false; inside, the active view, the
            // front editor view and its active page must all pass.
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
            // The as-cast gives null when nothing is selected or a non-gateway node is selected,
            // so only a selected gateway gets past this point; with a device node selected the
            // result is false.
            get
            {
                // Communication page must exist
                if (TryToGetComPage() && _compage.SelectedNetworkNode as GatewayNetworkNode != null)
                {
                    // Disable command if a network scan is performed because all available gateways are known at this time.
                    if ((_compage.SelectedNetworkNode as GatewayNetworkNode).NetworkScanInProgress)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

		public void ExecuteBatch(string[] arguments)
		{
			if (TryToGetComPage())
			{
				// Only a missing page skips the call; node type and scan state are not checked
				// here.
				_compage.EditGateway();
			}
		}
		public Icon LargeIcon
        {
            // Both icon sizes return null, so the command has no image.
            get { return null; }
        }

        public void RemovedFromUI()
        {
        }

        public Icon SmallIcon
        {
            get { return null; }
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
