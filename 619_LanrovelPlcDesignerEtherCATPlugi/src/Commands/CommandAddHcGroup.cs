/*
 * Context-menu command that adds a hot-connect group to the one selected device. Visibility and
 * enabled state share one check: exactly one node is selected, it resolves to a device object,
 * that device's host is not connected online, and HotConnectFunctions.CanChangedToHcHead accepts
 * the device. ExecuteBatch passes the selected node's object GUID to AddHotConnectGroup, with null
 * as its second argument.
 */
using System;
using static System.Array;
using Lanrovel.PlcDesigner.EtherCAT.Plugin.HotConnect;
using Lanrovel.PlcDesigner.EtherCAT.Plugin.Properties;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.Commands;

[TypeGuid("{D3B2DB35-014C-4961-A277-02702AD73880}")]
public class CommandAddHcGroup : IStandardCommand
{
	private static readonly Guid GuidProjectcommandcategory = new Guid("{61aca6d6-f298-47be-972e-99601e7e9410}");

	public void AddedToUI()
	{
	}

	public void RemovedFromUI()
	{
	}

	public bool IsVisible(bool bContextMenu)
	{
		// Outside a context menu the command is hidden even when the check passes.
		return (bContextMenu && IsAddHcVisible()) ? true : false;
	}

	public void ExecuteBatch(string[] arguments)
	{
		// Only the selection count is rechecked here; the device and online conditions are checked
		// in IsAddHcVisible.
		ISVNode[] selectedSVNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
		if (selectedSVNodes.Length == 1)
		{
			HotConnectFunctions.AddHotConnectGroup(selectedSVNodes[0].ObjectGuid, null);
		}
	}

	public Guid Category => GuidProjectcommandcategory;

	public string Name => Resources.HotConnectCreateHcGroup;

	public string Description => Name;

	public string ToolTipText => Name;

	public System.Drawing.Icon SmallIcon => Resources.HCred;

	public System.Drawing.Icon LargeIcon => SmallIcon;

	public bool Enabled => IsAddHcVisible();

	/// <summary>
	/// Both members return an empty array rather than null.
	/// </summary>
	public string[] BatchCommand => Empty<string>();

	public string[] CreateBatchArguments()
	{
		return Empty<string>();
	}

	private bool IsAddHcVisible()
	{
		try
		{
			// With no primary project open, the null-conditional yields null and the command
			// reports false.
			ISVNode[] selectedSVNodes = APEnvironment.Engine.Projects.PrimaryProject?.SelectedSVNodes;
			if (selectedSVNodes == null || selectedSVNodes.Length != 1)
			{
				return false;
			}
			int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			IMetaObject objectRead = APEnvironment.ObjectMgr.GetObjectToRead(handle, selectedSVNodes[0].GetMetaObjectStub().ObjectGuid);
			// A selected node that is not a device object, such as a folder, disables the command.
			if (!(objectRead.Object is IDeviceObject deviceObject))
			{
				return false;
			}
			IMetaObjectStub hostStub = APEnvironment.LanrovelUtilities.DeviceObjects.GetHostStub(((IObject)deviceObject).MetaObject.ProjectHandle, ((IObject)deviceObject).MetaObject.ObjectGuid);
			// A device without a host stub skips the online check and goes straight to the
			// hot-connect test.
			if (hostStub != null)
			{
				IOnlineDevice onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(hostStub.ObjectGuid);
				// Changes are refused while the host's online device reports a live connection.
				if (onlineDevice != null && onlineDevice.IsConnected)
				{
					return false;
				}
			}
			return HotConnectFunctions.CanChangedToHcHead(deviceObject);
		}
		catch
		{
			// Any exception thrown during the lookup hides and disables the command instead of
			// reaching the UI.
			return false;
		}
	}
}
