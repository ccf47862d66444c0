using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Gui.Information.WarningSections;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using System.Collections.Generic;

namespace Lanrovel.AddIn.DeviceDrivePLC.FunctionExtensions
{
	/// <summary>
	/// The function extension for checking the status of the device description (module/device).
	/// </summary>
	/// <seealso cref="IDeviceDescriptionStatusExtension" />
	internal class DeviceDescriptionStatusExtension : IDeviceDescriptionStatusExtension
	{
		/// <summary>
		/// Gets the warning sections.
		/// </summary>
		public ICollection<IWarningSection> WarningSections
		{
			get
			{
				// The list is rebuilt on every read, so each call reflects the current
				// identification and description state rather than a cached result.
				List<IWarningSection> sections = new List<IWarningSection>();

				IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();
				IIdentificationResult identificationResult = connectionManager.GetIdentificationResult(Device);

				// Without an identification result neither check can run, so an unidentified
				// device yields an empty collection rather than null.
				if (identificationResult == null)
				{
					// not identified yet
					return sections;
				}

				// Old device description warning
				if (!NoUserPdbDescriptionSection.IsUserPdbDescription(SystemManager.GetService<IDescriptionManager>().GetDescription(Device)))
				{
					// A description that is not user-supplied gets only this warning; the
					// outdated-description check is skipped for it.
					sections.Add(new NoUserPdbDescriptionSection());
				}
				else
				{
					OldDeviceDescriptionSection warningSection = OldDeviceDescriptionSection.CreateWarningSection(Device, identificationResult);
					if (warningSection != null)
					{
						sections.Add(warningSection);
					}
				}

				// Module description not found warning
				DeviceModuleDescriptionSection descriptionSection = DeviceModuleDescriptionSection.CreateWarningSection(Device, identificationResult);
				// This check runs whichever branch was taken above, so a device can carry two
				// warnings at once.
				if (descriptionSection != null)
				{
					sections.Add(descriptionSection);
				}

				return sections;
			}
		}

		/// <summary>
		/// Gets or sets the Device.
		/// </summary>
		public IDevice Device
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the Context.
		/// </summary>
		public object Context
		{
			get;
			set;
		}
	}
}
