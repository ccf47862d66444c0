/*
 * Converts a parsed PROFINET GSDML profile into a device description that is written through the
 * platform's device description builder. Import parses the stream into the shared gsd profile and
 * stores the stream name, so it must run before GetDeviceDescription, which picks one device
 * access point by index. For that access point the code builds the device, an Ethernet child
 * connector and a parent connector for module slots. It then adds the access point's own
 * submodules, one module device per fixed usable module and one module device per submodule item
 * of the profile, and writes the result to the output stream. The factories created in
 * GetDeviceDescription hold the builder and profile, and every helper depends on them. Load
 * failures are collected in Messages instead of being thrown.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Utilities;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    /// <summary>
    /// Holds one imported profile at a time; each successful Import replaces gsd and _fileName,
    /// which later GetDeviceDescription calls then read.
    /// </summary>
    class ProfinetDeviceDevdescImport : IDeviceDescriptionConverter2, IDeviceDescriptionConverterMessages
    {
        /// <summary>
        /// Filled by ShowError and exposed as Messages; the list is readonly and nothing here
        /// clears it, so entries from every failed import on this instance stay in it.
        /// </summary>
        readonly List<ConverterMessage> _messages = new List<ConverterMessage>();

        /// <summary>
        /// Parsed profile, null until Import succeeds; every builder step reads identities, modules
        /// and submodules from it.
        /// </summary>
        internal ISO15745Profile gsd;

        /// <summary>
        /// Namespace prefix for builder types and files, and for the file reference that points at
        /// the source GSDML.
        /// </summary>
        public static readonly string PREFIX_LOCAL = "local";
        /// <summary>
        /// Key under which the source file reference is attached to device and module infos.
        /// </summary>
        public static readonly string NATIVE_DESCRIPTION = "NativeDeviceDescription";
        public static readonly string PREFIX_COMMON = "Common";

        /// <summary>
        /// Stream name passed to Import; only its file-name part goes into file references.
        /// </summary>
        internal string _fileName;

        /// <summary>
        /// Number of device access points in the profile, which bounds the nIndex accepted by
        /// GetDeviceDescription; it is 0 before a successful Import.
        /// </summary>
        public int DeviceDescriptionCount
        {
            get
            {
                if (gsd != null)
                {
                    return gsd.ProfileBody.ApplicationProcess.DeviceAccessPointList.Length;
                }
                else
                {
                    return 0;
                }
            }
        }

		public void CleanUp()
		{
		}

		/// <summary>
		/// The device being built; it is set in GetDeviceDescription before any connector helper
		/// runs, because those helpers add connectors and adapters to it.
		/// </summary>
		public IBuilderDevice2 Device { 
			get; 
			private set;
		}

		public IBuilder3 Builder { 
			get;  
			private set;
		}

		/// <summary>
		/// These factories are recreated on every GetDeviceDescription call and all share that
		/// call's builder; TextFactory also feeds TypeFactory and the static Types.TextFactory.
		/// </summary>
		internal TypeFactory TypeFactory { 
			get; 
			private set; 
		} 

		internal ValueFactory ValueFactory { 
			get;
			private set;
		} 

		internal StringRefFactory TextFactory { 
			get;  
			private set; 
		} 

		internal GraphicItemFactory GraphicsFactory {
			get;  
			private set;
		}

		/// <summary>
		/// Builds one device description for the access point at nIndex and writes it to stream;
		/// the return value is always null. An nIndex outside 0..DeviceDescriptionCount-1 makes the
		/// array access throw.
		/// </summary>
		public string GetDeviceDescription(int nIndex, System.IO.Stream stream)
		{
			var b = APEnvironment.CreateDeviceDescriptionBuilder();
			// Strings go into the gsd namespace and types and files into the local one, which
			// matches the local: prefix used for the IOxStatus parameters.
			b.SetStringsNamespace("gsd");
			b.SetTypesNamespace(PREFIX_LOCAL);
			b.SetFilesNamespace(PREFIX_LOCAL);

			this.TextFactory = new StringRefFactory(b, gsd);
			this.GraphicsFactory = new GraphicItemFactory(b, gsd);

			this.Builder = b;
			this.TypeFactory = new TypeFactory(b, this.TextFactory);
			this.ValueFactory = new ValueFactory(b);
			// This is a static assignment shared by every user of Types, so the most recent
			// GetDeviceDescription call decides which factory they see.
			Types.TextFactory = this.TextFactory;

			// DAP with the Id = nIndex is the one used for create the device description (no mather how many DAPs)
			var dap = gsd.ProfileBody.ApplicationProcess.DeviceAccessPointList[nIndex];

			var deviceIdentification = b.CreateDeviceIdentification(83, "0000 1017", "3.5.10.0");
			var deviceInfo = this.CreateDeviceInfo(b, dap, string.Empty);
			var device = b.CreateDevice2(deviceIdentification, deviceInfo);
			// Device must be set at this point because the connector helpers below read
			// this.Device.
			this.Device = device;

			// predefined submodule type
			this.TypeFactory.CreatePNDeviceSubmoduleType();

			//
			// first device connector contains the profinet device module (not submodule)
			//
			var moduletype = 85; // Ethernet
			// Connector 0 takes the Child role with host path -1 and uses the given module type.
			var connector = CreateDeviceChildConnector(0, moduletype, "Common.Ethernet");

			var vendorID = Primitives.ReadUInt16Hex(this.gsd.ProfileBody.DeviceIdentity.VendorID);
			var deviceID = Primitives.ReadUInt16Hex(this.gsd.ProfileBody.DeviceIdentity.DeviceID);
			// X4 pads each ID to four upper-case hex digits, e.g. vendor 291 and device 10 give
			// 0x0123_0x000A; the same name is rebuilt in CreateGlobalSubmodules and
			// AddSubCategory, so the interface names agree.
			var hostInterfaceName = string.Format("0x{0:X4}_0x{1:X4}", vendorID, deviceID);

			// With the example IDs this gives PN-Device.0x0123_0x000A for modules and
			// PN-Device.Submodule.0x0123_0x000A for submodules.
			var deviceInterfaceName = "PN-Device." + hostInterfaceName;
			var moduleInterfaceName = "PN-Device.Submodule." + hostInterfaceName;

			var valueList = RecordDataEditor.ValueList<ushort>.Create(dap.PhysicalSlots, TypeCode.UInt16);
			// The delegate is only the step through a "min..max" range, so the slot values come
			// out as PhysicalSlots lists them; then one entry equal to 0 is dropped. The count of
			// what remains sets how many module slots the device connector accepts.
			var physicalSlots = new List<ushort>(valueList.GetValues(delegate(ushort input) { return ++input; }));
			physicalSlots.Remove(0);

			//
			// module connectors attacht to the profinet device module
			//
			var moduleInterfaceConnector = CreateDeviceParentConnector(1, 0, deviceInterfaceName, physicalSlots);

			// The access point's own submodules go on the parent connector under the DAP's module
			// ident number; an empty list yields one placeholder submodule.
			var submodulesDAP = RecordDataFactory.GetDAPConfig(gsd, dap, false);
			var moduleIdentNum = Primitives.ReadIdentNr(dap.ModuleIdentNumber);
			CreateSubmodules(moduleInterfaceConnector, moduleIdentNum, submodulesDAP);


			//
			// fix module (in dap element)
			//
			if (dap.UseableModules != null) // Type UseableModulesT Fixed part
			{
				foreach (var useableModule in dap.UseableModules) // UseableModulesTModuleItemRef		
				{
					// A target that is not found in the profile is skipped with no message.
					var moduleItem = this.gsd.GetModuleItem(useableModule.ModuleItemTarget);
					if (moduleItem != null)
					{
                        var moduleDevice = device.CreateModuleDevice(moduleItem.ID);
                        var subModuleDeviceInfo = this.CreateModuleInfo(b, moduleItem);
						this.AddSubCategory(this.Builder, subModuleDeviceInfo, this.gsd, moduleItem.ModuleInfo);

						// dm, the module device added through the builder together with its info,
						// is the one that receives the connectors below.
						var dm = b.AddModuleDevice2(moduleItem.ID, subModuleDeviceInfo);
						// Parameter order by description is switched on only when the builder
						// returns the newer interface.
						if (dm is IBuilderModuleDevice3)
						{
							(dm as IBuilderModuleDevice3).SetShowParamsInDevDescOrder(true);
						}

						var connectorID = 0;
						// Connector 0 of the module uses deviceInterfaceName, the same name as the
						// device's parent connector.
						var subModuleConnector = CreateDeviceModuleConnector(dm, connectorID, deviceInterfaceName);

						var submodulesModule = RecordDataFactory.GetModuleConfig(this.gsd, moduleItem);
						var moduleItemIdentNum = Primitives.ReadIdentNr(moduleItem.ModuleIdentNumber);

						// Each fixed module gets its own ConfigVersion and submodule parameters on
						// its child connector, numbered from 1 again.
						CreateSubmodules(subModuleConnector, moduleItemIdentNum, submodulesModule);

						connectorID++;

						// module includes submodules
						if (moduleItem.UseableSubmodules != null)
						{
							// The subslot range is expanded as for physical slots, but no 0 entry
							// is removed here, so the parent connector's maximum is the full
							// subslot count.
							var subslots = RecordDataEditor.ValueList<ushort>.Create(moduleItem.PhysicalSubslots, TypeCode.UInt16);
							var physicalSubslots = new List<ushort>(subslots.GetValues(delegate(ushort input) { return ++input; }));
							// Connector 1 of the module is a parent connector that takes
							// submodules through moduleInterfaceName.
							var moduleSubmoduleInterfaceConnector = CreateModuleParentConnector(dm, 1, 0, moduleInterfaceName, physicalSubslots);
						}
					}
				}
			}

			// create submodules assigned to the dap element
			this.CreateGlobalSubmodules(dap, this.gsd);

			// Everything added to the builder above is written to stream only here.
			b.BuildDeviceDescription(stream);

			return null;
		}

		/// <summary>
		/// Turns each SubmoduleItemT in the profile's whole SubmoduleList into a standalone module
		/// device and skips list entries of other types; dapItem only supplies fallback catalog
		/// text.
		/// </summary>
		internal void CreateGlobalSubmodules(DeviceAccessPointItemT dapItem, ISO15745Profile gsd)
		{
			var vendorID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
			var deviceID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);
			var hostInterfaceName = string.Format("0x{0:X4}_0x{1:X4}", vendorID, deviceID);
			var moduleInterfaceName = "PN-Device.Submodule." + hostInterfaceName;

            var objSensors = gsd.ProfileBody.ApplicationProcess.SubmoduleList;
			if (objSensors != null)
            {
                foreach (var oneListItem in objSensors)
                {
                    var submoduleItem = oneListItem as SubmoduleItemT;
                    if (submoduleItem != null)
                    {
                        var subModuleDeviceInfo = this.CreateSubmoduleInfo(this.Builder, dapItem, submoduleItem);
                        this.AddSubCategory(this.Builder, subModuleDeviceInfo, gsd, submoduleItem.ModuleInfo);

                        var dm = this.Builder.AddModuleDevice2(submoduleItem.ID, subModuleDeviceInfo);

                        // Each such device has a single child connector with id 1 on the submodule
                        // interface name.
                        var connectorID = 1;
                        var moduleInterfaceConnector = CreateSubmoduleChildConnector(dm, connectorID++, moduleInterfaceName);

                        // The submodule is wrapped in a one-entry list, so CreateSubmodules
                        // numbers it as submodule 1; the module ident number passed is 0.
                        var gsdSubmodule = RecordDataFactory.GetSubmodule(gsd, submoduleItem, 0);
                        var subModuleList = new List<GsdSubmodule>();
                        subModuleList.Add(gsdSubmodule);

                        var moduleIdentNum = 0u;
                        CreateSubmodules(moduleInterfaceConnector, moduleIdentNum, subModuleList);
                    }
                }
			}
		}

		// e.g. HTML-Belegungsplan or other ModuleInfoTx-Attribute
		internal void AddSubCategory(IBuilder3 builder, IBuilderDeviceInfo di, ISO15745Profile gsd, ModuleInfoT moduleInfo)
		{
			// module info with reference to a CategoryItem
			if (moduleInfo != null && !string.IsNullOrEmpty(moduleInfo.CategoryRef) && di as IBuilderDeviceInfo2 != null)
			{
				// Nothing is added unless moduleInfo has a CategoryRef, the info implements
				// IBuilderDeviceInfo2 and the category exists in the profile.
				var categoryItem = gsd.GetCategoryItem(moduleInfo.CategoryRef);
				if (categoryItem != null)
				{
					var textRef = this.TextFactory.CreateStringRef(categoryItem);

					var vendorID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
					var deviceID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);
					var hostInterfaceName = string.Format("0x{0:X4}_0x{1:X4}", vendorID, deviceID);
					// For example 0x0123_0x000A with category ID Cat1 gives 0x0123_0x000A_Cat1, so
					// the same category from the same profile always yields the same name.
					var interfaceName = hostInterfaceName + "_" + categoryItem.ID;
					(di as IBuilderDeviceInfo2).AddSubCategory(textRef, interfaceName);
				}
			}
		}

		/// <summary>
		/// Fills a connector with the ConfigVersion parameter and one PNDeviceSubmoduleType2
		/// parameter per submodule, numbered 1, 2, 3 in list order; only entries with a
		/// submoduleItem also get IO data and status parameters.
		/// </summary>
		private void CreateSubmodules(IBuilderConnector connector, UInt32 ModuleIdentNr, List<GsdSubmodule> gsdSubmodules)
		{
			this.CreateConfigVersion(connector);
			
			// An empty list still produces one submodule parameter, so every connector set up here
			// carries at least one.
			if (gsdSubmodules.Count == 0)
			{
				this.CreateEmptyModule(connector, ModuleIdentNr);
				return;
			}

			var submoduleNr = 1;
			foreach (var submodule in gsdSubmodules)
			{
				if(submodule.submoduleItem != null) 
				{
					this.CreateSubmodule(connector, ModuleIdentNr, submoduleNr, submodule);

					this.CreateSubModuleIOMapping2(connector, submoduleNr, submodule.submoduleItem);
				}
                else
                {
					this.CreateSubmodule(connector, ModuleIdentNr, submoduleNr, submodule);
				}

				++submoduleNr;
			}
		}

		// create the predefined IO xStatus vars
		private void CreatePredefinedIOxS(IBuilderConnector connector, int submoduleNr, SubmoduleItemBaseT submodule)
		{
			// Adds only the status parameters, by the same rule as CreateSubModuleIOMapping2:
			// input PS/CS when there is input data or no data at all, output PS/CS when there is
			// output data.
			var iodata = submodule.IOData;
			var hasInputData = iodata.Input != null && iodata.Input.DataItem != null;
			var hasOutputData = iodata.Output != null && iodata.Output.DataItem != null;
			if ((hasInputData) || (!hasInputData && !hasOutputData))
			{
				var json = ParamIDFactory.CreateOutputID(submoduleNr, 2048);
				this.CreateIOxSParameter(connector, json, ChannelType.Output, "Input Data PS");

				var jsoc = ParamIDFactory.CreateOutputID(submoduleNr, 2049);
				this.CreateIOxSParameter(connector, jsoc, ChannelType.Input, "Input Data CS");
			}

			if (hasOutputData)
			{
				var jisd = ParamIDFactory.CreateInputID(submoduleNr, 2048);
				this.CreateIOxSParameter(connector, jisd, ChannelType.Input, "Output Data PS");

				var jiso = ParamIDFactory.CreateInputID(submoduleNr, 2049);
				this.CreateIOxSParameter(connector, jiso, ChannelType.Output, "Output Data CS");
			}
		}


		/// <summary>
		/// Adds one status parameter of the local IOxStatus type that is not downloaded and has no
		/// offline or online access; its string key is the name without spaces, e.g. Input Data PS
		/// becomes InputDataPS.
		/// </summary>
		private void CreateIOxSParameter(IBuilderConnector connector, int paramID, ChannelType channelType, string paramName)
		{
			var stringRef = this.TextFactory.GetStringRef(paramName.Replace(" ", string.Empty), paramName);
			var xParam = connector.AddParameter(paramID, "local:IOxStatus", stringRef, null);
			xParam.SetAttributeChannel(channelType);
			xParam.SetAttributeDownload(false);
			xParam.SetAttributeOfflineAccess(AccessRight.None);
			xParam.SetAttributeOnlineAccess(AccessRight.None);
		}

		/// <summary>
		/// Input data becomes a struct parameter at output ID offset 0 on the Output channel, and
		/// output data one at input ID offset 0 on the Input channel; status parameters sit at
		/// offsets 2048 and 2049. Input only gives the input struct plus input PS/CS, output only
		/// gives the output struct plus output PS/CS, both give all six, and neither gives just
		/// input PS/CS.
		/// </summary>
		private void CreateSubModuleIOMapping2(IBuilderConnector connector, int submoduleNr, SubmoduleItemBaseT submodule)
		{
			var iodata = submodule.IOData;
			// Data counts only when both the section and its DataItem array are non-null.
			var hasInputData = iodata.Input != null && iodata.Input.DataItem != null;
			var hasOutputData = iodata.Output != null && iodata.Output.DataItem != null;

			// input data
			if (hasInputData)
			{
				// The second argument is false for input data and true for output data.
				var structTypeName = this.TypeFactory.CreateIOStructType(iodata.Input.DataItem, false);

				// parameter for group
				var outData = 0;
				var jsd = ParamIDFactory.CreateOutputID(submoduleNr, outData++);
                IBuilderStringRef structRef = null;
                // Several items share the generic Input Data label; a single item is labelled with
                // its own text.
                if (iodata.Input.DataItem.Length > 1)
                {
                    structRef = this.TextFactory.GetStringRef("InputData", "Input Data");
                }
                else
                {
					structRef = this.TextFactory.CreateStringRef(iodata.Input.DataItem[0]);
				}


				var gp = connector.AddParameter(jsd, structTypeName, structRef, null);
				gp.SetAttributeChannel(ChannelType.Output);
			}

			// The no-data case also lands here, so a submodule without IO still gets the two input
			// status parameters.
			if (hasInputData || (!hasInputData && !hasOutputData))
			{
				var json = ParamIDFactory.CreateOutputID(submoduleNr, 2048);
				this.CreateIOxSParameter(connector, json, ChannelType.Output, "Input Data PS");

				var jsoc = ParamIDFactory.CreateOutputID(submoduleNr, 2049);
				this.CreateIOxSParameter(connector, jsoc, ChannelType.Input, "Input Data CS");
			}

			// output data
			if (hasOutputData)
			{
				var structTypeName = this.TypeFactory.CreateIOStructType(iodata.Output.DataItem, true);

				var ips = 0;
				var jisd = ParamIDFactory.CreateInputID(submoduleNr, ips++);
                IBuilderStringRef structRef = null;
                // Same labelling rule as for inputs.
                if (iodata.Output.DataItem.Length > 1)
                {
                    structRef = this.TextFactory.GetStringRef("OutputData", "Output Data");
                }
                else
                {
					structRef = this.TextFactory.CreateStringRef(iodata.Output.DataItem[0]);
				}

				var gp = connector.AddParameter(jisd, structTypeName, structRef, null);
				gp.SetAttributeChannel(ChannelType.Input);
			}

			if (hasOutputData)
			{
				var jisd = ParamIDFactory.CreateInputID(submoduleNr, 2048);
				this.CreateIOxSParameter(connector, jisd, ChannelType.Input, "Output Data PS");

				var jiso = ParamIDFactory.CreateInputID(submoduleNr, 2049);
				this.CreateIOxSParameter(connector, jiso, ChannelType.Output, "Output Data CS");
			}
		}

		/// <summary>
		/// Adds one submodule parameter whose value is built from subslot, module and submodule
		/// ident numbers, input and output byte sizes and API. The ident number and label come from
		/// the first of submoduleItem, portSubmoduleItem or interfaceSubmoduleItem that is set, and
		/// sizes come only from submoduleItem; when none is set, the ident is 0 and the label is
		/// null.
		/// </summary>
		private void CreateSubmodule(IBuilderConnector connector, UInt32 moduleIdentNr, int submoduleNr, GsdSubmodule virtualSubmodule)
		{
			var outputBytes = 0;
			var inputBytes = 0;
			var submoduleIdentNumber = 0u;
			IBuilderStringRef text = null;

			if (virtualSubmodule.submoduleItem != null)
			{
				submoduleIdentNumber = Primitives.ReadIdentNr(virtualSubmodule.submoduleItem.SubmoduleIdentNumber);

				if (virtualSubmodule.submoduleItem.ModuleInfo != null)
				{
					// use list item name
					text = this.TextFactory.CreateStringRef(virtualSubmodule.submoduleItem.ModuleInfo.Name);
				}
				else
				{
					// Without ModuleInfo the label falls back to a fixed VirtualSubmodule string.
					text = this.TextFactory.GetStringRef("VirtualSubmodule", "VirtualSubmodule");
				}

				var iodata = virtualSubmodule.submoduleItem.IOData;
				if (iodata != null)
				{
					if (iodata.Input != null)
					{
						foreach (var dataItem in iodata.Input.DataItem)
						{
							// Sizes add whole bytes per item by integer division, e.g. items of 16
							// and 32 bits give 2 + 4 = 6 bytes, and a 1-bit item adds 0.
							var dataItemBitLength = GsdmlDeviceDescriptionConverter.GetDataTypeBitLength(dataItem);
							inputBytes += dataItemBitLength / 8;
						}
					}

					if (iodata.Output != null)
					{
						foreach (var dataItem in iodata.Output.DataItem)
						{
							var dataItemBitLength = GsdmlDeviceDescriptionConverter.GetDataTypeBitLength(dataItem);
							outputBytes += dataItemBitLength / 8;
						}
					}
				}
			}
			else if (virtualSubmodule.portSubmoduleItem != null)
			{
				submoduleIdentNumber = Primitives.ReadIdentNr(virtualSubmodule.portSubmoduleItem.SubmoduleIdentNumber);
				// A port submodule that is not a BuiltInPortSubmoduleItemT keeps a null label.
				if (virtualSubmodule.portSubmoduleItem is BuiltInPortSubmoduleItemT)
				{
					text = this.TextFactory.CreateStringRef(virtualSubmodule.portSubmoduleItem as BuiltInPortSubmoduleItemT);
				}
			}
			else if (virtualSubmodule.interfaceSubmoduleItem != null)
			{
				submoduleIdentNumber = Primitives.ReadIdentNr(virtualSubmodule.interfaceSubmoduleItem.SubmoduleIdentNumber);
				text = this.TextFactory.CreateStringRef(virtualSubmodule.interfaceSubmoduleItem);
			}

			// IDs run on from the ID for 1, e.g. submodule 3 gets that base plus 2, so the order
			// of the list fixes each ID.
			var paramID = ParamIDFactory.CreateSubmoduleConfigID(1) + (submoduleNr - 1);


			var value = this.ValueFactory.CreatePNDeviceSubmoduleValue(
				virtualSubmodule.subslotNumber, moduleIdentNr,
				submoduleIdentNumber, inputBytes, outputBytes, virtualSubmodule.api) as IBuilderValueType;

			var paramSubmodule = connector.AddParameter(paramID, "PNDeviceSubmoduleType2", text, value);
			paramSubmodule.SetAttributeDownload(true);
			paramSubmodule.SetAttributeOfflineAccess(AccessRight.Read);
			paramSubmodule.SetAttributeOnlineAccess(AccessRight.ReadWrite);

		}

		/// <summary>
		/// Placeholder for a connector with no submodules: one parameter at the ID of submodule 1,
		/// with the module ident number set and every other value 0.
		/// </summary>
		private void CreateEmptyModule(IBuilderConnector connector, UInt32 moduleIdentNr)
		{
			var text = this.TextFactory.GetStringRef("VirtualSubmodule", "VirtualSubmodule");
										
			text = this.TextFactory.GetStringRef("VirtualSubmodule", "VirtualSubmodule");

			var paramID = ParamIDFactory.CreateSubmoduleConfigID(1);

			var value = this.ValueFactory.CreatePNDeviceSubmoduleValue(
				0, moduleIdentNr, 0, 0, 0, 0);

			var paramSubmodule = connector.AddParameter(paramID, "PNDeviceSubmoduleType2", text, value);
			paramSubmodule.SetAttributeDownload(true);
			paramSubmodule.SetAttributeOfflineAccess(AccessRight.Read);
			paramSubmodule.SetAttributeOnlineAccess(AccessRight.ReadWrite);
		}


		/// <summary>
		/// Parent connector on the device whose variable adapter allows physicalSlots.Count
		/// entries, e.g. a slot range 0..4 gives five values, minus the 0 entry, so 4.
		/// </summary>
		internal IBuilderConnector CreateDeviceParentConnector(int connectorID, int hostPath, string interfaceName, List<ushort> physicalSlots)
		{
			var slotAdapter = this.Device.CreateSlotAdapter(1, false);

			var varAdapter = this.Device.CreateVarAdapter();
			varAdapter.SetMax(physicalSlots.Count);

			var connector = this.Device.AddConnector(83, interfaceName, varAdapter);
			connector.SetConnectorRole(ConnectorRole.Parent);
			connector.SetConnectorId(connectorID);
			connector.SetHostPath(hostPath);
			var title = this.TextFactory.GetStringRef("ProfinetDevice", "PROFINET Device");
			connector.SetInterfaceName(title);
			return connector;
		}

		/// <summary>
		/// Child connector on a module device with a one-slot adapter and host path -1, labelled as
		/// a device module.
		/// </summary>
		internal IBuilderConnector CreateDeviceModuleConnector(IBuilderModuleDevice2 moduleDevice, int connectorID, string interfaceName)
		{
			var varAdapter = moduleDevice.CreateSlotAdapter(1, false);
            var connector = moduleDevice.AddConnector(87, interfaceName, varAdapter);
			connector.SetConnectorRole(ConnectorRole.Child);
			connector.SetConnectorId(connectorID);
			connector.SetHostPath(-1);
			var title = this.TextFactory.GetStringRef("ProfinetDeviceModule", "PROFINET Device Module");
			connector.SetInterfaceName(title);
			return connector;
		}

		/// <summary>
		/// Same shape as CreateDeviceModuleConnector but with a different connector type number and
		/// the submodule label; used for standalone submodule devices.
		/// </summary>
		internal IBuilderConnector CreateSubmoduleChildConnector(IBuilderModuleDevice2 moduleDevice, int connectorID, string interfaceName)
		{
			var varAdapter = moduleDevice.CreateSlotAdapter(1, false);
			var connector = moduleDevice.AddConnector(86, interfaceName, varAdapter);
			connector.SetConnectorRole(ConnectorRole.Child);
			connector.SetConnectorId(connectorID);
			connector.SetHostPath(-1);
			var title = this.TextFactory.GetStringRef("ProfinetDeviceSubmodule", "PROFINET Device Submodule");
			connector.SetInterfaceName(title);
			return connector;
		}

		/// <summary>
		/// Parent connector on a module for its submodules; the limit comes from the subslot count,
		/// while the adapter objects are created on this.Device.
		/// </summary>
		internal IBuilderConnector CreateModuleParentConnector(IBuilderModuleDevice moduleDevice, int connectorID, int hostPath, string interfaceName, List<ushort> physicalSlots)
		{
			var slotAdapter = this.Device.CreateSlotAdapter(1, false);

			var varAdapter = this.Device.CreateVarAdapter();
			varAdapter.SetMax(physicalSlots.Count);

			var connector = moduleDevice.AddConnector(86, interfaceName, varAdapter);
			connector.SetConnectorRole(ConnectorRole.Parent);
			connector.SetConnectorId(connectorID);
			connector.SetHostPath(hostPath);
			var title = this.TextFactory.GetStringRef("ProfinetDeviceSubmodule", "PROFINET Device Submodule");
			connector.SetInterfaceName(title);
			return connector;
		}

		/// <summary>
		/// Child connector on the device itself, with the given module type and a one-slot adapter.
		/// </summary>
		internal IBuilderConnector CreateDeviceChildConnector(int connectorID, int moduleType, string interfaceName)
		{
			var slotAdapter = this.Device.CreateSlotAdapter(1, false);

			var connector = this.Device.AddConnector(moduleType, interfaceName, slotAdapter);
			connector.SetConnectorRole(ConnectorRole.Child);
			connector.SetConnectorId(connectorID);
			connector.SetHostPath(-1);
			var title = this.TextFactory.GetStringRef("Profinet-Ethernet", "PROFINET-Ethernet");
			connector.SetInterfaceName(title);
			return connector;
		}

		/// <summary>
		/// Adds a fixed ConfigVersion UDINT parameter at the same ID on every connector passed to
		/// CreateSubmodules; it is readable but not downloaded and is on no channel, and its
		/// default is given as a 16# hex literal string.
		/// </summary>
		private void CreateConfigVersion(IBuilderConnector connector)
		{
			var hex = "16#03050A00";
			var value = this.Builder.CreateValueType("std:UDINT");
			value.SetDefaultValue(hex);

			const int versionParamID = 0x70001000;
			var title = this.TextFactory.GetStringRef("ConfigVersion", "ConfigVersion");
			var parameterMaster = connector.AddParameter(versionParamID, "std:UDINT", title, value);
			parameterMaster.SetAttributeDownload(false);
			parameterMaster.SetAttributeOfflineAccess(AccessRight.Read);
			parameterMaster.SetAttributeOnlineAccess(AccessRight.Read);
			parameterMaster.SetAttributeChannel(ChannelType.None);
		}

		/// <summary>
		/// Catalog info for the device comes from the access point's ModuleInfo, and a missing
		/// order number becomes an empty string; stGSDMLFile is used only for the icon lookup.
		/// </summary>
		IBuilderDeviceInfo CreateDeviceInfo(IBuilder2 builder, DeviceAccessPointItemT deviceAccessPointItem, string stGSDMLFile)
		{
			var moduleInfo = deviceAccessPointItem.ModuleInfo;

			var orderNumber = string.Empty;
			if (moduleInfo.OrderNumber != null)
			{
				orderNumber = moduleInfo.OrderNumber.Value;
			}

			var strVendorName = this.TextFactory.GetVendorName(deviceAccessPointItem.ModuleInfo);
			var title = this.TextFactory.CreateStringRef(moduleInfo.Name);
			var strInCatalog = this.TextFactory.CreateStringRef(moduleInfo.InfoText);
			var imageDevice = this.GraphicsFactory.GetImage(deviceAccessPointItem.Graphics);
			var imageDeviceIcon = this.GraphicsFactory.GetIcon(deviceAccessPointItem, stGSDMLFile);

			var device = builder.CreateDeviceInfo(title, strInCatalog, strVendorName, orderNumber, imageDevice, imageDeviceIcon);

			// Attaches the source file by its bare name under NATIVE_DESCRIPTION, e.g. a path
			// ending in dev.xml gives dev.xml.
			var gsdmlFileRef = builder.AddFileRef(string.Empty, "local", NATIVE_DESCRIPTION, System.IO.Path.GetFileName(_fileName));
			device.AddFileRef(NATIVE_DESCRIPTION, gsdmlFileRef);

			return device;
		}

		private IBuilderDeviceInfo CreateModuleInfo(IBuilder2 builder, ModuleItemT moduleItem)
		{
			var moduleInfo = moduleItem.ModuleInfo;
			var name = this.TextFactory.CreateStringRef(moduleInfo.Name);
			var strInCatalog = this.TextFactory.CreateStringRef(moduleInfo.InfoText);
			var strVendorName = this.TextFactory.GetVendorName(moduleItem.ModuleInfo);

			var orderNumber = string.Empty;
			if (moduleInfo.OrderNumber != null)
			{
				orderNumber = moduleInfo.OrderNumber.Value;
			}
			var imageModule = this.GraphicsFactory.GetImage(moduleItem.Graphics);
			var imageModuleIcon = this.GraphicsFactory.GetIcon(moduleItem);

			var module = builder.CreateDeviceInfo(name, strInCatalog, strVendorName, orderNumber, imageModule, imageModuleIcon);
			// Module infos carry the source file reference too, while submodule infos do not get
			// one.
			module.AddCategory(87);

			var gsdmlFileRef = builder.AddFileRef(string.Empty, "local", NATIVE_DESCRIPTION, System.IO.Path.GetFileName(_fileName));
			module.AddFileRef(NATIVE_DESCRIPTION, gsdmlFileRef);

			return module;
		}

		/// <summary>
		/// Name, info text and order number fall back to the access point's ModuleInfo when the
		/// submodule has none; the vendor name is still looked up from the submodule's own
		/// ModuleInfo, which is then null.
		/// </summary>
		private IBuilderDeviceInfo CreateSubmoduleInfo(IBuilder2 builder, DeviceAccessPointItemT dapItem, SubmoduleItemT submoduleItem)
		{
			var moduleInfo = submoduleItem.ModuleInfo;
			if(moduleInfo == null)
            {
				moduleInfo = dapItem.ModuleInfo;
			}
			var name = this.TextFactory.CreateStringRef(moduleInfo.Name);
			var strInCatalog = this.TextFactory.CreateStringRef(moduleInfo.InfoText);
			var strVendorName = this.TextFactory.GetVendorName(submoduleItem.ModuleInfo);

			var orderNumber = string.Empty;
			if (moduleInfo.OrderNumber != null)
			{
				orderNumber = moduleInfo.OrderNumber.Value;
			}
			var imageModuleIcon = this.GraphicsFactory.GetIcon(submoduleItem);
			var imageModule = this.GraphicsFactory.GetImage(submoduleItem.Graphics);
			
			var module = this.Builder.CreateDeviceInfo(name, strInCatalog, strVendorName, orderNumber, imageModule, imageModuleIcon);
			module.AddCategory(84);

			return module;
		}

		/// <summary>
		/// Overload without a notification handler.
		/// </summary>
		public bool Import(System.IO.Stream stream, string stStreamName)
		{
			return this.Import(stream, stStreamName, null);
		}

		/// <summary>
		/// Parses stream into gsd and stores stStreamName. It returns false and records an error
		/// when parsing yields null or throws; after a throw, gsd keeps its earlier value.
		/// </summary>
		public bool Import(System.IO.Stream stream, string stStreamName, DeviceConverterNotificationHandler handler)
		{
            try
            {
                this.gsd = ISO15745Profile.Load(stream);

                if (this.gsd != null)
                {
					this._fileName = stStreamName;

					return true;
                }

                this.ShowError(Strings.ErrorNoProfinetFile);
            }
            catch (Exception ex)
			{
                this.ShowError(ex.Message);
			}

			return false;
		}

		public List<ConverterMessage> Messages
		{
			get
			{
				return _messages;
			}
		}

		/// <summary>
		/// Records the text in Messages as an Error-severity ConverterMessage with an empty third
		/// argument.
		/// </summary>
		internal void ShowError(string stError)
		{
			if (_messages == null)
			{
				APEnvironment.MessageService.Error(stError, "GSDML.ImportError");
			}
			else
			{
				_messages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.Error, stError, string.Empty));
			}
		}
	}
}
