/*
 * Writes the hot connect GVL from the current state of the EtherCAT master. One loop walks the
 * master's slave tree and builds a declaration with one UINT constant per group head. A second
 * loop scans every object of the project for an existing GVL of that name and for the first
 * application. If no GVL exists, one is added below that application. If a GVL exists, its text is
 * replaced, but only when it differs.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.HotConnect
{
	// The hot connect GVL that AddHotConnectGroup and RemoveHotConnectGroup renew.
	internal abstract partial class HotConnectFunctions
	{
		internal const string HC_GVL_NAME = "GVL_HotConnect";
		/// <summary>
		/// The component type that CreateInstance builds when the GVL has to be added.
		/// </summary>
		private static readonly Guid GVLObjectTypeGuid = new Guid("{FFBFA93A-B94D-45fc-A329-229860183B1D}");

		/// <summary>
		/// Writes the hot connect GVL below the application: for each group head of the master, in
		/// the order of the slaves, a constant with the group's name and its identification value.
		/// The GVL is added when there is none yet.
		/// </summary>
		internal static void CreateOrUpdateGvl(IDeviceObject deviceObjectEtcMast)
		{
			int projectHandle = deviceObjectEtcMast.MetaObject.ProjectHandle;
			var text = new StringBuilder("VAR_GLOBAL CONSTANT\n");
			var deviceList = APEnvironment.LanrovelUtilities.DeviceObjects.GetDeviceListTree(deviceObjectEtcMast, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave);
			// A null device list still yields a valid declaration that holds only the VAR_GLOBAL
			// CONSTANT and END_VAR lines.
			foreach (var entry in deviceList ?? new System.Collections.Generic.List<Utilities.Contracts.IDeviceListEntry>())
			{
				if (!IsHcHead(entry.DeviceObject))
				{
					continue;
				}
				IConnector connector = GetConnector(entry.DeviceObject.MetaObject);
				// The name loses its quotes; a missing or empty name falls back to the device
				// object's name, and a missing value becomes 0. Example: name 'Group1' and value 5
				// give the line "Group1 : UINT := 5;".
				string name = connector.HostParameterSet.GetParameter((long)FENVAVEL_PAR_HC_NAME)?.Value?.Trim('\'');
				string value = connector.HostParameterSet.GetParameter((long)FENVAVEL_PAR_HC_INDENT_VALUE)?.Value ?? "0";
				text.AppendFormat("\t{0} : UINT := {1};\n", string.IsNullOrEmpty(name) ? entry.DeviceObject.MetaObject.Name : name, value);
			}
			text.Append("END_VAR\n");

			IGVLObject gvl = null;
			Guid applicationGuid = Guid.Empty;
			// If several GVLs carry the name, the last one the loop meets is the one kept.
			foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
			{
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
				if (stub.Name == HC_GVL_NAME && typeof(IGVLObject).IsAssignableFrom(stub.ObjectType))
				{
					gvl = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid).Object as IGVLObject;
				}
				else if (applicationGuid == Guid.Empty && typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
				{
					applicationGuid = guid;
				}
			}

			if (gvl == null)
			{
				// Without an application there is no parent to add the GVL under, so nothing is
				// written.
				if (applicationGuid == Guid.Empty)
				{
					return;
				}
				var newGvl = (IGVLObject)ComponentManager.Singleton.CreateInstance(GVLObjectTypeGuid);
				((ITextVarDeclObject)newGvl.Interface).TextDocument.Text = text.ToString();
				APEnvironment.ObjectMgr.AddObject(projectHandle, applicationGuid, Guid.NewGuid(), newGvl, HC_GVL_NAME, -1);
				return;
			}

			// Equal text returns early, so the object is not taken for modification when nothing
			// changed.
			if (((ITextVarDeclObject)gvl.Interface).TextDocument.Text == text.ToString())
			{
				return;
			}
			IMetaObject toModify = null;
			try
			{
				toModify = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, gvl.MetaObject.ObjectGuid);
				((ITextVarDeclObject)((IGVLObject)toModify.Object).Interface).TextDocument.Text = text.ToString();
			}
			finally
			{
				// The finally block gives the object back to the object manager even when setting
				// the text throws.
				if (toModify != null)
				{
					APEnvironment.ObjectMgr.SetObject(toModify, true, null);
				}
			}
		}
	}
}
