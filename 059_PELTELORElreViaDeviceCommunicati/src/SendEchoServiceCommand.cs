/*
 * Exposes an echo service request in the device communication editor as a standard command, usable
 * from the UI or as the batch command "devicecommunication send_echo_service". Enabled and
 * ExecuteBatch each fetch the communication page again through CommPageHelper into the shared
 * _compage field, so no page reference is kept between calls. The command is visible only in a
 * context menu whose front editor shows a device communication page. It is enabled only when the
 * selected node is a device network node with a resolved address and no scan is running. Execution
 * hands the work to the page's SendEchoService.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Guids;
using PELTELOR.ElreVia.Core.Icons;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    [TypeGuid("{A3E5A0D0-32D6-49DE-8823-2AEC8E7F1A24}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_send_echo_service.htm")]
    public class SendEchoServiceCommand : IStandardCommand
    {
        #region fields
        /// <summary>
        /// Replaced by TryToGetComPage before each use, and null when no communication page is
        /// found.
        /// </summary>
        private CommunicationPage _compage;
        private static readonly string[] BATCH_COMMAND = new string[] 
        {
            "devicecommunication",
            "send_echo_service"
        };
        #endregion
        #region ICommand Implementation
        public string[] CreateBatchArguments()
        {
            // No arguments are produced, and ExecuteBatch ignores the array it receives.
            return new string[] { };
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
            get { return Strings.Command_SendEchoService_Name; }
        }

        public string Description
        {
            get { return this.Name; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Outside a context menu this returns false, so the command never shows in other menus
            // or toolbars.
            if (bContextMenu && APEnvironment.Engine.Frame.ActiveView is IEditorFrameBase)
            {
                IEditorView view = APEnvironment.Engine.Frame.EditorViewInFront;
                if (view != null)
                {
                    IEditorFrameBase editor = view.Editor as IEditorFrameBase;
                    if (editor != null && editor.GetActiveEditorPage() is IDeviceCommunicationEditor)
                        return true;
                }
            }
            return false;
        }

        public bool Enabled
        {
            get 
            {
                if (TryToGetComPage())
                {
                    DeviceNetworkNode node = _compage.SelectedNetworkNode as DeviceNetworkNode;
                    // A node with a null address is rejected, and so is one whose address string
                    // equals the unresolved marker.
                    if (node != null && 
                        !_compage.IsScanInProgress(null) &&
                        node.DeviceAddress != null &&
                        node.DeviceAddress.ToString () != AddressMode.UNRESOLVED_ADDRESS)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // When no page is found, the call does nothing and reports nothing.
            if (TryToGetComPage())
            {                
                _compage.SendEchoService();
            }
        }

        public Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public void RemovedFromUI()
        {
        }

        public Icon SmallIcon
        {
            get { return Strings.IconSendEcho; }
        }

        public string ToolTipText
        {
            get { return this.Description; }
        }
        #endregion
        #region PRIVATE METHODS
        private bool TryToGetComPage()
        {
            // Runs again on every check, so the field holds the current page or null.
            _compage = CommPageHelper.GetComPage();
            return _compage != null;
        }
        #endregion
    }
}
