/*
 * Builds the warning sections for a device's description status from the connection manager's
 * identification result for that device. Device must be set before WarningSections is read. Each
 * read queries the connection manager again and returns a new list.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Gui.Information.WarningSections;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using System.Collections.Generic;

namespace Lanrovel.AddIn.DeviceIPC.FunctionExtentions
{
	internal class DeviceDescriptionStatusExtension : IDeviceDescriptionStatusExtension
	{
		public IDevice Device { get; set; }

		#region IDeviceDescriptionStatusExtension Members

		public object Context { get; set; }
		
		public ICollection<IWarningSection> WarningSections
		{
			get
			{
				var returnValue = new List<IWarningSection>();

				IIdentificationResult identificationResult =
					Engineering.SystemManager.GetService<Engineering.ConnectionManager.Contracts.Services.IConnectionManager>().
						GetIdentificationResult(this.Device);

				// Without an identification result there is nothing to check against, so an empty
				// list is returned rather than null.
				if (identificationResult == null)
				{
					return returnValue;
				}
				// Each section creator may return null. Only non-null sections are added, so the
				// list holds zero, one or two entries, old-description warning first.
				var oldDevDescWarning = OldDeviceDescriptionSection.CreateWarningSection(this.Device, identificationResult);
				if (null != oldDevDescWarning)
				{
					returnValue.Add(oldDevDescWarning);
				}

				var moduleWarning = DeviceModuleDescriptionSection.CreateWarningSection(this.Device, identificationResult);
				if (null != moduleWarning)
				{
					returnValue.Add(moduleWarning);
				}

				return returnValue;
			}
		}
		#endregion
	}
}
