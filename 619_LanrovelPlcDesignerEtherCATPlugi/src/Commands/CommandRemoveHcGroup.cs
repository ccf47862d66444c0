/*
 * Context-menu command that removes a hot-connect group from the one selected device. IsVisible
 * and Enabled share one check: a single selected node, a device object behind it, a host device
 * that is not connected online, and approval from HotConnectFunctions.CanRemoveHcSlave.
 * ExecuteBatch hands the selected node's object GUID to RemoveHotConnectGroup, with null as the
 * second argument.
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

[TypeGuid("{4477B338-7483-45FD-81C1-4C6D4821FCC7}")]
public class CommandRemoveHcGroup : IStandardCommand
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
		// The command appears only in context menus, never in other menu placements.
		return (bContextMenu && IsRemoveHcVisible()) ? true : false;
	}

	public void ExecuteBatch(string[] arguments)
	{
		// Only the count of selected nodes is checked before removal; the device, host and online
		// conditions are checked in IsRemoveHcVisible.
		ISVNode[] selectedSVNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
		if (selectedSVNodes.Length == 1)
		{
			HotConnectFunctions.RemoveHotConnectGroup(selectedSVNodes[0].ObjectGuid, null);
		}
	}

	public Guid Category => GuidProjectcommandcategory;

	public string Name => Resources.HotConnectRemoveHcGroup;

	public string Description => Name;

	public string ToolTipText => Name;

	public System.Drawing.Icon SmallIcon => Resources.HCred;

	public System.Drawing.Icon LargeIcon => SmallIcon;

	public bool Enabled => IsRemoveHcVisible();

	/// <summary>
	/// Neither batch member returns null; both return an empty array.
	/// </summary>
	public string[] BatchCommand => Empty<string>();

	public string[] CreateBatchArguments()
	{
		return Empty<string>();
	}

	private bool IsRemoveHcVisible()
	{
		try
		{
			// A missing primary project gives null here, so the method returns false instead of
			// throwing.
			ISVNode[] selectedSVNodes = APEnvironment.Engine.Projects.PrimaryProject?.SelectedSVNodes;
			if (selectedSVNodes == null || selectedSVNodes.Length != 1)
			{
				return false;
			}
			int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			IMetaObject objectRead = APEnvironment.ObjectMgr.GetObjectToRead(handle, selectedSVNodes[0].GetMetaObjectStub().ObjectGuid);
			// Nodes whose object is not a device, for example folders, make the command
			// unavailable.
			if (!(objectRead.Object is IDeviceObject deviceObject))
			{
				return false;
			}
			IMetaObjectStub hostStub = APEnvironment.LanrovelUtilities.DeviceObjects.GetHostStub(((IObject)deviceObject).MetaObject.ProjectHandle, ((IObject)deviceObject).MetaObject.ObjectGuid);
			// When no host stub is found, the online check is skipped.
			if (hostStub != null)
			{
				IOnlineDevice onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(hostStub.ObjectGuid);
				// A connected host blocks removal, so the project is not changed while online.
				if (onlineDevice != null && onlineDevice.IsConnected)
				{
					return false;
				}
			}
			return HotConnectFunctions.CanRemoveHcSlave(deviceObject);
		}
		catch
		{
			// Any failure while resolving objects simply disables the command.
			return false;
		}
	}
}
