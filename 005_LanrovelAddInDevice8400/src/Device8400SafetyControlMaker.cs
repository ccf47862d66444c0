using Lanrovel.AddIn.Device8400.SafetyDiagnosis;
using Lanrovel.Engineering;
using Lanrovel.Gui.DiagnosisControl;
using Microsoft.Practices.Unity;

namespace Lanrovel.AddIn.Device8400
{
	/// <summary>
	/// The class realises IControlMaker interface. It provides features to create safety diagnosis main control.
	/// </summary>
	public class Device8400SafetyControlMaker : IControlMaker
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
			// Null for non-device contexts or missing descriptions, which gives no control.
			var deviceType = GetEncodedType(context);

			// Only Protec variants offer safety diagnosis; all other devices get null.
			if (Utility.Is8400Protec(deviceType))
			{
				return new SafetyDiagnosis.MainControl();
			}
			return null;
		}
		#endregion

		#region Property

		/// <returns>the title of the dialog</returns>
		public string Title
		{
			get { return Strings.SafetyDiagnosis; }
		}

		/// <summary>
		/// To get description manager
		/// </summary>
		[Dependency]
		public Engineering.Device.Contracts.Services.IDescriptionManager DescriptionManager
		{
			get
			{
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

			// Returns null when no description exists so GetControl returns no control.
			var deviceDescription = DescriptionManager.GetDescription(device);
			if (null == deviceDescription)
			{
				return null;
			}
			return deviceDescription.Identity.EncodedType;
		} 
		#endregion

	}


}
