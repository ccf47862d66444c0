using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Practices.Unity;
using Lanrovel.AddIn.Device8400.Properties;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddOns;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Gui.FunctionExtensions;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Infrastructure.DateAndTime;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.DataTransferManager.Contracts.Services;
using Lanrovel.Gui.Information;
using Lanrovel.Engineering.LflManagement.Contracts.Services;
using Lanrovel.Engineering.LflManagement.Contracts.Model;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using System.Windows.Forms;
using Lanrovel.Gui.DataTransfer;

namespace Lanrovel.AddIn.Device8400.FunctionExtensions.Export {
	/// <summary>
	/// Implements export of parameter and application files.
	/// </summary>
	/// <remarks>
	/// This is an implementation of <see cref="IExportDataFunctionExtension"/>.<para/>
	/// <u>Dependency injection</u>:<br/>
	/// - <see cref="ILflManager"/>, for managing the passwords.<br/>
	/// - <see cref="IDescriptionManager"/>, for accessing description data of devices.<br/>
	/// - <see cref="IDeviceModuleManager"/>, for accessing the modules of devices.<br/>
	/// - <see cref="IParameterManager"/>, for accessing the parameter values of devices.<br/>
	/// - <see cref="IParameterFileManager"/>, for exporting parameter files.<br/>
	/// - <see cref="ISafetyManager"/>, for accessing safety configuration data of devices.
	/// </remarks>
	internal class ExportDataFunctionExtension : IExportDataFunctionExtension {
		readonly Func<object, bool> isMatchingDeviceType;

		/// <summary>
		/// Initializes a new instance of the <see cref="ExportDataFunctionExtension"/> class.
		/// </summary>
		/// <param name="isMatchingDeviceType">The check if device is a supported device.</param>
		public ExportDataFunctionExtension(Func<object, bool> isMatchingDeviceType) {
			this.isMatchingDeviceType = isMatchingDeviceType;
			// Services are injected here, so the Dependency properties are unset until this call
			// completes. They must not be used earlier in the constructor.
			SystemManager.InjectServices(this);
		}


		#region Dependency injection

		/// <summary>
		/// Gets or sets the <see cref="ILflManager"/> service instance.
		/// </summary>
		[Dependency]
		public ILflManager LflManager { get; set; }

		/// <summary>
		/// Gets or sets the <see cref="IDescriptionManager"/> service instance.
		/// </summary>
		[Dependency]
		public IDescriptionManager DescriptionManager { get; set; }
		
		/// <summary>
		/// Gets or sets the <see cref="IDeviceModuleManager"/> service instance.
		/// </summary>
		[Dependency]
		public IDeviceModuleManager DeviceModuleManager { get; set; }

		/// <summary>
		/// Gets or sets the <see cref="IParameterManager"/> service instance.
		/// </summary>
		[Dependency]
		public IParameterManager ParameterManager { get; set; }

		/// <summary>
		/// Gets or sets the <see cref="IParameterFileManager"/> service instance.
		/// </summary>
		[Dependency]
		public IParameterFileManager ParameterFileManager { get; set; }

		/// <summary>
		/// Gets or sets the <see cref="ISafetyManager"/> service instance.
		/// </summary>
		[Dependency]
		public ISafetyManager SafetyManager { get; set; }

		#endregion Dependency injection


		/// <summary>
		/// Gets or sets the context of this extension.
		/// </summary>
		/// <value>The context instance.</value>
		public object Context { get; set; }

		/// <summary>
		/// Exports the parameterset.
		/// </summary>
		/// <param name="device">The device to export.</param>
		/// <returns>true if parameterset is supported from device</returns>
		public bool SupportsExportParameterset(IDevice device) {
			return true;
		}

		/// <summary>
		/// Exports the all data.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <returns>true if all data export is supported from  device</returns>
		public bool SupportsExportAllData(IDevice device) {
			// All-data export is offered only when the Automotive add-on is installed and the
			// device passes the type check from the constructor.
			if (!AddOnManager.IsInstalled(AddOns.Automotive))
				return false;
			return isMatchingDeviceType.Invoke(device);
		}

		/// <summary>
		/// Exports the export all data to a LFL file.
		/// </summary>
		/// <param name="owner">An instance implementing the <see cref="IWin32Window"/> interface to be used as parent window.</param>
		/// <param name="device">The device.</param>
		/// <returns>Always null.</returns>
		public FileInfo ExportAllDataToLfl(IWin32Window owner, IDevice device) {
			// Unsupported devices return null before any dialog opens. Every path returns null, so
			// callers get no file reference back.
			if (!isMatchingDeviceType.Invoke(device))
				return null;
			// A connected drive is read first, and saving happens inside the apply handler so that
			// it uses the uploaded data. Without a connection, the project data is exported
			// directly.
			if (SystemManager.GetService<IConnectionManager>().GetConnection(device) != null) {
				var dtm = SystemManager.GetService<IDataTransferManager>();
				var transferProcess = dtm.CreateTransferProcess();

				using (var form = new GenericTransferForm()) {
					dtm.Add(transferProcess, new Transfers.UploadAllDataTransfer(device, null));

					form.Text = Strings.ReadDataFromDevice;
					// AutoClose is off, so the dialog stays open after the upload until the user
					// presses Save or closes it.
					form.AutoClose = false;
					form.AutoStart = true;
					form.ApplyButtonText = Strings.Save;
					// Every transfer in the process is cast to UploadAllDataTransfer. Only one
					// such transfer is added above, so adding a different transfer type would
					// throw here.
					form.ApplyButtonClicked += delegate(object sender, ApplyButtonClickedEventArgs args) {
						foreach (var transfer in transferProcess.Transfers) {
							ExportData(owner, device, (Transfers.UploadAllDataTransfer)transfer);
						}
						args.CloseDialog = true;
					};
					form.Initialize(transferProcess);
					form.ShowDialog(owner);
				}
			} else {
				ExportData(owner, device, null);
			}
			return null;
		}
		
		void ExportData(IWin32Window owner, IDevice device, Transfers.UploadAllDataTransfer upload) {
			byte[] downloadPassword = null;
			bool hasSafetyData = false;
			// With no upload, the data comes from the offline project, and safety data counts only
			// when the stored parameter set is non-null and non-empty. With an upload, any safety
			// data read from the drive counts, even if its parameter set is null.
			if (upload == null) {
				downloadPassword = SafetyManager.GetDownloadPassword(device);
				var data = SafetyManager.GetSafetyParameterset(device);
				if (data != null && data.Length > 0)
					hasSafetyData = true;
			} else if (upload.TargetSafetyData != null) {
				downloadPassword = upload.TargetSafetyData.DownloadPassword;
				hasSafetyData = true;
			}
			
			var passwords = LflManager.GetPasswords(device);
			if (hasSafetyData)
			{
				// When safety data exists, the user must answer the password prompt before the
				// export dialog opens. Cancelling ends the export without writing anything. The
				// loader password is used if one is stored, otherwise the download password.
				if (!VerifyPassword(owner, passwords.SafetyLoaderPassword, downloadPassword))
					return;
			}
			using (var frmPassword = new ExportDataForm(passwords, downloadPassword, hasSafetyData)) {
				if (frmPassword.ShowDialog(owner) != DialogResult.OK)
					return;

				string filename;
				using (SaveFileDialog saveFileDialog = new SaveFileDialog()) {
					saveFileDialog.Title = Resources.ExportCapture;
					saveFileDialog.Filter = Resources.ExportFilter;
					saveFileDialog.FilterIndex = 1;
					saveFileDialog.AddExtension = true;
					saveFileDialog.RestoreDirectory = true;
					if (saveFileDialog.ShowDialog(owner) != DialogResult.OK)
						return;
					filename = saveFileDialog.FileName;
				}

				// The device password and the edit password are cleared when the dialog reports
				// them as unset, so a stale project value is not carried into the file.
				if (frmPassword.HasDevicePassword) {
					passwords.DevicePassword = frmPassword.DevicePassword;
				} else {
					passwords.DevicePassword = null;
				}
				// The loader password is replaced only when the user changed it in the dialog;
				// otherwise the stored bytes from the project are kept. An empty entry clears
				// protection by setting it to null, and any other text is converted through the
				// safety manager before it is stored.
				if (!frmPassword.HasLoaderPasswordInitialValue) {
					if (frmPassword.LoaderPassword == string.Empty) {
						passwords.SafetyLoaderPassword = null;
					} else {
						passwords.SafetyLoaderPassword = SafetyManager.CalculateSafetyPassword(frmPassword.LoaderPassword);
					}
				}
				// The same rule applies to the download password. It is the local variable that
				// changes here, so the value written to the file can differ from the one read from
				// the project or the drive.
				if (!frmPassword.HasDownloadPasswordInitialValue) {
					if (frmPassword.DownloadPassword == string.Empty) {
						downloadPassword = null;
					} else {
						downloadPassword = SafetyManager.CalculateSafetyPassword(frmPassword.DownloadPassword);
					}
				}
				if (frmPassword.HasEditPassword) {
					passwords.SafetyEditPassword = frmPassword.EditPassword;
				} else {
					passwords.SafetyEditPassword = null;
				}
				ExportData(device, new FileInfo(filename), passwords, downloadPassword, upload);
			}
		}

		bool VerifyPassword(IWin32Window owner, byte[] loaderPassword, byte[] downloadPassword) {
			// A null loader password means the prompt falls back to the download password. Only a
			// Cancel result aborts; any other dialog result counts as success.
			bool isLoaderPassword = (loaderPassword != null);
			var name = loaderPassword != null ? Resources.LoaderPassword : Resources.DownloaPassword;
			var password = (isLoaderPassword) ? loaderPassword : downloadPassword;
			using (PasswordForm frm = new PasswordForm(name, password)) {
				if (frm.ShowDialog(owner) == DialogResult.Cancel)
					return false;
				return true;
			}
		}

		/// <summary>
		/// Exports the data to given file.
		/// </summary>
		/// <param name="device">The device to export.</param>
		/// <param name="lflFile">The destination file.</param>
		/// <param name="passwords">The passwords to use for safety access.</param>
		/// <param name="downloadPassword">The password to write the safety configuration data to a (virtual) safety module.</param>
		/// <param name="upload">The data from the physical device, if exported from an online device, null otherwise.</param>
		void ExportData(IDevice device, FileInfo lflFile, ILoaderPasswords passwords, byte[] downloadPassword, Transfers.UploadAllDataTransfer upload) {			
			// Create file
			var lflFileElement = LflManager.CreateLoaderFile();

			// Store edit password (needed that safety data can be saved)
			if (!string.IsNullOrEmpty(passwords.SafetyEditPassword))
				lflFileElement.SafetyEditPassword = passwords.SafetyEditPassword;

			// Device
			var deviceDescription = DescriptionManager.GetDescription(device);
			lflFileElement.AddDevice(deviceDescription.Identity.EncodedType, deviceDescription.Identity.Version);

			// Modules
			var modules = DeviceModuleManager.GetDeviceModules(device);
			foreach (var module in modules) {
				var slot = DeviceModuleManager.GetSlot(module);
				// Only modules in the MCI8400 and MSI8400 slot types are written. Modules in any
				// other slot are left out of the loader file.
				if (slot.Type == "MCI8400") {
					var moduleDescription = DescriptionManager.GetDescription(module);
					lflFileElement.AddCommunicationModule(moduleDescription.Identity.EncodedType, moduleDescription.Identity.Version);
				} else if (slot.Type == "MSI8400") {
					var moduleDescription = DescriptionManager.GetDescription(module);
					lflFileElement.AddSafetyModule(moduleDescription.Identity.EncodedType, moduleDescription.Identity.Version);
				}
			}
			
			// Parameter set
			IEnumerable<IParameterValue> paramValues;
			// Offline values include only parameters read from the cache without error. Online
			// values are taken from the upload as they are.
			if (upload == null) {
				paramValues = GetOfflineParameterValues(device);
			} else {
				paramValues = upload.TargetParameterValues;
			}
			// Returns an empty string when no value for code 5, subcode 0 is present in the set.
			var name = GetApplicationName(paramValues);
			lflFileElement.AddApplication(paramValues, name);

			// Safety
			// General Safety passwords
			lflFileElement.DevicePassword = passwords.DevicePassword;
			// The same three safety files are written for offline and online data; only the source
			// of the parameter set differs. If an upload carries no safety data, no safety files
			// are added.
			if (upload == null) {
				// Offline data exported, parameters are available from project
				var data = SafetyManager.GetSafetyParameterset(device);
				if (data != null)
					lflFileElement.AddSafetyFile(data, "SafeParamSet.bin", "SafePar.ssf", "Safety parameter set file");
				lflFileElement.AddSafetyFile(passwords.SafetyLoaderPassword, "Loader.pwd");
				lflFileElement.AddSafetyFile(downloadPassword, "SafePWD.pwd", "SafePWD.pwd", "Safety download password file");
				// This assignment overwrites the edit password set at the top even when the value
				// is null or empty, whereas the earlier assignment was guarded by that check.
				lflFileElement.SafetyEditPassword = passwords.SafetyEditPassword;

			} else if (upload.TargetSafetyData != null) {
				// Online Data has been exported, parameters are from target device
				var data = upload.TargetSafetyData.ParameterSet;
				if (data != null)
					lflFileElement.AddSafetyFile(data, "SafeParamSet.bin", "SafePar.ssf", "Safety parameter set file");
				lflFileElement.AddSafetyFile(passwords.SafetyLoaderPassword, "Loader.pwd");
				lflFileElement.AddSafetyFile(downloadPassword, "SafePWD.pwd", "SafePWD.pwd", "Safety download password file");
				lflFileElement.SafetyEditPassword = passwords.SafetyEditPassword;
			}

			// Loader file
			lflFileElement.Save(device, lflFile);

			// Store password at project
			LflManager.SetPasswords(device, passwords);
		}

		static string GetApplicationName(IEnumerable<IParameterValue> parameterValues) {
			foreach (var paramValue in parameterValues) {
				// Parameters whose id is not a CodeId are skipped. The first match wins.
				var id = paramValue.Parameter.Id as CodeId;
				if(id!=null && id.Code == 5 && id.SubCode == 0)
					return paramValue.Value.ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Gets the offline parameter values of the device.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <returns>The parameter values read from the cache without error.</returns>
		IEnumerable<IParameterValue> GetOfflineParameterValues(IDevice device) {
			var parameters = ParameterManager.GetParameters(device);
			var results = ParameterManager.Read(parameters, ParameterValueDataSource.Cache);
			// The list is sized to the read result count, which is its upper bound, since failed
			// reads are dropped.
			var values = new List<IParameterValue>(results.Count);
			foreach (var paramResult in results) {
				if (!paramResult.HasError)
					values.Add(paramResult.ParameterValue);
			}
			return values;
		}
	}
}
