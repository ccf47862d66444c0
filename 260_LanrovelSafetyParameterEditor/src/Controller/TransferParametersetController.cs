using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Lanrovel.Safety.Events;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using Lanrovel.Safety.View;
using Lanrovel.SafetyParameterEditor.Controller;
using Lanrovel.SafetyParameterEditor.Properties;
using Lanrovel.SafetyParameterEditor.Views;
using Prism.Events;

namespace Lanrovel.SafetyParameterEditor.Controller
{
	/// <summary>
	/// Controller class for transferring a safety parametrization from the device.
	/// </summary>
	public class TransferParametersetController : ITransferParametersetController
	{
		internal IDialogFactory DialogFactory;

		public TransferParametersetController(
			IDialogFactory dialogfactory,
			IDeviceFunctions devicefunctions,
			IDeviceCommunication devicecommunication,
			IDialogService dialogservice,
			IPasswordManager passwordmanager,
			IParameterCoder parametercoder,
			IEventAggregator eventaggregator,
			ICommonSettings commonsettings,
			ISafetyParameterManager safetyparametermanager,
			IDescriptionManager descriptionmanager)
		{
			this.DialogFactory = dialogfactory;
			this.DeviceFunctions = devicefunctions;
			this.DeviceCommunication = devicecommunication;
			this.DialogService = dialogservice;
			this.PasswordManager = passwordmanager;
			this.ParameterCoder = parametercoder;
			this.EventAggregator = eventaggregator;
			this.CommonSettings = commonsettings;
			this.SafetyParameterManager = safetyparametermanager;
			this.DescriptionManager = descriptionmanager;
		}

		#region Properties

		/// <summary>
		/// DeviceFunctions property for the communication interface.
		/// </summary>
		internal IDeviceFunctions DeviceFunctions { get; set; }

		/// <summary>
		/// Device Communication interface property.
		/// </summary>
		internal IDeviceCommunication DeviceCommunication { get; set; }

		/// <summary>
		/// DialogService property for the dialog service interface.
		/// </summary>
		internal IDialogService DialogService { get; set; }

		/// <summary>
		/// Gets or sets the Password-Manager.
		/// </summary>
		internal IPasswordManager PasswordManager { get; set; }


		/// <summary>
		/// ParameterCoder Property.
		/// </summary>
		internal IParameterCoder ParameterCoder { get; set; }

		/// <summary>
		/// EventAggregator Property.
		/// </summary>
		internal IEventAggregator EventAggregator { get; set; }

		internal ICommonSettings CommonSettings { get; set; }

		/// <summary>
		/// SafetyParameterManager property.
		/// </summary>
		internal ISafetyParameterManager SafetyParameterManager { get; set; }

		/// <summary>
		/// Gets or sets the description manager.
		/// </summary>
		internal IDescriptionManager DescriptionManager { get; set; }
		#endregion

		#region public methods

		/// <summary>
		/// Uploads the Parameterset from the Device.
		/// </summary>
		/// <param name="showMessages">True to show download message dialogs.</param>
		/// <returns>True for a successfull operation, otherwise false.</returns>
		public bool UploadParameterset(bool showMessages)
		{
			// Get device status information
			DeviceCommunication?.GetConnectionState(this.CommonSettings.DeviceInformation.EngineeringDevice);

			// Device online and communication adapter operational?
			if (this.DeviceCommunication == null || this.DeviceCommunication.ConnectionState != ConnectionState.Connected)
			{
				if (this.DialogService != null)
				{
					this.DialogService.ShowMessage(Resources.DeviceOfflineUploadFails, Safety.Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
				}

				return false;
			}

			// Make sure all managers are valid
			if (this.DeviceFunctions == null || this.SafetyParameterManager == null || this.PasswordManager == null)
			{
				if (this.DialogService != null)
				{
					this.DialogService.ShowMessage(Resources.UnableToPerformOperation, Safety.Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
				}

				return false;
			}

			// Show help message if desired
			if (this.DialogService != null)
			{
				if (showMessages && this.DialogService.ShowMessage(Resources.UploadDataOverwrite, Resources.UploadDataOverwriteTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
				{
					return false;
				}
			}
			else
			{
				return false;
			}

			this.DeviceFunctions.StopBackgroundCommunication();

			// Transfer from device to OptionModule - needed for validation
			OperationResult result;
			// Declared outside the try so the finally block can reach the progress thread and
			// close its dialog even when the transfer throws.
			var thread = default(Thread);
			IProgressBarDialog dialog = null;
			var dialogReady = new ManualResetEvent(false);
			bool importFailed = false;
			try
			{
				// NOTE: ProgressBarDialog is managed in a separate thread. Otherwise the main window would not update.
				thread = new Thread(() =>
				{
					// The dialog is created on the progress thread so that its dispatcher, not the
					// caller's, drives it; it stays null if the factory does not return an
					// IProgressBarDialog.
					try
					{
						dialog = this.DialogFactory.GetDialogControl(DialogType.ProgressBarDialog) as IProgressBarDialog;
					}
					finally
					{
						dialogReady.Set();
					}
					dialog?.ShowControl();
				});
				// WPF windows require a single-threaded apartment thread.
				thread.SetApartmentState(ApartmentState.STA);
				// A background thread does not keep the process alive if the dialog is never
				// closed.
				thread.IsBackground = true;
				thread.Start();
				dialogReady.WaitOne();

				var deviceParameterValues = new List<IParameterValue>();
				// The transfer fills deviceParameterValues and returns the dump used for
				// verification; both must describe the same read.
				result = this.DeviceFunctions.TransferParametersetFromDevice(deviceParameterValues);
				var clearParameterValues = new List<IParameterValue>();

				// Verify parameterset if desired
				if (result.Success)
				{
					var deviceResult = result as OperationResult<IParametersetDump>;
					// The flag is true on failure, including when the result carries no dump
					// object.
					importFailed = this.VerifyImporting(deviceResult?.ResultObject, ImportWindowType.Upload);

					if (!importFailed)
					{
						// Reset parameter model
						this.SafetyParameterManager.ResetParameterset();

						// Create parameter values list
						foreach (IParameterValue deviceParameterValue in deviceParameterValues)
						{
							OperationResult<IParameterValue> encryptResult = this.ParameterCoder.EncryptValue(deviceParameterValue.Parameter, deviceParameterValue.Value);
							if (encryptResult.Success)
							{
								clearParameterValues.Add(encryptResult.ResultObject);
							}
							else
							{
								// One bad value marks the whole import as failed, but the loop
								// goes on and shows a message for every value that fails.
								importFailed = true;
								this.DialogService.ShowMessage(Resources.ErrorEncryptingFailed, Safety.Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
							}
						}
					}

					// Values are applied only when every value decoded, so the model is never left
					// holding part of a set; after an encoding failure it stays reset.
					if (!importFailed)
					{
						// Set the model to the uploaded values
						this.SafetyParameterManager.SetParameterValues(clearParameterValues);
						// Published after the model is set, so subscribers read the uploaded
						// values.
						this.EventAggregator.GetEvent<DeviceParametersetChangedEvent>()?.Publish(new DeviceParametersetChangedEvent());
					}
				}
			}
			finally
			{
				// Close dialog of the thread still exists for some unknown reason
				if (thread != null && thread.IsAlive && thread.ThreadState != ThreadState.Stopped)
				{
					// Closing must run on the dialog thread's dispatcher because the dialog
					// belongs to that thread.
					Dispatcher.FromThread(thread)?.Invoke(() =>
					{
						dialog?.CloseControl();
					});
				}

				// Runs in finally so background communication resumes even after an exception,
				// matching the earlier stop.
				this.DeviceFunctions.RestartBackgroundCommunication();
			}

			// A verification or encoding failure does not change result.Success, so no error is
			// shown here, but the upload reports failure.
			if (!result.Success)
			{
				// Show error
				string message = Resources.UploadFailed;
				if (!String.IsNullOrEmpty(result.Message))
				{
					// The device message is appended directly with no separator.
					message += result.Message;
				}

				this.DialogService.ShowMessage(message, Safety.Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
			}

			return result.Success && !importFailed;
		}

		/// <summary>
		/// Verifies the parameter set.
		/// </summary>
		/// <param name="parametersetDump">The parameterset dump to verify.</param>
		/// <param name="importWindowType">The import window type.</param>
		/// <returns>True if parameter set verification failed, otherwise false.</returns>
		private bool VerifyImporting(IParametersetDump parametersetDump, ImportWindowType importWindowType)
		{
			// Check with input
			if (parametersetDump == null)
			{
				// A missing dump counts as failed verification.
				return true;
			}

			bool verificationFailed = false;

			var missedParameters = GetMissedParameters(DescriptionManager.SafetyOptionDescription, parametersetDump);
			var versionDescriptionCurruntMinor = this.DescriptionManager.SafetyOptionDescription.Version;
			var versionParametersetMinor = parametersetDump.SafetyOptionVersion;
			// Compared with ==, so for reference types this is reference equality unless the
			// version type overloads the operator.
			var verMinorMatch = versionDescriptionCurruntMinor == versionParametersetMinor;

			// Missing parameters need to be always handled
			if (missedParameters.Count > 0)
			{
				// If no import window can be obtained, the missing parameters are accepted without
				// asking the user.
				bool? showDialog = true;
				var parameterListImportDialog = this.DialogService.GetWindow<IParameterListImportWindow>();
				if (parameterListImportDialog != null)
				{
					parameterListImportDialog.ViewModel.ParametersetDump = parametersetDump;
					parameterListImportDialog.ViewModel.MissedParameters = missedParameters;
					parameterListImportDialog.ViewModel.WindowType = importWindowType;

					showDialog = parameterListImportDialog.ShowDialog();
				}

				// Only an explicit false fails; null or true from ShowDialog lets the import go
				// on.
				if (showDialog == false)
				{
					verificationFailed = true;
				}
			}
			else if (versionParametersetMinor != null && !verMinorMatch)
			{
				this.DialogService.ShowMessage(
					String.Format(CultureInfo.CurrentCulture, Resources.VersionMismatch + "\n\n" + Resources.LoadedParameterSet + " " + versionParametersetMinor.ToString() + "\n" + Resources.CurrentParameterSet + " " + versionDescriptionCurruntMinor.ToString()),
					Safety.Common.Properties.Resources.Title,
					MessageBoxButton.OK,
					MessageBoxImage.Asterisk);
			}

			return verificationFailed;
		}

		/// <summary>
		/// Gets the parameters missed in the parameter set dump.
		/// </summary>
		/// <param name="description">The safety option description.</param>
		/// <param name="parametersetDump">The parameterset dump to compare with safety options description.</param>
		/// <returns>List of parameters missed.</returns>
		private static IList<ISafetyParameter> GetMissedParameters(ISafetyOptionDescription description, IParametersetDump parametersetDump)
		{
			// Copied so that removing entries leaves the description's own list unchanged.
			var missedParameters = new List<ISafetyParameter>(description.Parameters);
			foreach (IParameterValue parameterValue in parametersetDump.ParameterValues)
			{
				// Remove drops one matching entry per value, so a parameter listed twice in the
				// description needs two values; values unknown to the description are ignored.
				missedParameters.Remove(parameterValue.Parameter);
			}

			return missedParameters;
		}
		#endregion
	}
}
