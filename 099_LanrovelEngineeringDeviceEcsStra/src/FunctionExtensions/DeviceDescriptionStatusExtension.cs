using System.Collections.Generic;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Gui.Information.WarningSections;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceEcs.Strategies.FunctionExtensions
{
	/// <summary>
	/// Default function strategy to provide warning information about the device description
	/// </summary>
	internal class DeviceDescriptionStatusExtension: IDeviceDescriptionStatusExtension
	{
		/// <summary>
		/// The context object. Normaly the device itself
		/// </summary>
		public IDevice Device { get; set; }

		/// <summary>
		/// Generic context object
		/// </summary>
		public object Context { get; set; }

		/// <summary>
		/// Creates warning sections that should be displayed for a device
		/// </summary>
		public ICollection<IWarningSection> WarningSections
		{
			get
			{
				// An empty list, never null, means no warnings to show.
				var warningSections = new List<IWarningSection>();
				var connectionManager = SystemManager.GetService<IConnectionManager>();
				var results = connectionManager.GetIdentificationResult(Device);
				// Without an identification result the device description is never judged, so no
				// section is added at all.
				if (results == null)
					return warningSections;
				IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
				bool isUserPdBDescription = NoUserPdbDescriptionSection.IsUserPdbDescription(descriptionManager.GetDescription(Device));
				// A description that is not user-made gets only the missing-description warning;
				// the outdated check runs only for user-made descriptions.
				if (!isUserPdBDescription)
				{
					warningSections.Add(new NoUserPdbDescriptionSection());
				}
				else
				{
					var oldDeviceDescription = OldDeviceDescriptionSection.CreateWarningSection(Device, results);
					if (oldDeviceDescription != null)
						warningSections.Add(oldDeviceDescription);
				}

				// The module check runs in both branches and may add a second section.
				var deviceModule = DeviceModuleDescriptionSection.CreateWarningSection(Device, results);
				if (deviceModule != null)
					warningSections.Add(deviceModule);
				return warningSections;
			}
		}
	}
}
