/*
 * Gives one entry point for safety firmware confirmation and forwards each call to a strategy
 * chosen per device. The strategy is found by asking the description manager for the device's
 * safety option description and taking its FirmwareDownload entry. That entry's Implementation is
 * then matched against the injected strategies' names; no match means confirmation is unsupported.
 * All public calls except the support check reject a null device. Status, start and confirm also
 * need an online connection first, and a successful confirmation raises FirmwareStatusChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Safety.DeviceFunctions.ConfirmationStrategies;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;

namespace Lanrovel.Safety.DeviceFunctions
{
	public class SafetyFirmwareConfirmation : ISafetyFirmwareConfirmation
	{
		private const string FirmwareDownloadStrategyName = @"FirmwareDownload";

		private readonly IDescriptionManager descriptionManager;
		private readonly IDeviceCommunication deviceCommunication;
		/// <summary>
		/// Injected candidates; only the first one whose Name matches the device description is
		/// ever used.
		/// </summary>
		private readonly IEnumerable<ISafetyFirmwareConfirmationStrategy> safetyFirmwareConfirmationStrategies;

		public SafetyFirmwareConfirmation(
			IDescriptionManager descriptionManager,
			IDeviceCommunication deviceCommunication,
			IEnumerable<ISafetyFirmwareConfirmationStrategy> safetyFirmwareConfirmationStrategies)
		{
			this.descriptionManager = descriptionManager;
			this.deviceCommunication = deviceCommunication;
			this.safetyFirmwareConfirmationStrategies = safetyFirmwareConfirmationStrategies;
		}

		public OperationResult<FirmwareStatus> GetFirmwareStatus(object engineeringDevice)
		{
			if (engineeringDevice == null)
			{
				throw new ArgumentNullException(nameof(engineeringDevice));
			}

			// Uses the overall ConnectionState, whereas ConfirmSafetyFirmware asks for the
			// connection state of the given device.
			if (this.deviceCommunication.ConnectionState != ConnectionState.Online)
			{
				// Offline and unsupported devices both give a failed result with a default status,
				// not an exception.
				return new OperationResult<FirmwareStatus>(false, default(FirmwareStatus), Resource.ErrorConnectionStateOffline);
			}

			var selectedSfc = this.GetFirmwareConfirmationStrategy(engineeringDevice);
			if (selectedSfc != null)
			{
				return selectedSfc.GetFirmwareStatus(engineeringDevice);
			}

			// Confirmation is not supported
			return new OperationResult<FirmwareStatus>(false, default(FirmwareStatus), Resource.SafetyFirmwareConfirmationNotSupported);
		}

		public bool IsSafetyFirmwareConfirmationSupported(object engineeringDevice)
		{
			// Unlike the other public members there is no null check here; a null device goes
			// straight to the description manager.
			return this.GetFirmwareConfirmationStrategy(engineeringDevice) != null;
		}

		public OperationResult StartSafetyFirmwareConfirmation(object engineeringDevice, Action cancelCallback)
		{
			if (engineeringDevice == null)
			{
				throw new ArgumentNullException(nameof(engineeringDevice));
			}

			if (this.deviceCommunication.ConnectionState != ConnectionState.Online)
			{
				return new OperationResult(false, Resource.ErrorConnectionStateOffline);
			}

			var selectedSfc = this.GetFirmwareConfirmationStrategy(engineeringDevice);
			if (selectedSfc != null)
			{
				// cancelCallback is passed on unchanged; this class never invokes it itself.
				return selectedSfc.StartConfirmation(engineeringDevice, cancelCallback);
			}

			// Confirmation is not supported
			return new OperationResult(false, Resource.SafetyFirmwareConfirmationNotSupported);
		}

		/// <summary>
		/// No connection check here, so a cancel is forwarded to the strategy even when offline.
		/// </summary>
		public OperationResult CancelSafetyFirmwareConfirmation(object engineeringDevice)
		{
			if (engineeringDevice == null)
			{
				throw new ArgumentNullException(nameof(engineeringDevice));
			}

			var selectedSfc = this.GetFirmwareConfirmationStrategy(engineeringDevice);
			if (selectedSfc != null)
			{
				return selectedSfc.CancelConfirmation(engineeringDevice);
			}

			// Confirmation is not supported
			return new OperationResult(false, Resource.SafetyFirmwareConfirmationNotSupported);
		}

		public OperationResult ConfirmSafetyFirmware(object engineeringDevice, IConfirmationParameterValues parameters)
		{
			if (engineeringDevice == null)
			{
				throw new ArgumentNullException(nameof(engineeringDevice));
			}

			if (parameters == null)
			{
				throw new ArgumentNullException(nameof(parameters));
			}

			// These argument checks run before the connection check and strategy lookup, so
			// incomplete parameters fail first; a blank serial number or missing address gives a
			// failed result, not an exception.
			if (string.IsNullOrWhiteSpace(parameters.SerialNumber) || !parameters.SafetyAddress.HasValue)
			{
				return new OperationResult(false, Resource.AddressVerificationArgumentFailure);
			}

			// Checks the connection state of this particular device rather than the overall one.
			if (this.deviceCommunication.GetConnectionState(engineeringDevice) != ConnectionState.Online)
			{
				return new OperationResult(false, Resource.ErrorConnectionStateOffline);
			}

			var selectedSfc = this.GetFirmwareConfirmationStrategy(engineeringDevice);
			if (selectedSfc == null)
			{
				return new OperationResult(false, Resource.SafetyFirmwareConfirmationNotSupported);
			}

			var result = selectedSfc.Confirm(engineeringDevice, parameters);
			// A failed confirmation leaves subscribers unnotified.
			if (result.Success)
			{
				// raise the FirmwareStatusChanged event only on success
				this.OnFirmwareStatusChanged();
			}

			return result;
		}

		/// <summary>
		/// called if firmware confirmation status changed
		/// </summary>
		public event EventHandler FirmwareStatusChanged;

		/// <summary>
		/// Returns the current set fw conf parameter values for the engineering device
		/// </summary>
		/// <param name="engineeringDevice">the object that represents the engineering device, e.g. IDevice</param>
		/// <returns>Safety firmware confirmation parameters</returns>
		public IConfirmationParameterValues GetSafetyFirmwareConfirmationParameters(object engineeringDevice)
		{
			if (engineeringDevice == null)
			{
				throw new ArgumentNullException(nameof(engineeringDevice));
			}

			var selectedSfc = this.GetFirmwareConfirmationStrategy(engineeringDevice);
			if (selectedSfc != null)
			{
				return selectedSfc.GetConfirmationParameters(engineeringDevice);
			}

			// Confirmation is not supported
			IConfirmationParameterValues noneResult = new ConfirmationParameterValues(string.Empty, null);
			return noneResult;
		}

		private ISafetyFirmwareConfirmationStrategy GetFirmwareConfirmationStrategy(object engineeringDevice)
		{
			ISafetyFirmwareConfirmationStrategy selectedSfc = null;

			// SafetyOptionDescription
			var safetyOptionDescription = this.descriptionManager.GetSafetyOptionDescription(engineeringDevice) as ISafetyOptionDescription;
			if (safetyOptionDescription != null)
			{
				// Only the strategy entry named FirmwareDownload decides which confirmation
				// implementation applies.
				ISafetyOptionStrategy firmwareDownloadStrategyDescription = safetyOptionDescription.GetStrategy(FirmwareDownloadStrategyName);
				if (firmwareDownloadStrategyDescription != null)
				{
					// The match is ordinal and so case-sensitive; if several strategies share a
					// name, the first in enumeration order wins.
					selectedSfc = this.safetyFirmwareConfirmationStrategies.FirstOrDefault(ts => firmwareDownloadStrategyDescription.Implementation.Equals(ts.Name, StringComparison.Ordinal));
				}
			}

			return selectedSfc;
		}

		/// <summary>
		/// Virtual so derived classes can change how the event is raised; with no subscribers the
		/// null-conditional call does nothing.
		/// </summary>
		protected virtual void OnFirmwareStatusChanged()
		{
			this.FirmwareStatusChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
