/*
 * Defines the device communication editor's commands for the host's standard command interface.
 * Each command maps a fixed two-word batch keyword to one action on the communication page, the
 * simpler communication page, or the applications page. On every Enabled or ExecuteBatch call, a
 * command fetches its page afresh through a helper such as TryToGetComPage and stores it in a
 * field that the next statement reads. Enabled decides availability from the currently selected
 * network node and from whether a scan is running. IsVisible shows a command only in the context
 * menu while a device communication editor page is in front, except the two application-removal
 * commands, which are never shown. Every command reports the Guid held by
 * DeviceCommunicationCommandCategory as its category.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;
using PELTELOR.ElreVia.DeviceEditor;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Scans for the selected device by its stored address; offered for non-TCP devices whose
	/// address is resolved, while ResolveIpAddressCommand covers devices behind the TCP block
	/// driver.
	/// </summary>
	[TypeGuid("{A7B4ADCF-98FE-4f29-AACD-F23422CDE222}")]
	[SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
	public class ResolveAddressCommand : IStandardCommand
	{
		/// <summary>
		/// Page found by the latest TryToGetComPage call; it is reassigned on each use, so between
		/// calls it may be null or a different page.
		/// </summary>
		private CommunicationPage _compage;
		
		#region IBatchableCommand Members

		/// <summary>
		/// Batch keyword pair identifying this command; the same array instance is returned on
		/// every BatchCommand read.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "devicecommunication", "resolveaddress" };
		
		/// <summary>
		/// No arguments are recorded because ExecuteBatch acts on whatever node is selected at
		/// execution time.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public void AddedToUI()
		{
		}

		public String[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		public Guid Category
		{
			get
			{
				return DeviceCommunicationCommandCategory.COMMUNICATION_CATEGORY;
			}
		}

		public String Name
		{
			get
			{
				return Strings.Command_ResoveAddress_Name;
			}
		}

		public String Description
		{
			get
			{
				return Strings.Command_ResolveAddress_Descr;
			}
		}

		/// <summary>
		/// True only for a context-menu request while the active view is an editor frame and the
		/// front editor's active page is a device communication editor; a request with bContextMenu
		/// false always gets false.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu && APEnvironment.Engine.Frame.ActiveView is IEditorFrameBase)
			{
				IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
				if (editorView != null)
				{
					IEditorFrameBase editorFrame = editorView.Editor as IEditorFrameBase;
					if ((editorFrame != null) && (editorFrame.GetActiveEditorPage() is IDeviceCommunicationEditor))
					{
						return true;
					}
				}
				else
					return false;
			}
			return false;
		}

		public bool Enabled
		{
			get
			{
				// Requires a selected device node, no scan in progress (null is passed to
				// IsScanInProgress), and an address whose text differs from the unresolved marker.
				if (TryToGetComPage())
				{
					// Scan is not allowed while network is scanned
					var device = _compage.SelectedNetworkNode as DeviceNetworkNode;
					if (device != null && !_compage.IsScanInProgress(null) && device.DeviceAddress != null && device.DeviceAddress.ToString() != AddressMode.UNRESOLVED_ADDRESS)
					{
						// Devices using the TCP block driver are excluded here, and
						// ResolveIpAddressCommand requires that driver, so for one selected device
						// at most one of the two commands is enabled.
						if (device.ResolverInfo != null && device.ResolverInfo.BlockDriver == BlockDriverType.TCP)
							return false;

						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Fetches the page again instead of relying on the Enabled check, and does nothing when no
		/// communication page is found.
		/// </summary>
		public void ExecuteBatch(String[] arguments)
		{
			if (TryToGetComPage())
				_compage.ScanForDeviceByAddress();
		}
		
		#endregion

		#region Icon

		/// <summary>
		/// Reuses SmallIcon, so both sizes come from the same embedded resource.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public void RemovedFromUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.ScanPlcIcon.ico"); }
		}

		public String ToolTipText
		{
			get { return Description; }
		}
		#endregion

		#region Helper
		/// <summary>
		/// Sets _compage as a side effect; callers read the field right after a true result.
		/// </summary>
		private bool TryToGetComPage()
		{
			_compage = CommPageHelper.GetComPage();
			
			return _compage != null;
		}
		#endregion
	} // class ResolveAddressCommand

    /// <summary>
    /// Scans for the selected device by its IP address; the counterpart of ResolveAddressCommand
    /// for TCP devices.
    /// </summary>
    [TypeGuid("{7393B1F2-EE94-46ae-B58F-D93A24C2B847}")]
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    public class ResolveIpAddressCommand : IStandardCommand
    {
        /// <summary>
        /// Reassigned by every TryToGetComPage call, as in the other commands.
        /// </summary>
        private CommunicationPage _compage;

        #region IBatchableCommand Members

        private static readonly string[] BATCH_COMMAND = { "devicecommunication", "resolveipaddress" };

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void AddedToUI()
        {
        }

        public String[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        public Guid Category
        {
            get
            {
                return DeviceCommunicationCommandCategory.COMMUNICATION_CATEGORY;
            }
        }

        public String Name
        {
            get
            {
                return Strings.Command_ResolveIpAddress_Name;
            }
        }

        public String Description
        {
            get
            {
                return Strings.Command_ResolveIpAddress_Descr;
            }
        }

        /// <summary>
        /// Same visibility rule as the other editor commands: context menu only, with a device
        /// communication editor page active in the front editor.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            if (bContextMenu && APEnvironment.Engine.Frame.ActiveView is IEditorFrameBase)
            {
                IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
                if (editorView != null)
                {
                    IEditorFrameBase editorFrame = editorView.Editor as IEditorFrameBase;
                    if ((editorFrame != null) && (editorFrame.GetActiveEditorPage() is IDeviceCommunicationEditor))
                    {
                        return true;
                    }
                }
                else
                    return false;
            }
            return false;
        }

        public bool Enabled
        {
            get
            {
                // Scan is not allowed while network is scanned
                if (TryToGetComPage() && !_compage.IsScanInProgress(null))
                {
                    var device = _compage.SelectedNetworkNode as DeviceNetworkNode;
                    if (device != null && device.ResolverInfo != null && device.ResolverInfo.BlockDriver == BlockDriverType.TCP)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Does nothing when no communication page is found at execution time.
        /// </summary>
        public void ExecuteBatch(String[] arguments)
        {
            if (TryToGetComPage())
                _compage.ScanForDeviceByIpAddress();
        }

        #endregion

        #region Icon

        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public void RemovedFromUI()
        {
        }

        public System.Drawing.Icon SmallIcon
        {
            // Uses its own icon resource, unlike the shared ScanPlcIcon of the address and name
            // commands.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.ScanPlcIpAddressIcon.ico"); }
        }

        public String ToolTipText
        {
            get { return Description; }
        }
        #endregion

        #region Helper
        private bool TryToGetComPage()
        {
            _compage = CommPageHelper.GetComPage();

            return _compage != null;
        }
        #endregion
    } // class ResolveIpAddressCommand

	/// <summary>
	/// Scans for the selected device by its name.
	/// </summary>
	[TypeGuid("{35628516-E52E-47c3-A189-CB21FD417380}")]
	[SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
	public class ResolveNameCommand : IStandardCommand
	{
		/// <summary>
		/// Reassigned on each TryToGetComPage call.
		/// </summary>
		private CommunicationPage _compage;

		#region IBatchableCommand Members

		private static readonly string[] BATCH_COMMAND = { "devicecommunication", "resolvename" };

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public void AddedToUI()
		{
		}

		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		public Guid Category
		{
			get
			{
				return DeviceCommunicationCommandCategory.COMMUNICATION_CATEGORY;
			}
		}

		public String Name
		{
			get
			{
				return Strings.Command_ResolveName_Name;
			}
		}

		public String Description
		{
			get
			{
				return Strings.Command_ResolveName_Descr;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu && APEnvironment.Engine.Frame.ActiveView is IEditorFrameBase)
			{
				IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
				if (editorView != null)
				{
					IEditorFrameBase editorFrame = editorView.Editor as IEditorFrameBase;
					if ((editorFrame != null) && (editorFrame.GetActiveEditorPage() is IDeviceCommunicationEditor))
					{
						return true;
					}
				}
				else
					return false;
			}
			return false;
		}

		public bool Enabled
		{
			get
			{
				if (TryToGetComPage())
				{
					// Scan is not allowed while network is scanned
					var device = _compage.SelectedNetworkNode as DeviceNetworkNode;
					// Conditions are evaluated left to right with short-circuiting, so
					// CheckUniqueName runs only when a device is selected and no scan is running;
					// the resolver's block driver must then be None.
					if (device != null && !_compage.IsScanInProgress(null) && _compage.CheckUniqueName(_compage.SelectedNetworkNode as DeviceNetworkNode) && device.ResolverInfo.BlockDriver == BlockDriverType.None)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// No arguments are read; the scan uses the node selected when the batch runs.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (TryToGetComPage())
				_compage.ScanForDeviceByName();
		}
		
		#endregion

		#region Icon

		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public void RemovedFromUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			// Shares the ScanPlcIcon resource with ResolveAddressCommand.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.ScanPlcIcon.ico"); }
		}

		public String ToolTipText
		{
			get { return Description; }
		}
		#endregion

		#region Helper
		private bool TryToGetComPage()
		{
			_compage = CommPageHelper.GetComPage();

			return _compage != null;
		}
		#endregion

	} // class ResolveNameCommand

	/// <summary>
	/// Renames the selected device through the full communication page if one is found, otherwise
	/// through the simple one.
	/// </summary>
	[TypeGuid("{A101E9EA-181F-4f34-B417-59E36089BF09}")]
	[SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
	public class ChangeDeviceNameCommand : IStandardCommand
	{
		private CommunicationPage _compage;
		/// <summary>
		/// Consulted only when no full communication page is found.
		/// </summary>
		private SimpleComPage _simplecompage;

		#region IBatchableCommand Members

		private static readonly string[] BATCH_COMMAND = { "devicecommunication", "changedevicename" };

		/// <summary>
		/// Gets the new name from whichever page is found, preferring the full page; if neither
		/// exists the name stays empty.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			String name = String.Empty;

			if (TryToGetComPage())
				name = _compage.ChangeDeviceName();
			else if (TryToGetSimpleComPage())
				name = _simplecompage.ChangeDeviceName();

			// Normalize with no arguments applies Unicode form C, so composed and decomposed
			// spellings of one name yield the same string.
			name = name.Normalize();

			// The name travels as the single batch argument that ExecuteBatch reads at index 0.
			return new [] { name };
		}

		public void AddedToUI()
		{
		}

		public String[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		public Guid Category
		{
			get
			{
				return DeviceCommunicationCommandCategory.COMMUNICATION_CATEGORY;
			}
		}

		public String Name
		{
			get
			{
				return Strings.Command_ChangeDeviceName_Name;
			}
		}

		public String Description
		{
			get
			{
				return Strings.Command_ChangeDeviceName_Descr;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu && APEnvironment.Engine.Frame.ActiveView is IEditorFrameBase)
			{
				IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
				if (editorView != null)
				{
					IEditorFrameBase editorFrame = editorView.Editor as IEditorFrameBase;
					if ((editorFrame != null) && (editorFrame.GetActiveEditorPage() is IDeviceCommunicationEditor))
					{
						return true;
					}
				}
				else
					return false;
			}
			return false;
		}

		public bool Enabled
		{
			get
			{
				// Enabled only with a full communication page, a selected device node with a
				// resolved address, and a tree label ending in the localized active marker in
				// parentheses, e.g. text ending with "(" + Strings.Active + ")". The simple page
				// is never checked here.
				if ((TryToGetComPage()) &&
					(_compage.SelectedNetworkNode is DeviceNetworkNode) &&
					(_compage.SelectedNetworkNode.GetNodeAddress() != AddressMode.UNRESOLVED_ADDRESS) &&
					(_compage.SelectedNetworkNode.TreeString.EndsWith("(" + Strings.Active + ")")))
				{
					return true;
				}
				return false;
			}
		}

		///<remarks>
		/// Having two ComPage-implementation, which are used in different situations
		/// </remarks>
		public void ExecuteBatch(String[] arguments)
		{
			// An empty first argument, as produced when no page supplied a name, skips the whole
			// rename including the save.
			if (arguments != null && arguments[0] != String.Empty)
			{
				var name = arguments[0].Normalize();
				// The full page is called with true and does not receive the name; only the simple
				// page is handed the normalized name.
				if (TryToGetComPage())
					_compage.ConnectForChangingDeviceName(true);
				else if (TryToGetSimpleComPage())
					_simplecompage.ConnectForChangingDeviceName(name);

				// All editors are saved with true whenever the argument was non-empty, whichever
				// page branch ran, including when neither page was found.
				APEnvironment.Engine.EditorManager.SaveAllEditors(true);
			}
		}

		#endregion

		#region Icon
		public System.Drawing.Icon LargeIcon
		{
			get { return null; }
		}

		public void RemovedFromUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return null; }
		}

		/// <summary>
		/// No icon is provided, so the tooltip shows the command name.
		/// </summary>
		public String ToolTipText
		{
			get { return Name; }
		}
		#endregion

		#region Helper
		private bool TryToGetComPage()
		{
			_compage = CommPageHelper.GetComPage();

			return _compage != null;
		}

		/// <summary>
		/// Sets _simplecompage as a side effect, in the same way TryToGetComPage sets _compage.
		/// </summary>
		private bool TryToGetSimpleComPage()
		{
			_simplecompage = CommPageHelper.GetSimpleComPage();

			return _simplecompage != null;
		}
		#endregion

	} // class ChangeDeviceNameCommand

	/// <summary>
	/// Opens the gateway configuration dialog for the selected gateway node when that gateway's
	/// first driver parameter passes LocalIPCheck.
	/// </summary>
	[TypeGuid("{CD05DC11-AF96-4815-B6BC-AE2739F9BE9F}")]
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/_fenvavel_cmd_connect_to_local_gateway.htm")]
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/connect_to_local_gateway.htm")]
	public class ConnectGatewayCommand : IStandardCommand
	{
		private CommunicationPage _compage;
		/// <summary>
		/// Created once per command instance and reused by every Enabled evaluation.
		/// </summary>
		private readonly LocalIPCheck _localIPCheck = new LocalIPCheck();

		#region IBatchableCommand Members

		private static readonly string[] BATCH_COMMAND = { "devicecommunication", "connectgateway" };

		public String[] CreateBatchArguments()
		{
			return new String[0];
		}

		public void AddedToUI()
		{
		}

		public String[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		public Guid Category
		{
			get
			{
				return DeviceCommunicationCommandCategory.COMMUNICATION_CATEGORY;
			}
		}

		public String Name
		{
			get
			{
				return Strings.Command_ConnectGateway_Name;
			}
		}

		public String Description
		{
			get
			{
				return Strings.Command_ConnectGateway_Descr;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu && APEnvironment.Engine.Frame.ActiveView is IEditorFrameBase)
			{
				IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
				if (editorView != null)
				{
					IEditorFrameBase editorFrame = editorView.Editor as IEditorFrameBase;
					if ((editorFrame != null) && (editorFrame.GetActiveEditorPage() is IDeviceCommunicationEditor))
					{
						return true;
					}
				}
				else
					return false;
			}
			return false;
		}

		public bool Enabled
		{
			get
			{
				// Starts false and becomes true only when a gateway node is selected, is not
				// scanning, has at least one driver parameter, and CheckLocalIP accepts the first
				// parameter's text.
				bool retVal = false;
				if (TryToGetComPage())
				{
					GatewayNetworkNode gwNode = _compage.SelectedNetworkNode as GatewayNetworkNode;
					if (gwNode != null)
					{
						try
						{
							GatewayNetworkNode gwNetworkNode = gwNode;
							// A scan running on this gateway disables the command right away,
							// before any driver parameters are read.
							if (gwNetworkNode.NetworkScanInProgress)
							{
								return false;
							}
							IGatewayParams gwParams = gwNetworkNode.Gateway.DriverParameters;
							if (gwParams.Ids.Length > 0)
							{
								string ip = gwParams[0].ToString();
								// CheckLocalIP receives the parameter's ToString text, which may
								// be a host name such as "localhost" as well as a numeric address.
								retVal = _localIPCheck.CheckLocalIP(ip);
							}
						}
						catch
						{
							// Empty by design. Used when gwNode doesn't support IGatewayParams
						}
					}
				}
				return retVal;
			}
		}

		public void ExecuteBatch(String[] arguments)
		{
			System.Net.IPAddress ipAddress = null;
			// Default port, kept when the gateway has fewer than three driver parameters.
			ushort port = 11743;

			TryToGetComPage();

			// The cast throws if the selected node is not a GatewayNetworkNode; Enabled returns
			// true only for such a node.
			GatewayNetworkNode gwNode = (GatewayNetworkNode)_compage.SelectedNetworkNode;
			IGatewayParams gwParams = gwNode.Gateway.DriverParameters;
			if (gwParams.Ids.Length > 0)
			{
				string strIpAddress = gwParams[0].ToString();
				// IPAddress.Parse accepts only numeric address forms, so "localhost" is mapped to
				// the loopback address first.
				if (strIpAddress == "localhost")
				{
					strIpAddress = "127.0.0.1";
				}
				ipAddress = System.Net.IPAddress.Parse(strIpAddress);
			}
			if (gwParams.Ids.Length > 2)
			{
				port = ushort.Parse(gwParams[2].ToString());
			}

			GatewayConfigFormEx form = new GatewayConfigFormEx();
			// The dialog is initialized with the gateway object and the endpoint derived above
			// before it is shown.
			form.Initialize(gwNode.Gateway, ipAddress, port);

			// The wait cursor is set just before the form is handed to ShowDialogAsyncronously
			// with the main frame form as owner.
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			form.ShowDialogAsyncronously(APEnvironment.FrameForm);

		}
		#endregion

		#region Icon
		public System.Drawing.Icon LargeIcon
		{
			get { return null; }
		}

		public void RemovedFromUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return null; }
		}

		/// <summary>
		/// No icon is provided, so the tooltip shows the command name.
		/// </summary>
		public String ToolTipText
		{
			get { return Name; }
		}
		#endregion

		#region Helper
		private bool TryToGetComPage()
		{
			_compage = CommPageHelper.GetComPage();

			return _compage != null;
		}
		#endregion

	} // class ConnectGatewayCommand

	/// <summary>
	/// Scans the network below the selected node.
	/// </summary>
	[TypeGuid("{DDEE7C46-285A-447d-A1F2-7957E324DEA5}")]
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/_fenvavel_edt_device_communication_settings.htm")]
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/scan_network.htm")]
	public class ScanNetworkCommand : IStandardCommand
	{
		/// <summary>
		/// Reassigned on each TryToGetComPage call.
		/// </summary>
		private CommunicationPage _compage;

		#region IBatchableCommand Members

		private static readonly string[] BATCH_COMMAND = { "devicecommunication", "scannetwork" };

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public void AddedToUI()
		{
		}

		public String[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		public Guid Category
		{
			get
			{
				return DeviceCommunicationCommandCategory.COMMUNICATION_CATEGORY;
			}
		}

		public String Name
		{
			get
			{
				return Strings.Command_ScanNetwork_Name;
			}
		}

		public String Description
		{
			get
			{
				return Strings.Command_ScanNetwork_Descr;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu && APEnvironment.Engine.Frame.ActiveView is IEditorFrameBase)
			{
				IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
				if (editorView != null)
				{
					IEditorFrameBase editorFrame = editorView.Editor as IEditorFrameBase;
					if ((editorFrame != null) && (editorFrame.GetActiveEditorPage() is IDeviceCommunicationEditor))
					{
						return true;
					}
				}
				else
					return false;
			}
			return false;
		}

		public bool Enabled
		{
			get
			{
				// Any selected node type qualifies. The selected node itself is passed to
				// IsScanInProgress, where the device-level commands pass null.
				if (TryToGetComPage() && _compage.SelectedNetworkNode != null && !_compage.IsScanInProgress(_compage.SelectedNetworkNode))
				{
					return true;
				}
				return false;
			}
		}
		/// <summary>
		/// Does nothing when no communication page is found.
		/// </summary>
		public void ExecuteBatch(String[] arguments)
		{
			if (TryToGetComPage())
				_compage.ScanNetwork();
		}
		#endregion

		#region Icon
		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public void RemovedFromUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			// Uses the gateway scan icon, distinct from the device scan icons.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.ScanGwIcon.ico"); }
		}

		public String ToolTipText
		{
			get { return Name; }
		}
		#endregion

		#region Helper
		private bool TryToGetComPage()
		{
			_compage = CommPageHelper.GetComPage();

			return _compage != null;
		}
		#endregion

	} // class ScanNetworkCommand

	/// <summary>
	/// Makes the path to the selected device the active one, on either kind of communication page.
	/// </summary>
	[TypeGuid("{9F63B399-3EA1-4e38-AFC2-A7B042BC29DF}")]
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/_fenvavel_edt_device_communication_settings.htm")]
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/set_active_path.htm")]
	public class SetActivePathCommand : IStandardCommand
	{
		private CommunicationPage _compage;
		/// <summary>
		/// Consulted only when no full communication page is found.
		/// </summary>
		private SimpleComPage _simplecompage;

		#region IBatchableCommand Members

		private static readonly string[] BATCH_COMMAND = { "devicecommunication", "setactivepath" };

		/// <summary>
		/// No arguments; the active path is taken from the current selection at execution time.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public void AddedToUI()
		{
		}

		public String[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		public Guid Category
		{
			get
			{
				return DeviceCommunicationCommandCategory.COMMUNICATION_CATEGORY;
			}
		}

		public String Name
		{
			get
			{
				return Strings.Command_ActivePath_Name;
			}
		}

		public String Description
		{
			get
			{
				return Strings.Command_ActivePath_Descr;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu && APEnvironment.Engine.Frame.ActiveView is IEditorFrameBase)
			{
				IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
				if (editorView != null)
				{
					IEditorFrameBase editorFrame = editorView.Editor as IEditorFrameBase;
					if ((editorFrame != null) && (editorFrame.GetActiveEditorPage() is IDeviceCommunicationEditor))
					{
						return true;
					}
				}
				else
					return false;
			}
			return false;
		}

		public bool Enabled
		{
			get
			{
				if (TryToGetComPage())
				{
					// On the full page it needs a selected device node whose online device exists
					// and is not connected; GetOnlineDevice is called twice in this check.
					if ((_compage.SelectedNetworkNode is DeviceNetworkNode) &&
						(_compage.GetOnlineDevice() != null) &&
						(!_compage.GetOnlineDevice().IsConnected))
					{
						return true;
					}
				}
				else
					if (TryToGetSimpleComPage())
					{
						IOnlineDevice device = _simplecompage.GetOnlineDevice();
						if ((device != null) &&
							(!device.IsConnected))
						{
							return true;
						}
					}
				return false;
			}
		}

		public void ExecuteBatch(String[] arguments)
		{
            // The return keeps the simple page from also being asked once the full page has
            // handled the request.
            if (TryToGetComPage())
            {
                _compage.SetActivePath();
                return;
            }
            // Reached only when no full page is found; does nothing if the simple page is absent
            // too.
            if (TryToGetSimpleComPage())
                _simplecompage.SetActivePath();
		}
		#endregion

		#region Icon
		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public void RemovedFromUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.SetActivePath.ico"); }
		}

		public String ToolTipText
		{
			get { return Name; }
		}
		#endregion

		#region Helper

		/// <summary>
		/// Sets _simplecompage as a side effect for the caller to read next.
		/// </summary>
		private bool TryToGetSimpleComPage()
		{
			_simplecompage = CommPageHelper.GetSimpleComPage();

			return _simplecompage != null;
		}

		private bool TryToGetComPage()
		{
			_compage = CommPageHelper.GetComPage();

			return _compage != null;
		}
		#endregion

	} // class SetActivePathCommand

	/// <summary>
	/// Category reported by every command in this file, shown under the localized category name.
	/// </summary>
	[TypeGuid("{35B7BDBB-0CDE-4d4a-A81B-09A7CB73D0A7}")]
	public class DeviceCommunicationCommandCategory : ICommandCategory
	{
		/// <summary>
		/// Same value as this type's TypeGuid attribute; the commands read this field directly for
		/// their Category property.
		/// </summary>
		internal static readonly Guid COMMUNICATION_CATEGORY = new Guid("{35B7BDBB-0CDE-4d4a-A81B-09A7CB73D0A7}");

		#region ICommandCategory interface
		/// <summary>
		/// Description and Text both return the same localized category name.
		/// </summary>
		public String Description
		{
			get { return Strings.Command_Category_Name; }
		}

		public string Text
		{
			get { return Strings.Command_Category_Name; }
		}
		#endregion

		/// <summary>
		/// Reads the Guid from this class's own TypeGuid attribute by reflection on every access,
		/// taking the first attribute found.
		/// </summary>
		public static Guid Guid
		{
			get { return ((TypeGuidAttribute)((typeof(DeviceCommunicationCommandCategory)).GetCustomAttributes(typeof(TypeGuidAttribute), false))[0]).Guid; }
		}
	} // class DeviceCommunicationCommandCategory

	/// <summary>
	/// Batch-only command that calls RemoveApplications on the applications page; never shown in a
	/// menu and always reported enabled.
	/// </summary>
	[TypeGuid("{03178CC9-C563-4066-9D26-3F374ADBBAE4}")]
	[SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
	public class RemoveApplicationFromDevice : IStandardCommand
	{
		/// <summary>
		/// Set by TryToGetAppPage just before use; null when no applications page is found.
		/// </summary>
		private ApplicationsPage _apppage;

		#region IBatchableCommand Members

		/// <summary>
		/// Keyword "removeapplication" runs RemoveApplications, while the sibling's
		/// "removeapplications" runs RemoveAllApplications.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "devicecommunication", "removeapplication" };

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return DeviceCommunicationCommandCategory.COMMUNICATION_CATEGORY; }
		}

		public String Name
		{
			get { return Strings.Command_RemoveApplications; }
		}

		public String Description
		{
			get { return Name; }
		}
		public String ToolTipText
		{
			get { return Name; }
		}
		public Icon SmallIcon
		{
			get { return null; }
		}

		public Icon LargeIcon
		{
			get { return null; }
		}

		/// <summary>
		/// Always true, so availability is decided only in ExecuteBatch, which does nothing without
		/// an applications page.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Returns false for both menu kinds, so the command can only be reached through batch
		/// execution.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			return false;
		}
		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		/// <summary>
		/// The applications page is fetched at execution time; no arguments are read.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (TryToGetAppPage())
				_apppage.RemoveApplications();
		}

		/// <summary>
		/// Sets _apppage as a side effect, in the same way the communication commands set their
		/// page fields.
		/// </summary>
		private bool TryToGetAppPage()
		{
			_apppage = ApplicationPageHelper.GetAppPage();

			return _apppage != null;
		}

		#endregion
	} //class RemoveApplicationFromDevice : IStandardCommand


	/// <summary>
	/// Batch-only counterpart that calls RemoveAllApplications; its visibility and enablement rules
	/// match RemoveApplicationFromDevice.
	/// </summary>
	[TypeGuid("{F6818F3A-4BB9-43E5-98B9-F122EE191717}")]
	[SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
	public class RemoveApplicationsFromDevice : IStandardCommand
	{
		/// <summary>
		/// Set by TryToGetAppPage just before use.
		/// </summary>
		private ApplicationsPage _apppage;

		#region IBatchableCommand Members

		private static readonly string[] BATCH_COMMAND = { "devicecommunication", "removeapplications" };

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return DeviceCommunicationCommandCategory.COMMUNICATION_CATEGORY; }
		}

		public String Name
		{
			get { return Strings.Command_RemoveApplication; }
		}

		public String Description
		{
			get { return Name; }
		}
		public String ToolTipText
		{
			get { return Name; }
		}
		public Icon SmallIcon
		{
			get { return null; }
		}

		public Icon LargeIcon
		{
			get { return null; }
		}

		/// <summary>
		/// Always true; an absent applications page only makes ExecuteBatch a no-op.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Never visible in any menu.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			return false;
		}
		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		/// <summary>
		/// Removes every application through the page when one is found.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (TryToGetAppPage())
				_apppage.RemoveAllApplications();
		}

		private bool TryToGetAppPage()
		{
			_apppage = ApplicationPageHelper.GetAppPage();

			return _apppage != null;
		}

		#endregion
	} //class RemoveApplicationsFromDevice : IStandardCommand
}
