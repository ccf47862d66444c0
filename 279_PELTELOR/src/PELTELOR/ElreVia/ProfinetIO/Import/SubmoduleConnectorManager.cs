/*
 * Creates parent connectors for PNIO2 submodules on module devices and builds the interface names
 * they expose. Each name is "PNIO2-Submodule.", then a short ID from the profile's vendor and
 * device numbers, an underscore and a submodule ID. A connector and the submodules that plug into
 * it therefore match on the same string. The connector ID counter belongs to the instance, so
 * connectors get consecutive IDs in the order CreateConnector is called.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Scan;

using DevDescBuilder = PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	internal class SubmoduleConnectorManager
	{
		private readonly DeviceBuilder deviceBuilder;
		private readonly ISO15745Profile gsd;
		private readonly string _shortID;
		/// <summary>
		/// Starts at 10 and grows by one after each connector.
		/// </summary>
		private int connectorID = 10;

		public SubmoduleConnectorManager(DeviceBuilder deviceBuilder, ISO15745Profile gsd)
		{
			this.deviceBuilder = deviceBuilder;
			this.gsd = gsd;
			ushort vendorID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
			ushort deviceID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);
			_shortID = DevdescUtil.CreateShortID(vendorID, deviceID);
		}

		/// <summary>
		/// Each entry of possibleModules adds one more interface name beyond interfaceName; a null
		/// list adds none.
		/// </summary>
		internal DevDescBuilder.IBuilderConnector3 CreateConnector(int hostPath, DevDescBuilder.IBuilderModuleDevice2 moduleDevice, string interfaceName, DevDescBuilder.IBuilderAdapter adapter, List<string> possibleModules)
		{
			var builder = moduleDevice.AddConnector((int)ModuleType.PnIo2_Module, interfaceName, adapter) as DevDescBuilder.IBuilderConnector3;
			builder.SetConnectorId(this.connectorID);
			builder.SetConnectorRole(ConnectorRole.Parent);
			builder.SetHostPath(hostPath);
			if (possibleModules != null)
			{
				foreach (string module in possibleModules)
				{
					interfaceName = CreateInterfaceName(module);
					builder.AddAdditionalInterface(interfaceName);
				}
			}

			connectorID++;
			return builder;
		}

		internal string CreateInterfaceName(string submoduleID)
		{
			return "PNIO2-Submodule" + string.Format(".{0}_{1}", _shortID, submoduleID);
		}

		internal string CreateMainInterfaceName(ModuleItemT module)
		{
			return "PNIO2-Submodule" + string.Format(".{0}_{1}", _shortID, module.ID);
		}

		/// <summary>
		/// Static form that rebuilds the short ID from the profile on each call and gives the same
		/// string as the instance method.
		/// </summary>
		internal static string CreateInterfaceName(ISO15745Profile gsd, DeviceAccessPointItemT dapItem, string submoduleID)
		{
			ushort vendorID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
			ushort deviceID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);
			string shortID = DevdescUtil.CreateShortID(vendorID, deviceID);
			return "PNIO2-Submodule" + string.Format(".{0}_{1}", shortID, submoduleID);
		}
	}
}
