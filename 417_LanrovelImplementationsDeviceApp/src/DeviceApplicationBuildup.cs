/*
 * Builds a downloadable application for one device by gathering data from the injected engineering
 * services into a new device application. CreateDeviceApplication drives the sequence: it creates
 * an empty application and parameterset, then fills the parameterset with the device and module
 * identifications, any earlier program description, and the project parameter values. It then adds
 * the parameterset file, the loader configuration and, optionally, the safety files. All steps
 * share the device passed to the constructor, and the services must be injected before any of them
 * run.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Implementations.DeviceApplication.DeviceStrategies;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Microsoft.Practices.Unity;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Implementations.DeviceApplication
{
	/// <summary>
	/// Creates the data which is to be saved in a downloadable application file.
	/// </summary>
	internal class DeviceApplicationBuildup
	{
		/// <summary>
		/// The services are injected only when SystemManager is initialized; otherwise every
		/// Dependency property stays null and the first service call in CreateDeviceApplication
		/// throws NullReferenceException.
		/// </summary>
		public DeviceApplicationBuildup(IDevice device)
		{
			this.device = device;
			if (SystemManager.IsInitialized)
				SystemManager.InjectServices(this); // inject services to be used by the assembly
		}

		#region Injected services
		[Dependency]
		public IProjectManager ProjectManager { get; set; }
		[Dependency]
		public IDeviceApplicationBuilder DeviceApplicationBuilder { get; set; }
		[Dependency]
		public IParameterManager ParameterManager { get; set; }
		[Dependency]
		public ISafetyManager SafetyManager { get; set; }
		[Dependency]
		public ILxdDescriptionManager LxdDescriptionManager { get; set; }
		[Dependency]
		public IDeviceModuleManager DeviceModuleManager { get; set; }
		#endregion Injected services

		#region Create data (methods)

		/// <summary>
		/// Creates the data which is to be saved in a downloadable application file.
		/// </summary>
		/// <param name="safetyPasswords">The safety passwords to be embedded in the file; or <c>null</c> if they shall not be embedded (i.e. edit, loader and download password will be null).</param>
		/// <returns>The data.</returns>
		public Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplication CreateDeviceApplication(SafetyPasswords safetyPasswords)
		{
			// The application stored in the project data element before this build is read first,
			// so that its program description can be carried over into the new parameterset.
			var deviceApplicationDataElementBefore = this.ProjectManager.GetDataElement<DeviceApplicationDataElement>(this.device);
			var deviceApplication = this.DeviceApplicationBuilder.CreateDeviceApplication();

			// Only the first parameter decides the addressing for the whole parameterset: an
			// ICodeParameter gives Code, and anything else gives Index. A device with no
			// parameters makes First throw InvalidOperationException.
			var addressType = this.ParameterManager.GetParameters(this.device).First() is ICodeParameter ? AddressType.Code : AddressType.Index;
			var parameterset = this.DeviceApplicationBuilder.ParametersetBuilder.CreateParameterset(deviceApplication, addressType);

			// The parameterset is completely filled (identification, copied program description,
			// values) before AddParametersetFile adds it to the application.
			this.CreateDeviceDescription(parameterset);
			if (deviceApplicationDataElementBefore.DeviceApplication != null)
				this.DeviceApplicationBuilder.CopyProgramDescription(deviceApplicationDataElementBefore.DeviceApplication, parameterset);
			this.CopyParameterValues(parameterset);

			this.DeviceApplicationBuilder.AddParametersetFile(deviceApplication, parameterset);
			this.CreateLoaderConfigurationFile(deviceApplication);
			this.StoreSafetyData(deviceApplication, safetyPasswords);

			return deviceApplication;
		}
		/// <summary>
		/// Adds safety files only when the device has a parameterised safety option for
		/// DriveCommissioning; otherwise the application gets no safety files, even if passwords
		/// are given.
		/// </summary>
		public void StoreSafetyData(IDeviceApplication deviceApplication, SafetyPasswords safetyPasswords)
		{
			if (this.SafetyManager.HasParameterisedSafetyOption(this.device, HostApplication.DriveCommissioning))
			{
				// Remains null when there is no safety parameterset, and in that case the edit
				// password below is skipped, because it is stored only as a supplement of that
				// file.
				IFileInformation safetyParameterFileInformation = null;
				this.SafetyManager.StoreSafetyData(this.device); // without this step the data won't be sent

				// add safety parameterset
				var safetyData = this.SafetyManager.GetSafetyParameterset(this.device);
				if (safetyData != null)
				{
					safetyParameterFileInformation = this.DeviceApplicationBuilder.AddFile(deviceApplication, safetyData, FileType.SafetyFile, deviceApplication.SafetyParameterSetFileName);
					var safetyParametersetVersion = this.SafetyManager.GetParametersetVersion(this.device);
					if (safetyParametersetVersion != null)
						this.DeviceApplicationBuilder.SetSupplement(safetyParameterFileInformation, "ParametersetVersion", safetyParametersetVersion.ToString());
					// The drive mode supplement is written only for modes other than None.
					if (this.SafetyManager.GetDriveMode(this.device) != DriveMode.None)
						this.DeviceApplicationBuilder.SetSupplement(safetyParameterFileInformation, "DriveMode", this.SafetyManager.GetDriveMode(this.device).ToString());
					var safetyParametersetCrc = this.SafetyManager.GetSafetyParametersetCrc(this.device);
					// The CRC is written as eight uppercase hex digits in invariant culture; for
					// example, 305419896 becomes "12345678".
					this.DeviceApplicationBuilder.SetSupplement(safetyParameterFileInformation, "SafetyParameterCrc", safetyParametersetCrc.ToString("X8", CultureSettings.InvariantSettings));
				}

				// With null passwords nothing is embedded. The loader and download passwords are
				// stored as separate safety files holding their byte arrays, and empty ones are
				// left out.
				if (safetyPasswords != null)
				{
					// add edit password
					if (safetyParameterFileInformation != null && !string.IsNullOrEmpty(safetyPasswords.EditPassword.ToString()))
						this.DeviceApplicationBuilder.SetSupplement(safetyParameterFileInformation, "EditPassword", safetyPasswords.EditPassword.ToString());

					// add loader password
					if (!Password.IsNullOrEmpty(safetyPasswords.LoaderPassword))
						this.DeviceApplicationBuilder.AddFile(deviceApplication, safetyPasswords.LoaderPassword.ToByteArray(), FileType.SafetyFile, deviceApplication.SafetyLoaderPasswordFileName);

					// add download password
					if (!Password.IsNullOrEmpty(safetyPasswords.DownloadPassword))
						this.DeviceApplicationBuilder.AddFile(deviceApplication, safetyPasswords.DownloadPassword.ToByteArray(), FileType.SafetyFile, deviceApplication.SafetyDownloadPasswordFileName);
				}
			}
		}
		/// <summary>
		/// Reads the device's project values through SystemManager.GetService rather than the
		/// injected ParameterManager. It keeps only results without errors, and the private
		/// overload then narrows them further to verified values.
		/// </summary>
		public void CopyParameterValues(IParameterset parameterset)
		{
			var parameterManager = SystemManager.GetService<IParameterManager>();
			var parameterResults = parameterManager.Read(parameterManager.GetParameters(this.device), ParameterValueDataSource.Project);
			var parameterValues = new List<IParameterValue>();
			foreach (var parameterResult in parameterResults)
			{
				if (!parameterResult.HasError)
					parameterValues.Add(parameterResult.ParameterValue);
			}
			this.CopyParameterValues(parameterValues, parameterset);
		}
		/// <summary>
		/// Writes the device identification first and then one identification per device module,
		/// keyed by that module's slot id.
		/// </summary>
		private void CreateDeviceDescription(IParameterset parameterset)
		{
			var lxdDeviceDescription = this.LxdDescriptionManager.GetLxd(this.device);
			this.ParametersetBuilder.AddDeviceIdentification(parameterset, lxdDeviceDescription);

			foreach (var module in this.DeviceModuleManager.GetDeviceModules(this.device))
			{
				var slot = this.DeviceModuleManager.GetSlot(module);
				var lxdDeviceModule = this.LxdDescriptionManager.GetLxd(module);
				this.ParametersetBuilder.AddDeviceModuleIdentification(parameterset, slot.Id, lxdDeviceModule);
			}
		}
		/// <summary>
		/// Converts each verified value into a ParameterValue addressed by code/subcode or
		/// index/subindex. A parameter implementing both interfaces yields two entries, and one
		/// implementing neither is dropped. SetAndFillUpParameterValues then writes the list into
		/// the parameterset.
		/// </summary>
		private void CopyParameterValues(IEnumerable<IParameterValue> parameterValues, IParameterset parameterset)
		{
			var deviceApplicationParameterValues = new List<ParameterValue>();

			foreach (var parameterValue in parameterValues)
			{
				if (parameterValue.IsVerified) // only verified valid values shall be downloaded; Reason: !HasError implies valid values; e.g. an error of type "Bad" contains errorValue (e.g. inf) which is verified valid
				{
					var codeParameter = parameterValue.Parameter as ICodeParameter;
					if (codeParameter != null)
						deviceApplicationParameterValues.Add(new ParameterValue(codeParameter.Code, codeParameter.SubCode, parameterValue.Value, codeParameter.ValueDataType));
					var indexParameter = parameterValue.Parameter as IIndexParameter;
					if (indexParameter != null)
						deviceApplicationParameterValues.Add(new ParameterValue(indexParameter.Index, indexParameter.SubIndex, parameterValue.Value, indexParameter.ValueDataType));
				}
			}
			this.ParametersetBuilder.SetAndFillUpParameterValues(parameterset, deviceApplicationParameterValues);
		}
		/// <summary>
		/// Starts the loader configuration from the device's encoded type and version. Modules are
		/// added only where the device strategy maps their slot to a ModuleSlot other than None, so
		/// with no strategy only the device itself is described.
		/// </summary>
		private void CreateLoaderConfigurationFile(IDeviceApplication deviceApplication)
		{
			var deviceDescription = this.LxdDescriptionManager.GetLxd(device);
			var deviceEncodedType = deviceDescription.Identity.LanrovelSoftwareIdentification.EncodedType;
			var deviceVersion = deviceDescription.Identity.LanrovelSoftwareIdentification.Version;
			var loaderConfiguration = this.LoaderConfigurationBuilder.Create(deviceEncodedType, deviceVersion);

			foreach (var module in this.DeviceModuleManager.GetDeviceModules(this.device))
			{
				var slot = this.DeviceModuleManager.GetSlot(module);
				var moduleDescription = this.LxdDescriptionManager.GetLxd(module);
				// encoded type and version are written as identifier, means there is no parameter dependency
				var moduleEncodedType = moduleDescription.Identity.LanrovelSoftwareIdentification.EncodedType;
				var moduleVersion = moduleDescription.Identity.LanrovelSoftwareIdentification.Version;
				// The strategy depends only on the device, so each loop pass fetches the same one.
				var strategy = LdaDeviceStrategyFactory.GetStrategy(this.device);
				var deviceApplicationModuleSlot = ModuleSlot.None;
				if (strategy != null)
					deviceApplicationModuleSlot = strategy.GetModuleSlot(slot);
				if (deviceApplicationModuleSlot != ModuleSlot.None)
					this.LoaderConfigurationBuilder.AddDeviceModule(loaderConfiguration, deviceApplicationModuleSlot, moduleEncodedType, moduleVersion);
			}
			this.DeviceApplicationBuilder.AddLoaderConfigurationFile(deviceApplication, loaderConfiguration);
		}
		#endregion Create data (methods)

		/// <summary>
		/// Shortcut to the builder's parameterset builder; it reads the injected
		/// DeviceApplicationBuilder on every access.
		/// </summary>
		private IParametersetBuilder ParametersetBuilder => this.DeviceApplicationBuilder.ParametersetBuilder;
		/// <summary>
		/// Shortcut to the builder's loader configuration builder, resolved the same way.
		/// </summary>
		private ILoaderConfigurationBuilder LoaderConfigurationBuilder { get => this.DeviceApplicationBuilder.LoaderConfigurationBuilder; }

		#region Fields
		/// <summary>
		/// Fixed at construction; every method works on this device and on its modules.
		/// </summary>
		private readonly IDevice device;
		#endregion
	}
}
