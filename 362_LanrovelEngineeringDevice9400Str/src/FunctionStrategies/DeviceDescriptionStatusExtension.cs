using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.GciManager.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Gui.Information.WarningSections;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Device9400.Strategies.FunctionStrategies
{
	/// <summary>
	/// The DeviceDescriptionStatusExtension interface implementation.
    /// It extends the status info in the fragment view, with detailed warnings in collapsed state 
    /// and helpfull log messages in expanded state about things that are possibly outdated.
	/// </summary>
	internal class DeviceDescriptionStatusExtension : IDeviceDescriptionStatusExtension
	{
		/// <summary>
		/// Gets or sets the device.
		/// </summary>
		public IDevice Device
		{
			get;
			set;
		}

		/// <summary>
		///  Gets or sets the context.
		/// </summary>
		public object Context { get; set; }
        
        /// <summary>
		/// Creates expandable warning sections with detailed information in expanded state.
		/// </summary>
		public ICollection<IWarningSection> WarningSections
		{
			get
			{
                ICollection<IWarningSection> warningSections = new List<IWarningSection>();
                
				var connectionManager = SystemManager.GetService<IConnectionManager>();
				// Without an identification result (device not identified online) no warnings are
				// produced at all.
				IIdentificationResult identificationResult = connectionManager.GetIdentificationResult(this.Device);
                
				if (identificationResult == null)
				{
					return warningSections;
				}

                // The IdInfo check runs only when an application is expected but none matched,
                // choosing between two mutually exclusive warnings.
                if (!CheckApplication(this.Device))
                {
                    bool idInfoExists = CheckIdInfoFileExists(identificationResult.Connection);
                    if (idInfoExists)
                    {
                        warningSections.Add(new NoMatchingUserDescriptionSection());
                    }
                    else
                    {
                        warningSections.Add(new IdInfoDatMissingSection());
                    }
                }

                // The outdated-description and module checks run independently of the application
                // check, so up to three sections can be returned in this order.
                IWarningSection oldDeviceDescriptionWarningSection = OldDeviceDescriptionSection.CreateWarningSection(this.Device, identificationResult);
                if (oldDeviceDescriptionWarningSection != null)
                {
                    warningSections.Add(oldDeviceDescriptionWarningSection);
                }

                // check the device modules
                IWarningSection deviceModuleDescriptionWarningSection = DeviceModuleDescriptionSection.CreateWarningSection(this.Device, identificationResult);
                if (deviceModuleDescriptionWarningSection != null)
                {
                    warningSections.Add(deviceModuleDescriptionWarningSection);
                }

                return warningSections;
			}
		}

		private static bool CheckIdInfoFileExists(IConnection connection)
		{
			var gciManager = SystemManager.GetService<IGciManager>();
		
			IGciConnection gciConnection = gciManager.GetGciConnection(connection);
		
			// Returning true here leads to the no-matching-description warning instead of the
			// missing-file warning when the device cannot be reached.
			if (gciConnection == null)
			{
				// Connection could not be established, so we assume that the file exists
				return true;
			}
		
			var fileExist = gciManager.FileExists(gciConnection, @"Device:\NVM\Projects\AP00001\IdInfo.dat");
			// The connection is opened per call and closed only on the success path after the file
			// query.
			gciManager.CloseConnection(gciConnection);
		
			return fileExist;
		}

		/// <summary>
        /// Checks whether loaded application matches with device or not.
		/// </summary>
        /// <remarks>
        /// If <render refid="ProgrammingInterfaces.Operations.ApplicationManager.Operations.ApplicationSupportedBy"/> returns <c>false</c>, 
        /// there is no loaded application and therefore the result is <c>true</c>.
        /// </remarks>
        /// <param name="device">to be checked <render refid="Lanrovel.Model.Device.IDevice"/> object</param>
		/// <returns>
        /// <c>true</c>, if the loaded application matches or no loaded application,
        /// <c>false</c> otherwise
        /// </returns>
		private static bool CheckApplication(IDevice device)
		{
			var applicationManager = SystemManager.GetService<IApplicationManager>();

		    // Devices that do not support applications never trigger an application warning.
		    if (!applicationManager.ApplicationSupportedBy(device))
		    {
		        return true;
		    }

			var application = applicationManager.GetApplication(device);
			return application != null;
		}
	}
}
