#region Using directives

using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.PlcDesigner.Fast.Plugin.Properties;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;

#endregion

namespace Lanrovel.PlcDesigner.Fast.Plugin.Editors
{
    /// <summary>
    /// Implements the editor page that starts the web diagnosis view of the device.
    /// </summary>
    public partial class LmhStartWebVisuCtrl : UserControl, IEditorPage, IEditorPageAppearance2, IEditorPageAppearance
    {
        private readonly IConnectorEditor editor;
        private readonly Guid plcObjectGuid;
        private IOnlineDevice onlineDevice;
        private const string URL_DIAGNOSIS_VIEW = "/diagnosis/diagnosis/";

        /// <summary>
        /// The page of the connector's controller: it follows the controller's logins and logouts
        /// and shows the address it is connected through.
        /// </summary>
        public LmhStartWebVisuCtrl(IConnectorEditor editor, PELTELOR.ElreVia.DeviceObject.IConnector connector)
        {
            InitializeComponent();
            this.editor = editor;
            this.plcObjectGuid = ((PELTELOR.ElreVia.DeviceObject.IConnector3)connector).GetHost().MetaObject.ObjectGuid;
            string tcpIpAddress = GetTcpIpAddress();
            SetTcpIpText(tcpIpAddress);
            EnableStartButtons(tcpIpAddress != null);
            if (APEnvironment.OnlineMgr != null)
            {
                APEnvironment.OnlineMgr.AfterDeviceLogin += LmhStartWebVisuCtrl_AfterDeviceLogin;
                APEnvironment.OnlineMgr.AfterDeviceLogout += LmhStartWebVisuCtrl_AfterDeviceLogout;
            }
            APEnvironment.ObjectMgr.ObjectModified += ObjectMgr_ObjectModified;
        }

        /// <summary>
        /// The address of the controller's communication settings while it is connected; else null.
        /// </summary>
        private string GetTcpIpAddress()
        {
            this.onlineDevice = APEnvironment.OnlineMgr?.GetOnlineDevice(this.plcObjectGuid);
            if (this.onlineDevice == null || !this.onlineDevice.IsConnected)
            {
                return null;
            }
            var device = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, this.plcObjectGuid)?.Object as PELTELOR.ElreVia.DeviceObject.IDeviceObject;
            string address = device?.CommunicationSettings?.Address?.ToString();
            return string.IsNullOrEmpty(address) ? null : address;
        }

        /// <summary>
        /// Disposes internal components.
        /// </summary>
        /// <param name="disposing"><b>True</b> to dispose and release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public void ConnectorEditorFrameAssigned()
        {
        }

        #region IEditorPage
        /// <summary>
        /// Returns none-null if the object supports IEditorPageAppearance / IEditorPageAppearance2 
        /// and if you want to overwrite the behavior of the standard-implementation in te device editor.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }
        /// <summary>
        /// The icon that should be used as tab-icon in the editor.
        /// </summary>
        public Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// The page of the device editor.
        ///
        /// This name is used as an identifier for the editor-pages to the device.
        /// This name is used as the caption of the editor-tab.
        /// </summary>
        public string PageName
        {
            get { return Resources.LhmTabPageStartWebVisuTitle; }
        }
        #endregion

        /// <summary>
        /// Login and logout events arrive for every device. Only this editor's PLC toggles the
        /// button.
        /// </summary>
        private void LmhStartWebVisuCtrl_AfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            // Has the connected device logged out?
            if (e.GuidObject == plcObjectGuid)
            {
                EnableStartButtons(false);
            }
        }

        private void LmhStartWebVisuCtrl_AfterDeviceLogin(object sender, OnlineEventArgs e)
        {
            // Device Login?
            if (e.GuidObject == plcObjectGuid)
            {
                string tcpIpAddress =GetTcpIpAddress();
                SetTcpIpText(tcpIpAddress);
                // The button is enabled only when an address could be determined at login. A null
                // address also shows the placeholder text.
                EnableStartButtons(tcpIpAddress != null);
            }
        }

        /// <summary>
        /// Keeps the shown address current when the PLC object changes. The button state is left as
        /// it was.
        /// </summary>
        private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // PLC-device?
            if (e.ObjectGuid == plcObjectGuid)
            {
                SetTcpIpText(GetTcpIpAddress());
            }
        }

        private void btStartApplView_Click(object sender, EventArgs e)
        {
            // The same message covers both a missing address and a failed browser start.
            if (!StartWebVisuView(URL_DIAGNOSIS_VIEW))
                ((IMessageService3)APEnvironment.Engine.MessageService).Error(Resources.LmhWebVisuNoOnlineConnection, "Lanrovel.PlcDesigner.Fast.Plugin.Editors.FASTFrame.btStartApplView_Click", new object[0]);
            return;
        }

        #region IEditorPageAppearance2

        public bool HasOnlineMode
        {
            get { return true; }
        }


        public string PageIdentifier
        {
            get
            {
                return "LanrovelCallLmhWebVisu";
            }
        }
        #endregion

        private void EnableStartButtons(bool enable)
        {
            btStartApplView.Enabled = enable;
        }

        /// <summary>
        /// Opens the web page of the connected device.
        /// </summary>
        private bool StartWebVisuView(string urlExtension)
        {
            string toStart = GetTcpIpAddress();

            if (toStart != null)
            {
                try
                {
                    // On .NET Framework, Process.Start with a URL uses the shell, which opens the
                    // default browser.
                    Process.Start("http://" + toStart + urlExtension);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Sets the text of the label with the web address.
        /// </summary>
        private void SetTcpIpText(string tcpIpAddress)
        {
            // Null means no address could be determined. The label then shows the resource text
            // instead of staying empty.
            if (tcpIpAddress != null)
            {
                lbTcpIp.Text = tcpIpAddress;
            }
            else
            {
                lbTcpIp.Text = Resources.LmhWebVisuNoValidTcpAddress;
            }
        }
    }
}
