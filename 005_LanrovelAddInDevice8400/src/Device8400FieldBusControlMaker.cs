/*
 * Builds the fieldbus diagnosis view for a device. GetControl casts the context to a device and
 * reads its encoded type through the description manager. For recognised device families,
 * GetSupportedControlCollection gathers monitor controls: in most families a built-in CAN control
 * comes first, followed by one control for each fitted module whose encoded type appears in the
 * static lookup table. Module encoded types come from the Motec OEM utility or from occupied slots
 * of type "MCI8400". Every control is created by reflection and given a title; a control whose
 * creation fails is traced and left out. Both manager properties fill themselves through service
 * injection on first use.
 */
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Gui.DiagnosisControl;
using Microsoft.Practices.Unity;

namespace Lanrovel.AddIn.Device8400
{
	/// <summary>
	/// The class realises IControlMaker interface. It provides features to create field bus main control.
	/// </summary>
	public class Device8400FieldBusControlMaker : IControlMaker
	{
		#region Members
		/// <summary>
		/// Holds the module manager. It is set either by the container through the
		/// Dependency-marked setter or lazily when the getter runs InjectServices.
		/// </summary>
		private Engineering.Device.Contracts.Services.IDeviceModuleManager deviceModuleManager;
		private Engineering.Device.Contracts.Services.IDescriptionManager descriptionManager;
		private readonly ITracing tracing;
		/// <summary>
		/// Maps a module encoded type to the control type and title used for it. The field is
		/// static, so all instances share it, and every constructor call replaces it with a new
		/// dictionary. CreateControlCollection skips module types that are not keys here.
		/// </summary>
		private static Dictionary<string, DiagnosisValueType> moduleEncodedTypeMapper;

		#endregion

		#region Property

		
		/// <summary>
		/// To get devicemodulemanager
		/// </summary>
		[Dependency]
		public Engineering.Device.Contracts.Services.IDeviceModuleManager DeviceModuleManager
		{
			get
			{
				// If the field is still null, InjectServices is expected to fill it through the
				// setter below. If injection does not set it, the getter returns null.
				if (this.deviceModuleManager == null)
				{
					SystemManager.InjectServices(this);
				}
				return this.deviceModuleManager;
			}
			set
			{ 
				this.deviceModuleManager = value; 
			}
		}

		/// <summary>
		/// To get description manager
		/// </summary>
		[Dependency]
		public Engineering.Device.Contracts.Services.IDescriptionManager DescriptionManager
		{
			get
			{
				// Uses the same lazy injection as DeviceModuleManager. GetEncodedType and
				// GetModulesEncodedType both read this property.
				if (this.descriptionManager == null)
				{
					SystemManager.InjectServices(this);
				}
				return this.descriptionManager;
			}
			set
			{
				this.descriptionManager = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Default contructor
		/// </summary>
		public Device8400FieldBusControlMaker()
		{
			// Tracing is obtained first because CreateControl logs its failures through it.
			this.tracing = SystemManager.GetTracing(this);
			// The table must exist before GetControl runs, because CreateControlCollection looks
			// up keys in it.
			InitializeControlMaker();
		}

		/// <summary>
		/// Create control which implements IDiagnosisMonitorControl for particular device type if supported
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public IDiagnosisMonitorControl GetControl(object context)
		{
			// A null or non-device context yields null, so the caller builds no dialog.
			var a8400Device = context as Model.Device.IDevice;
			if (a8400Device == null)
			{
				return null;
			}

			var encodedType = GetEncodedType(a8400Device);
			DiagnosisExtensionContainerControl diagnosisContainer = null;
			
			// A null or empty type gives a null result. A non-empty type that matches no family in
			// GetSupportedControlCollection still produces a container, but one with an empty
			// collection.
			if (!string.IsNullOrEmpty(encodedType))
			{
				diagnosisContainer = new DiagnosisExtensionContainerControl();
				var monitorControlCollection = GetSupportedControlCollection(encodedType, a8400Device);
				// The container receives the read-only list in its final order: the CAN control
				// first where one applies, then module controls in slot order.
				diagnosisContainer.InitializeContainer(monitorControlCollection);
			}

			return diagnosisContainer;
		}

		/// <returns>the title of the dialog</returns>
		public string Title
		{
			get { return Strings.FieldbusDiagnosisTitle; }
		}

		/// <summary>
		/// To initialize control maker
		/// </summary>
		private static void InitializeControlMaker()
		{
			// The collection initializer calls Add for each entry, so a key listed twice would
			// throw ArgumentException when the object is constructed. Lookups are ordinal and
			// case-sensitive. Several keys share a control type and title, and the entries with
			// string.Empty pass an empty title to Init.
			moduleEncodedTypeMapper = new Dictionary<string, DiagnosisValueType>
			{
				//MCI: ++++++++++++++++++++++++++++++++++++++
				{"E84AFCET", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400EtherCatFieldbusControl), 
					DiagnosisTitle = "MCI - EtherCAT"
				} },
				{ "E84AFYET",
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400EtherCatFieldbusControl), 
						DiagnosisTitle = "MCI - EtherCAT"
					} },
				{ "E84AFYEO", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400EthernetIPFieldbusControl), 
						DiagnosisTitle = "MCI – EtherNet/IP"
				} },
				{ "E84AFYIB", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400InterbusFieldbusControl), 
						DiagnosisTitle = "MCI – Interbus"
				} },
				{ "E84AFCPM",
					new DiagnosisValueType()
					{  
						DiagnosisControlType = typeof(FieldBus.Device8400ProfibusFieldbusControl), 
						DiagnosisTitle = "MCI - PROFIBUS"
					} },
				{ "E84AFYPM", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400ProfibusFieldbusControl), 
						DiagnosisTitle = "MCI - PROFIBUS"
					} },
				{ "E84AFYER", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400ProfinetFieldbusControl), 
						DiagnosisTitle = "MCI - PROFINET"
				} },
				{ "E84AFYEC", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400PowerLinkFieldbusControl), 
						DiagnosisTitle = "MCI – POWERLINK"
				} },
				//MCI Ends: ++++++++++++++++++++++++++++++++++++++

				//ASI: ++++++++++++++++++++++++++++++++++++++
				{ "E84DGFCA.N.", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400AsiFieldbusControl), 
						DiagnosisTitle = "ASi Option"
				} },
				{ "E84DGFCA.J.", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400AsiFieldbusControl), 
						DiagnosisTitle = "ASi Option"
					} },
				//ASI Ends. ++++++++++++++++++++++++++++++++++++++
				

				//CAN: ++++++++++++++++++++++++++++++++++++++
				{ "E84DGFCC.N.", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400CanFieldbusControl), 
						DiagnosisTitle = "CANopen Option"
				} },
				{ "E84DGFCC.J.", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType =  typeof(FieldBus.Device8400CanFieldbusControl), 
						DiagnosisTitle = "CANopen Option"
					} },
				//CAN Ends. ++++++++++++++++++++++++++++++++++++++


				//NRJ-COM-138-10 C32704 Fieldbus module for EtherCAT
				{"E84DGFCT.N.", 
					new DiagnosisValueType()
				{ 
					DiagnosisControlType = typeof(FieldBus.Device8400EtherCatFieldbusControl), 
					DiagnosisTitle = "EtherCAT Option" 
				} },
				{ "E84DGFCT.J.", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400EtherCatFieldbusControl), 
						DiagnosisTitle = "EtherCAT Option" 
					} },

				//NRJ-COM-142-07 C32688 EtherNet/IP module
				{ "E84DGFCG.N.", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400EthernetIPFieldbusControl),  
						DiagnosisTitle = "EtherNet I/P Option" 
					} },
				{ "E84DGFCG.J.", 
					new DiagnosisValueType()  
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400EthernetIPFieldbusControl),
						DiagnosisTitle = "EtherNet I/P Option" 
					} },

				//NRJ-COM-137-07 C32677 Profibus module
				{"E84DGFCP.N.", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400ProfibusFieldbusControl),  
						DiagnosisTitle = "PROFIBUS Option" 
					} },
				{
					"E84DGFCP.J.", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400ProfibusFieldbusControl), 
						DiagnosisTitle = "PROFIBUS Option" 
					} },

				//NRJ-COM-143-07 C32689 Profinet module
				{ "E84DGFCR.N.", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400ProfinetFieldbusControl), 
						DiagnosisTitle = "PROFINET Option" 
					} },
				{ "E84DGFCR.J.", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400ProfinetFieldbusControl), 
						DiagnosisTitle = "PROFINET Option" 
					} },

				//NRJ-COM-144-07 C32692 Powerlink module
				{ "E84DGFCE.N.", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400PowerLinkFieldbusControl), 
						DiagnosisTitle = "POWERLINK Option" 
					} },
				{ "E84DGFCE.J.", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400PowerLinkFieldbusControl), 
						DiagnosisTitle = "POWERLINK Option" } },

				// Ethernet/IP
				{ "E84DFYCEO",
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400EthernetIPFieldbusControl), 
						DiagnosisTitle = "EtherNet I/P" 
				}},
				{ "E84DFYEO", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400EthernetIPFieldbusControl), 
						DiagnosisTitle = "EtherNet I/P"
					} },

				//Profibus:
				{ "E84DFYPM", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400ProfibusFieldbusControl), 
						DiagnosisTitle = "PROFIBUS" 
					} },

				//Profinet:
				{ "E84DFYER", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400ProfinetFieldbusControl), 
						DiagnosisTitle = "PROFINET" 
				} },

				// ModbusTcp/IP
				{ "E84DGFCF.N.", 
					new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400ModbusTcpIpFieldbusControl), 
						DiagnosisTitle = string.Empty 
					} },
				{ "E84DGFCF.J.", 
				   new DiagnosisValueType()
					{ 
						DiagnosisControlType = typeof(FieldBus.Device8400ModbusTcpIpFieldbusControl), 
						DiagnosisTitle = string.Empty 
					} }
			};
		}

		/// <summary>
		/// To get supported control collection
		/// </summary>
		/// <param name="encodedType"></param>
		/// <param name="device"></param>
		/// <returns>monitor control collection</returns>
		private ReadOnlyCollection<IDiagnosisMonitorControl> GetSupportedControlCollection(string encodedType, Model.Device.IDevice device)
		{
			// The branches are tested in order and the first match wins. Motec gets only module
			// controls, and any unlisted family gets an empty list.
			var monitorControlCollection = new List<IDiagnosisMonitorControl>();
			if (Utility.Is8400BL(encodedType) || Utility.Is8400SL(encodedType) || Utility.Is8400HL(encodedType) ||
				Utility.Is8400TL(encodedType))
			{
				// Adds the built-in CAN control titled "CAN". It is omitted when CreateControl
				// returns null.
				var control = CreateControl(typeof(FieldBus.Device8400CanFieldbusControl), "CAN");
				if (control != null)
				{
					monitorControlCollection.Add(control);
				}
				monitorControlCollection.AddRange(CreateControlCollection(device));
			}
			else if (Utility.Is8400Motec(encodedType))
			{
				monitorControlCollection.AddRange(CreateControlCollection(device));
			}

			//Protec has no Module Slot .. however show CAN
			else if (Utility.Is8400ProtecEms(encodedType) || Utility.Is8400ProtecSL(encodedType) ||
				Utility.Is8400ProtecHL(encodedType))
			{
				// Same pattern as the first branch, but the title is "CANopen".
				var control = CreateControl(typeof(FieldBus.Device8400CanFieldbusControl), "CANopen");
				if (control != null)
				{
					monitorControlCollection.Add(control);
				}
				monitorControlCollection.AddRange(CreateControlCollection(device));
			}

			return new ReadOnlyCollection<IDiagnosisMonitorControl>(monitorControlCollection);
		}

		/// <summary>
		/// To create control collection
		/// </summary>
		/// <param name="device"></param>
		/// <returns>monitor control</returns>
		private List<IDiagnosisMonitorControl> CreateControlCollection(Model.Device.IDevice device)
		{
			// Example: module types ["E84AFYER", null, "unknown"] give one ProfinetFieldbusControl
			// titled "MCI - PROFINET". The null entry and the entry missing from the table are
			// skipped.
			var monitorControlCollection = new List<IDiagnosisMonitorControl>();
			var moduleEncodedTypes = GetModulesEncodedType(device);
	
			for (int i = 0, count = moduleEncodedTypes.Count; i < count; i = i + 1)
			{
				// The null test comes first because Dictionary.ContainsKey throws
				// ArgumentNullException for a null key.
				if (null != moduleEncodedTypes[i] && moduleEncodedTypeMapper.ContainsKey(moduleEncodedTypes[i]))
				{
					var valueType = moduleEncodedTypeMapper[moduleEncodedTypes[i]];
					// The title comes from the table entry, not from the module, so all keys that
					// share an entry show the same title.
					var control = CreateControl(valueType.DiagnosisControlType, valueType.DiagnosisTitle);
					if (control != null)
					{
						monitorControlCollection.Add(control);
					}
				}
			}
			return monitorControlCollection;
		}

		/// <summary>
		/// To create diagnosis control
		/// </summary>
		/// <param name="controlType"></param>
		/// <param name="title"></param>
		/// <returns>diagnosis monitor control</returns>
		private IDiagnosisMonitorControl CreateControl(System.Type controlType, string title)
		{
			// Activator.CreateInstance needs a public parameterless constructor on controlType.
			// Any exception, whether from construction or from Init, is caught, so one failing
			// control does not stop the rest.
			try
			{
				// The as cast yields null if the type does not implement the interface. The Init
				// call on the next line then throws, and the catch turns that into a null return.
				var control = System.Activator.CreateInstance(controlType) as IDiagnosisMonitorControl;
				(control as IFieldbusDiagnosisMonitorControl).Init(title, 0);
				return control;
			}
			catch (System.Exception ex)
			{
				// Logs the failure; the method then returns null, and callers skip the control.
				tracing.Exception("Error during control creation.", ex);
			}
			return null;
		}

		/// <summary>
		/// To get dervice encoded type
		/// </summary>
		/// <param name="device"></param>
		/// <returns>device encoded type</returns>
		private string GetEncodedType(Model.Device.IDevice device)
		{
			// Returns null when no description exists, and GetControl treats that as unsupported.
			var deviceDescription = DescriptionManager.GetDescription(device);
			if (null == deviceDescription)
			{
				return null;
			}

			return deviceDescription.Identity.EncodedType;
		}

		/// <summary>
		/// To get modules encoded type
		/// </summary>
		/// <param name="device"></param>
		/// <returns>modules encoded type</returns>
		private ReadOnlyCollection<string> GetModulesEncodedType(Model.Device.IDevice device)
		{
			// Motec OEM devices take their single module type from the utility. If the utility
			// returns null, the code falls through to the slot scan.
			if (Utility.Is8400MotecOem(device))
			{
				var encTypeForMotec = Utility.GetDeviceModuleEncodedTypeForMotecOem(device);
				if (encTypeForMotec != null)
				{
					return new ReadOnlyCollection<string>(new[] { encTypeForMotec });
				}
			}

			// ToList snapshots the slots. Each slot is paired with its module and kept only when
			// the module is present and the slot Type equals "MCI8400" exactly (ordinal,
			// case-sensitive). The module description's encoded types are returned in slot order,
			// and null values are filtered later by CreateControlCollection.
			return
				new ReadOnlyCollection<string>(
					(from slot in this.DeviceModuleManager.GetSlots(device).ToList()
					 select new { slot, deviceModule = this.DeviceModuleManager.GetDeviceModule(slot) } into slotAndDeviceModule
					 where slotAndDeviceModule.deviceModule != null && slotAndDeviceModule.slot.Type.Equals("MCI8400", System.StringComparison.Ordinal)
					 select DescriptionManager.GetDescription(slotAndDeviceModule.deviceModule).Identity.EncodedType).ToList());
		}

		#endregion

	}
}
