/*
 * Chooses the IO diagnosis tab control for a device by its encoded type, which is read through the
 * description manager. Baseline, Highline/Topline, Stateline and Protec types each map to one
 * fixed control. Motec types instead pick a control from the kind of their module. Both manager
 * properties inject services lazily on first access.
 */
using Lanrovel.AddIn.Device8400.IOTabControls;
using Lanrovel.Engineering;
using Lanrovel.Gui.DiagnosisControl;
using Microsoft.Practices.Unity;

namespace Lanrovel.AddIn.Device8400
{
	/// <summary>
	/// The class realises IControlMaker interface. It provides features to create IO diagnosis 
	/// main control.
	/// </summary>
	public class Device8400IOControlMaker : IControlMaker
	{
		#region Members
		private Engineering.Device.Contracts.Services.IDescriptionManager descriptionManager;
		private Engineering.Device.Contracts.Services.IDeviceModuleManager deviceModuleManager;
		#endregion

		#region Methods

		/// <summary>
		/// Create control which implements IDiagnosisMonitorControl for particular device type if supported
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public IDiagnosisMonitorControl GetControl(object context)
		{
			// Null when the context is not a device or has no description. The family checks that
			// follow run in order, and the first one that matches decides the control.
			var deviceType = GetEncodedType(context);

			if (Utility.Is8400BL(deviceType))
			{
				return new IOTabControls.Device8400BaselineIOTabControl();
			}
			if (Utility.Is8400HL(deviceType) || Utility.Is8400TL(deviceType))
			{
				return new IOTabControls.Device8400HighlineToplineIOTabControl();
			}
			if (Utility.Is8400SL(deviceType))
			{
				return new IOTabControls.Device8400StatelineIOTabControl();
			}
			if (Utility.Is8400Motec(deviceType))
			{
				// The module encoded type comes from GetDeviceModuleEncodedType, and Utility
				// converts it to a MotecDeviceModule kind.
				var moduleType = Utility.GetDeviceModuleForMotec(GetDeviceModuleEncodedType(context));
				switch (moduleType)
				{
					case MotecDeviceModule.EasyTerminal:
						return new IOTabControls.Device8400MotecEasyTerminalIOTabControl();
					case MotecDeviceModule.StandardTerminal:
						return new IOTabControls.Device8400MotecStandardTerminalIOTabControl();
					case MotecDeviceModule.ExtensionTerminal:
						return new IOTabControls.Device8400MotecExtensionTerminalIOTabControl();
					case MotecDeviceModule.Asi:
						return new IOTabControls.Device8400AsiIOTabControl();
					case MotecDeviceModule.AsiSafety:
						return new IOTabControls.Device8400AsiSafetyIOTabControl();
					case MotecDeviceModule.Can:
						return new IOTabControls.Device8400CanIOTabControl();
					case MotecDeviceModule.CanSafety:
						return new IOTabControls.Device8400CanSafetyIOTabControl();
					// All plain fieldbus kinds share one control, and all their safety variants
					// share the control after it.
					case MotecDeviceModule.EtherCat:
					case MotecDeviceModule.EtherNet:
					case MotecDeviceModule.Profibus:
					case MotecDeviceModule.Profinet:
					case MotecDeviceModule.PowerLink:
					case MotecDeviceModule.MotecTcpIp:
						return new IOTabControls.Device8400EthercatProfinetProfibusIOTabControl();
					case MotecDeviceModule.EtherCatSafety:
					case MotecDeviceModule.EtherNetSafety:
					case MotecDeviceModule.ProfibusSafety:
					case MotecDeviceModule.ProfinetSafety:
					case MotecDeviceModule.PowerLinkSafety:
					case MotecDeviceModule.MotecTcpIpSafety:
						return new IOTabControls.Device8400EthercatProfinetProfibusSafetyIOTabControl();
					// Any other kind falls back to the easy-terminal control, so a Motec device
					// always gets some control.
					default:
						return new IOTabControls.Device8400MotecEasyTerminalIOTabControl();
				}
			}
			if (Utility.Is8400Protec(deviceType))
			{
				return new IOTabControls.Device8400ProtecTerminalIOTabControl();
			}
			// Reached for non-device contexts, devices without a description, and unrecognised
			// families.
			return null;
		}
		#endregion

		#region Property

		/// <returns>the title of the dialog</returns>
		public string Title
		{
			get { return Strings.IODiagnosisTitle; }
		}

		/// <summary>
		/// To get description manager
		/// </summary>
		[Dependency]
		public Engineering.Device.Contracts.Services.IDescriptionManager DescriptionManager
		{
			get
			{
				// If InjectServices does not fill the field through the setter, the getter returns
				// null.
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

		/// <summary>
		/// To get device module manager
		/// </summary>
		[Dependency]
		public Engineering.Device.Contracts.Services.IDeviceModuleManager DeviceModuleManager
		{
			get
			{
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
		#endregion

		#region Helper Methods
		/// <summary>
		///  Method to get Device EncodedType
		/// </summary>
		/// <param name="context"></param>
		/// <returns>encoded type string</returns>
		private string GetEncodedType(object context)
		{
			var device = context as Model.Device.IDevice;
			if (null == device)
			{
				return null;
			}

			var deviceDescription = DescriptionManager.GetDescription(device);
			if(null == deviceDescription)
			{
				return null;
			}
			return deviceDescription.Identity.EncodedType;
		}

		/// <summary> 
		///  Method to get device module EncodedType
		/// </summary>
		/// <param name="context"></param>
		/// <returns>encoded type string</returns>
		private string GetDeviceModuleEncodedType(object context)
		{
			var device = context as Model.Device.IDevice;
			if (null == device)
			{
				return null;
			}

			// The OEM utility result takes precedence. A null result falls through to the module
			// scan.
			if (Utility.Is8400MotecOem(device))
			{
				var encTypeForMotec = Utility.GetDeviceModuleEncodedTypeForMotecOem(device);
				if (encTypeForMotec != null)
				{
					return encTypeForMotec;
				}
			}

			// Returns the encoded type of the first module that has a description, in the order
			// the manager yields them. Modules without a description are skipped, and the result
			// is null when none qualifies.
			foreach (var deviceModule in DeviceModuleManager.GetDeviceModules(device))
			{
				var moduleDescription = DescriptionManager.GetDescription(deviceModule);
				if (moduleDescription != null)
				{
					return moduleDescription.Identity.EncodedType;
				}
			}
			return null;
		}
		#endregion

	}
}
