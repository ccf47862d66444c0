/*
 * Offers the add-device action on the device editor's communication page as a standard command. It
 * shows only in a context menu while the front editor's active page is a communication page. It is
 * enabled only when that page has a selected network node and reports no scan in progress. Enabled
 * and ExecuteBatch both look the page up again through CommPageHelper and cache it in _compage
 * before use, and execution ignores its arguments and hands off to the page's AddDevice.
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
    /// Class AddDeviceCommand represents the command for adding a communication device to the network tree and the device editor's communication settings page.
    /// </summary>
    [TypeGuid("{4879AA57-2806-4e89-B881-2A9A021A0E8C}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_communication_settings.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/device_communication_Add_Device.htm")]
    public class AddDeviceCommand : IStandardCommand
    {
		/// <summary>
		/// Two-part batch name; BatchCommand returns this same array instance on every call.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "devicecommunication", "adddevice" };
        /// <summary>
        /// Refreshed by TryToGetComPage on each Enabled or ExecuteBatch call, and read only right
        /// after a successful lookup in that same call.
        /// </summary>
        private CommunicationPage _compage = null;

        public string[] CreateBatchArguments()
        {
			// No arguments are produced, matching ExecuteBatch, which never reads them.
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
            get { return Strings.Command_AddDevice_Name; }
        }

        public string Description
        {
            get { return Strings.Command_AddDevice_Descr; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Outside a context menu the result is always false; inside one, each nested check
            // must pass or control falls through to the final false.
            if (bContextMenu)
            {
                // check whether active view is device editor			
                if (APEnvironment.Engine.Frame.ActiveView is IEditorFrameBase)
                {
                    IEditorView openedDeviceEditorView = APEnvironment.Engine.Frame.EditorViewInFront;
                    if(openedDeviceEditorView != null)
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
            // The conditions are evaluated left to right, so _compage is dereferenced only after
            // the lookup succeeded: the page exists, a node is selected, and the page reports no
            // scan.
            get
            {
                // Communication page must exist
                if (TryToGetComPage() && _compage.SelectedNetworkNode != null && !_compage.IsScanInProgress(null))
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
				// Only a missing page skips the call; selection and scan state are not re-checked
				// here.
				_compage.AddDevice();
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
            // Loaded from the embedded resource through the resource manager on every get;
            // LargeIcon returns the same image.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.AddPlcIcon.ico"); }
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
