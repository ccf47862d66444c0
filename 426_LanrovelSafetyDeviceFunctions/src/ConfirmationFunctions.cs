namespace Lanrovel.Safety.DeviceFunctions
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Integration.Adapters;
    using Lanrovel.Safety.Model;
    using Services;

    /// <summary>
    /// Provides functionality necessary for the verification of a safe address, parameterset, or safe encoder.
    /// </summary>
    public class ConfirmationFunctions : IConfirmationFunctions
    {
        /// <summary>
        /// These keys are looked up in the safety option description of a device. Each names the
        /// entry whose Implementation selects a strategy, so renaming a key makes that confirmation
        /// unsupported for every device.
        /// </summary>
        private const string AddressVerificationStrategyName = "AddressVerification";
        private const string ParametersetReleaseStrategyName = "ParametersetRelease";
        private const string SafetyEncoderVerificationStrategyName = "SafetyEncoderVerification";
        private const string RestartAcknowledgeStrategyName = "RestartAcknowledge";
        private const string ResetErrorAcknowledgeStrategyName = "ResetErrorAcknowledge";

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmationFunctions"/> class.
        /// </summary>
        /// <param name="descriptionManager">An instance of the description manager that provides descriptions.</param>
        /// <param name="deviceCommunication">An instance of the <see cref="IDeviceCommunication"/> used for interaction with devices.</param>
        /// <param name="parameterManager">An instance of the <see cref="ISafetyParameterManager"/> used to summarize project safety parameters.</param>
        /// <param name="addressVerificationStrategies">An enumeration of strategies used for address verification.</param>
        /// <param name="parameterSetReleaseStrategies">An enumeration of strategies used for parameterset release.</param>
        /// <param name="safetyEncoderVerificationStrategies">An enumeration of strategies used for safety encoder verification.</param>
        /// <param name="restartAcknowledgeStrategies">An enumeration of strategies used for restart acknowledge.</param>
        /// <param name="resetErrorAcknowledgeStrategies">An enumeration of strategies used for reset error acknowledge.</param>
        public ConfirmationFunctions(
            IDescriptionManager descriptionManager,
            IDeviceCommunication deviceCommunication,
            ISafetyParameterManager parameterManager,
            IEnumerable<ConfirmationStrategies.IAddressConfirmationStrategy> addressVerificationStrategies,
            IEnumerable<ConfirmationStrategies.IParametersetReleaseStrategy> parameterSetReleaseStrategies,
            IEnumerable<ConfirmationStrategies.ISafetyEncoderConfirmationStrategy> safetyEncoderVerificationStrategies,
            IEnumerable<ConfirmationStrategies.IRestartAcknowledgeStrategy> restartAcknowledgeStrategies,
            IEnumerable<ConfirmationStrategies.IResetErrorAcknowledgeStrategy> resetErrorAcknowledgeStrategies)
        {
            // The strategy collections are stored as passed. Every lookup enumerates them again
            // with FirstOrDefault, so their content decides support for each call.
            DescriptionManager = descriptionManager;
            DeviceCommunication = deviceCommunication;
            ParameterManager = parameterManager;
            AddressVerificationStrategies = addressVerificationStrategies;
            ParameterSetReleaseStrategies = parameterSetReleaseStrategies;
            SafetyEncoderVerificationStrategies = safetyEncoderVerificationStrategies;
            RestartAcknowledgeStrategies = restartAcknowledgeStrategies;
            ResetErrorAcknowledgeStrategies = resetErrorAcknowledgeStrategies;
        }

        internal IDescriptionManager DescriptionManager { get; set; }

        internal IDeviceCommunication DeviceCommunication { get; set; }

        internal ISafetyParameterManager ParameterManager { get; }

        internal IEnumerable<ConfirmationStrategies.IAddressConfirmationStrategy> AddressVerificationStrategies { get; set; }

        internal IEnumerable<ConfirmationStrategies.IParametersetReleaseStrategy> ParameterSetReleaseStrategies { get; set; }

        internal IEnumerable<ConfirmationStrategies.ISafetyEncoderConfirmationStrategy> SafetyEncoderVerificationStrategies { get; set; }

        internal IEnumerable<ConfirmationStrategies.IRestartAcknowledgeStrategy> RestartAcknowledgeStrategies { get; set; }

        internal IEnumerable<ConfirmationStrategies.IResetErrorAcknowledgeStrategy> ResetErrorAcknowledgeStrategies { get; set; }

        /// <summary>
        /// Returns if the specified device supports the confirmation of a safe address.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <returns>Returns true if the safety option supports the address verification, false otherwise.</returns>
        public bool IsAddressConfirmationSupported(object engineeringDevice)
        {
            // Support means the device's option description lists an address verification entry
            // and a registered strategy has exactly that implementation name. No null check
            // happens here, so the device goes straight to the description manager.
            var strategy = GetAddressConfirmationStrategy(engineeringDevice);
            return (strategy != null);
        }

        /// <summary>
        /// Starts the safe address verification through a confirmation signal of the safety option at the specified device.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <param name="cancelCallback">The callback invoked in case the operation is cancelled.</param>
        /// <returns>The operation result object.</returns>
        public OperationResult StartSafetyAddressConfirmation(object engineeringDevice, Action cancelCallback)
        {
            // The argument check comes before the lookup, so a null device throws instead of being
            // reported as unsupported.
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            var strategy = GetAddressConfirmationStrategy(engineeringDevice);
            if (strategy == null)
            {
                return new OperationResult(false, Resource.AddressVerificationNotSupported);
            }

            // Starting, cancelling and confirming all resolve the strategy again. A later call can
            // therefore reach a different strategy if the option description changes in between.
            return strategy.StartConfirmation(engineeringDevice, cancelCallback);
        }

        /// <summary>
        /// Cancels the safe address verification previously started by the <see cref="StartSafetyAddressConfirmation"/> call.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <returns>The operation result object.</returns>
        public OperationResult CancelSafetyAddressConfirmation(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            var strategy = GetAddressConfirmationStrategy(engineeringDevice);
            if (strategy == null)
            {
                return new OperationResult(false, Resource.AddressVerificationNotSupported);
            }

            return strategy.CancelConfirmation(engineeringDevice);
        }

        /// <summary>
        /// Confirms the safety address with the provided address verification parameters.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <param name="parameters">The address verification parameters.</param>
        /// <returns>The operation result object.</returns>
        public OperationResult ConfirmSafetyAddress(object engineeringDevice, IConfirmationParameterValues parameters)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            // Input is checked first, then the connection, then support. A blank or
            // whitespace-only serial number or a missing address is reported as an argument
            // failure even when the device is offline or unsupported.
            if (string.IsNullOrWhiteSpace(parameters.SerialNumber) || !parameters.SafetyAddress.HasValue)
            {
                return new OperationResult(false, Resource.AddressVerificationArgumentFailure);
            }

            // Anything other than Online counts as offline. The strategy is only resolved once the
            // device is connected.
            if (this.DeviceCommunication.GetConnectionState(engineeringDevice) != ConnectionState.Online)
            {
                return new OperationResult(false, Resource.ErrorConnectionStateOffline);
            }

            var strategy = GetAddressConfirmationStrategy(engineeringDevice);

            if (strategy == null)
            {
                return new OperationResult(false, Resource.AddressVerificationNotSupported);
            }

            // Only the Confirm path passes the whole parameter object. The other confirmations
            // unpack serial number, address and axis type here.
            return strategy.Confirm(engineeringDevice, parameters);
        }

        /// <summary>
        /// Gets the initial address verification parameters that shall be displayed to the user.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <returns>An instance of <see cref="IConfirmationParameterValues"/> containing the initial values.</returns>
        public IConfirmationParameterValues GetAddressVerificationParameters(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }
            // An unsupported device still gets values for display rather than null. Here the
            // address stays empty and the project address is not used, unlike the encoder and
            // acknowledge cases.
            var strategy = GetAddressConfirmationStrategy(engineeringDevice);
            if (strategy == null)
            {
                // Strategy was not found, therefore no address and an empty serial number are used.
                return new ConfirmationParameterValues(string.Empty, null);
            }

            return strategy.GetConfirmationParameters(engineeringDevice);
        }

        /// <summary>
        /// Returns if the specified device supports the parameterset release confirmation.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <returns>Returns true if the safety option supports the parameterset release confirmation, false otherwise.</returns>
        public bool IsParameterSetConfirmationSupported(object engineeringDevice)
        {
            // Same rule as for the address: the option description must name a parameterset
            // release implementation that matches a registered strategy's name exactly, with case
            // counted.
            var strategy = GetParametersetReleaseStrategy(engineeringDevice);
            return (strategy != null);
        }

        /// <summary>
        /// Start the release of parameterset with the provided parameters.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <param name="cancelCallback">The callback invoked in case the operation is cancelled.</param>
        /// <returns>The operation result object.</returns>
        public OperationResult StartReleaseParameterset(object engineeringDevice, Action cancelCallback)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            var strategy = GetParametersetReleaseStrategy(engineeringDevice);
            if (strategy == null)
            {
                return new OperationResult(false, Resource.AddressVerificationNotSupported);
            }

            return strategy.StartReleaseParameterset(engineeringDevice, cancelCallback);
        }

        /// <summary>
        /// Cancels the parameterset release previously started by the <see cref="StartReleaseParameterset"/> call.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <returns>The operation result object.</returns>
        public OperationResult CancelReleaseParameterset(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            var strategy = GetParametersetReleaseStrategy(engineeringDevice);
            if (strategy == null)
            {
                return new OperationResult(false, Resource.AddressVerificationNotSupported);
            }

            return strategy.CancelReleaseParameterset(engineeringDevice);
        }

        /// <summary>
        /// Release the parameterset at the engineering device with the provided parameters.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <param name="parameters">The parameterset release parameters.</param>
        /// <returns>The operation result object.</returns>
        public OperationResult ReleaseParameterset(object engineeringDevice, IConfirmationParameterValues parameters)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            // Parameterset release needs a checksum instead of a safety address. A blank serial
            // number or a null checksum fails before any connection check.
            if (string.IsNullOrWhiteSpace(parameters.SerialNumber) || parameters.ParameterSetChecksum == null)
            {
                return new OperationResult(false, Resource.ParametersetReleaseArgumentFailure);
            }

            // The connection is checked before the strategy lookup, so an offline device reports
            // offline even if it has no release strategy.
            if (this.DeviceCommunication.GetConnectionState(engineeringDevice) != ConnectionState.Online)
            {
                return new OperationResult(false, Resource.ErrorConnectionStateOffline);
            }

            var strategy = GetParametersetReleaseStrategy(engineeringDevice);

            if (strategy == null)
            {
                return new OperationResult(false, Resource.ParametersetReleaseArgumentFailure);
            }

            // The checksum is passed unchanged. It has only been checked against null, not for
            // content.
            return strategy.ReleaseParameterset(engineeringDevice, 
                parameters.SerialNumber, 
                parameters.ParameterSetChecksum,
                parameters.AxisType);
        }

        /// <summary>
        /// Gets the initial parameterset release parameters that shall be displayed to the user.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <returns>An instance of <see cref="IConfirmationParameterValues"/> containing the initial values.</returns>
        public IConfirmationParameterValues GetParametersetReleaseParameters(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            // Unlike the other Get...Parameters methods, an unsupported device yields null here.
            // Callers must handle a null result.
            var strategy = GetParametersetReleaseStrategy(engineeringDevice);
            if (strategy == null)
            {
                return null;
            }

            // The values returned by the strategy are read straight away, so the strategy must not
            // return null.
            var parameterValues = strategy.GetParametersetReleaseParameters(engineeringDevice);

            // Convert parameter values to the inteface type as expected by the client.
            return new ConfirmationParameterValues(parameterValues.SerialNumber, parameterValues.ParameterSetChecksum, parameterValues.AxisType);
        }

        /// <summary>
        /// Returns if the specified device supports the safe encoder verification.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <returns>Returns true if the safety option supports the safe encoder verification, false otherwise.</returns>
        public bool IsSafetyEncoderConfirmationSupported(object engineeringDevice)
        {
            // Support requires a SafetyEncoderVerification entry whose implementation name matches
            // a registered encoder strategy exactly.
            var strategy = GetSafetyEncoderConfirmationStrategy(engineeringDevice);
            return (strategy != null);
        }

        /// <summary>
        /// Start the safety encoder verification at the specified device.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <param name="cancelCallback">The callback invoked in case the operation is cancelled.</param>
        /// <returns>The operation result object.</returns>
        public OperationResult StartSafetyEncoderConfirmation(object engineeringDevice, Action cancelCallback)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            var strategy = GetSafetyEncoderConfirmationStrategy(engineeringDevice);
            if (strategy == null)
            {
                return new OperationResult(false, Resource.AddressVerificationNotSupported);
            }

            return strategy.StartSafetyEncoderConfirmation(engineeringDevice, cancelCallback);
        }

        /// <summary>
        /// Cancels the safety encoder verification previously started by the <see cref="StartSafetyEncoderConfirmation"/> call.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <returns>The operation result object.</returns>
        public OperationResult CancelSafetyEncoderConfirmation(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            var strategy = GetSafetyEncoderConfirmationStrategy(engineeringDevice);
            if (strategy == null)
            {
                return new OperationResult(false, Resource.AddressVerificationNotSupported);
            }

            return strategy.CancelSafetyEncoderConfirmation(engineeringDevice);
        }

        /// <summary>
        /// Confirms the safety encoder with the provided safety encoder verification parameters.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <param name="parameters">The safety encoder verification parameters.</param>
        /// <returns>The operation result object.</returns>
        public OperationResult ConfirmSafetyEncoder(object engineeringDevice, IConfirmationParameterValues parameters)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            // The encoder confirmation uses the same input rule as the address: a non-blank serial
            // number and an address that has a value.
            if (string.IsNullOrWhiteSpace(parameters.SerialNumber) || !parameters.SafetyAddress.HasValue)
            {
                return new OperationResult(false, Resource.AddressVerificationArgumentFailure);
            }

            if (this.DeviceCommunication.GetConnectionState(engineeringDevice) != ConnectionState.Online)
            {
                return new OperationResult(false, Resource.ErrorConnectionStateOffline);
            }

            var strategy = GetSafetyEncoderConfirmationStrategy(engineeringDevice);

            if (strategy == null)
            {
                return new OperationResult(false, Resource.SafetyEncoderVerificationNotSupported);
            }

            // Reading Value is sound because the HasValue check above returns early when the
            // address is missing.
            return strategy.ConfirmSafetyEncoder(engineeringDevice, parameters.SerialNumber, parameters.SafetyAddress.Value, parameters.AxisType);
        }

        /// <summary>
        /// Gets the initial encoder verification parameters that shall be displayed to the user.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <returns>An instance of <see cref="IConfirmationParameterValues"/> containing the initial values.</returns>
        public IConfirmationParameterValues GetEncoderVerificationParameters(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }
            // When no encoder strategy matches, the display values fall back to the project safety
            // address. That address may itself be null if the project has no readable one.
            var strategy = GetSafetyEncoderConfirmationStrategy(engineeringDevice);
            if (strategy == null)
            {
                // Strategy was not found, therefore the project address shall be used and an empty serial number.
                var projectAddress = this.GetProjectSafetyAddress();
                return new ConfirmationParameterValues(string.Empty, projectAddress);
            }

            return strategy.GetEncoderConfirmationParameters(engineeringDevice);
        }

        /// <summary>
        /// Returns if the specified device supports the reset error acknowledge verification.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <returns>Returns true if the safety option supports the reset error acknowledge verification, false otherwise.</returns>
        public bool IsResetErrorAcknowledgeSupported(object engineeringDevice)
        {
            // Support requires a ResetErrorAcknowledge entry whose implementation name matches a
            // registered strategy exactly.
            var strategy = GetResetErrorAcknowledgeStrategy(engineeringDevice);
            return (strategy != null);
        }

        /// <summary>
        /// Start the reset error acknowledge verification at the specified device.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <param name="cancelCallback">The callback invoked in case the operation is cancelled.</param>
        /// <returns>The operation result object.</returns>
        public OperationResult StartResetErrorAcknowledge(object engineeringDevice, Action cancelCallback)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            var strategy = GetResetErrorAcknowledgeStrategy(engineeringDevice);
            if (strategy == null)
            {
                return new OperationResult(false, Resource.AddressVerificationNotSupported);
            }

            return strategy.StartResetErrorAcknowledge(engineeringDevice, cancelCallback);
        }

        /// <summary>
        /// Cancels the reset error acknowledge verification previously started by the <see cref="StartResetErrorAcknowledge"/> call.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <returns>The operation result object.</returns>
        public OperationResult CancelResetErrorAcknowledge(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            var strategy = GetResetErrorAcknowledgeStrategy(engineeringDevice);
            if (strategy == null)
            {
                return new OperationResult(false, Resource.AddressVerificationNotSupported);
            }

            return strategy.CancelResetErrorAcknowledge(engineeringDevice);
        }

        /// <summary>
        /// Confirms the reset error acknowledge with the provided reset error acknowledge verification parameters.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <param name="parameters">The reset error acknowledge verification parameters.</param>
        /// <returns>The operation result object.</returns>
        public OperationResult ConfirmResetErrorAcknowledge(object engineeringDevice, IConfirmationParameterValues parameters)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            // Reset error acknowledge needs the same serial number and address as address
            // verification. Failing input returns the address verification argument failure.
            if (string.IsNullOrWhiteSpace(parameters.SerialNumber) || !parameters.SafetyAddress.HasValue)
            {
                return new OperationResult(false, Resource.AddressVerificationArgumentFailure);
            }

            if (this.DeviceCommunication.GetConnectionState(engineeringDevice) != ConnectionState.Online)
            {
                return new OperationResult(false, Resource.ErrorConnectionStateOffline);
            }

            var strategy = GetResetErrorAcknowledgeStrategy(engineeringDevice);

            if (strategy == null)
            {
                return new OperationResult(false, Resource.ResetErrorAcknowledgeNotSupported);
            }

            // Reading Value is sound because the HasValue check above returns early when the
            // address is missing.
            return strategy.ConfirmResetErrorAcknowledge(engineeringDevice, parameters.SerialNumber, parameters.SafetyAddress.Value, parameters.AxisType);
        }

        /// <summary>
        /// Gets the initial reset error acknowledge verification parameters that shall be displayed to the user.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <returns>An instance of <see cref="IConfirmationParameterValues"/> containing the initial values.</returns>
        public IConfirmationParameterValues GetResetErrorAcknowledgeVerificationParameters(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }
            // As with the encoder, an unsupported device gets the project address and an empty
            // serial number as initial values.
            var strategy = GetResetErrorAcknowledgeStrategy(engineeringDevice);
            if (strategy == null)
            {
                // Strategy was not found, therefore the project address shall be used and an empty serial number.
                var projectAddress = this.GetProjectSafetyAddress();
                return new ConfirmationParameterValues(string.Empty, projectAddress);
            }

            return strategy.GetResetErrorAcknowledgeParameters(engineeringDevice);
        }

        /// <summary>
        /// Returns if the specified device supports the restart acknowledge verification.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <returns>Returns true if the safety option supports the restart acknowledge verification, false otherwise.</returns>
        public bool IsRestartAcknowledgeSupported(object engineeringDevice)
        {
            // Support requires a RestartAcknowledge entry whose implementation name matches a
            // registered strategy exactly.
            var strategy = GetRestartAcknowledgeStrategy(engineeringDevice);
            return (strategy != null);
        }

        /// <summary>
        /// Start the restart acknowledge verification at the specified device.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <param name="cancelCallback">The callback invoked in case the operation is cancelled.</param>
        /// <returns>The operation result object.</returns>
        public OperationResult StartRestartAcknowledge(object engineeringDevice, Action cancelCallback)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            var strategy = GetRestartAcknowledgeStrategy(engineeringDevice);
            if (strategy == null)
            {
                return new OperationResult(false, Resource.AddressVerificationNotSupported);
            }

            return strategy.StartRestartAcknowledge(engineeringDevice, cancelCallback);
        }

        /// <summary>
        /// Cancels the restart acknowledge verification previously started by the <see cref="StartRestartAcknowledge"/> call.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <returns>The operation result object.</returns>
        public OperationResult CancelRestartAcknowledge(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            var strategy = GetRestartAcknowledgeStrategy(engineeringDevice);
            if (strategy == null)
            {
                return new OperationResult(false, Resource.AddressVerificationNotSupported);
            }

            return strategy.CancelRestartAcknowledge(engineeringDevice);
        }

        /// <summary>
        /// Confirms the restart acknowledge with the provided restart acknowledge verification parameters.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <param name="parameters">The restart acknowledge verification parameters.</param>
        /// <returns>The operation result object.</returns>
        public OperationResult ConfirmRestartAcknowledge(object engineeringDevice, IConfirmationParameterValues parameters)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            // Restart acknowledge uses the same input rule: a non-blank serial number and an
            // address that has a value. Both are checked before the connection.
            if (string.IsNullOrWhiteSpace(parameters.SerialNumber) || !parameters.SafetyAddress.HasValue)
            {
                return new OperationResult(false, Resource.AddressVerificationArgumentFailure);
            }

            if (this.DeviceCommunication.GetConnectionState(engineeringDevice) != ConnectionState.Online)
            {
                return new OperationResult(false, Resource.ErrorConnectionStateOffline);
            }

            var strategy = GetRestartAcknowledgeStrategy(engineeringDevice);

            if (strategy == null)
            {
                return new OperationResult(false, Resource.RestartAcknowledgeNotSupported);
            }

            // Reading Value is sound because the HasValue check above returns early when the
            // address is missing.
            return strategy.ConfirmRestartAcknowledge(engineeringDevice, parameters.SerialNumber, parameters.SafetyAddress.Value, parameters.AxisType);
        }

        /// <summary>
        /// Gets the initial restart acknowledge verification parameters that shall be displayed to the user.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <returns>An instance of <see cref="IConfirmationParameterValues"/> containing the initial values.</returns>
        public IConfirmationParameterValues GetRestartAcknowledgeVerificationParameters(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }
            // When no restart strategy matches, the initial values use the project address, or
            // null if none can be read.
            var strategy = GetRestartAcknowledgeStrategy(engineeringDevice);
            if (strategy == null)
            {
                // Strategy was not found, therefore the project address shall be used and an empty serial number.
                var projectAddress = this.GetProjectSafetyAddress();
                return new ConfirmationParameterValues(string.Empty, projectAddress);
            }

            return strategy.GetRestartAcknowledgeParameters(engineeringDevice);
        }

        /// <summary>
        /// This returns null when there is no option description, no matching entry, or no
        /// registered strategy with that exact name. Callers treat null as "not supported". If
        /// several strategies share a name, the first one in the injected order wins.
        /// </summary>
        private ConfirmationStrategies.IRestartAcknowledgeStrategy GetRestartAcknowledgeStrategy(object engineeringDevice)
        {
            ConfirmationStrategies.IRestartAcknowledgeStrategy strategy = null;
            var optionDescription = this.DescriptionManager.GetSafetyOptionDescription(engineeringDevice);
            if (optionDescription != null)
            {
                var strategyDescription = optionDescription.GetStrategy(RestartAcknowledgeStrategyName);
                if (strategyDescription != null)
                {
                    // The comparison is ordinal and case-sensitive. An implementation named
                    // "restartack" does not match a strategy named "RestartAck".
                    strategy = this.RestartAcknowledgeStrategies.FirstOrDefault(ts =>
                        strategyDescription.Implementation.Equals(ts.Name, System.StringComparison.Ordinal));
                }
            }

            return strategy;
        }

        /// <summary>
        /// This resolves in the same way as the restart lookup: null means unsupported, and the
        /// first name match in injected order wins.
        /// </summary>
        private ConfirmationStrategies.IResetErrorAcknowledgeStrategy GetResetErrorAcknowledgeStrategy(object engineeringDevice)
        {
            ConfirmationStrategies.IResetErrorAcknowledgeStrategy strategy = null;
            var optionDescription = this.DescriptionManager.GetSafetyOptionDescription(engineeringDevice);
            if (optionDescription != null)
            {
                var strategyDescription = optionDescription.GetStrategy(ResetErrorAcknowledgeStrategyName);
                if (strategyDescription != null)
                {
                    strategy = this.ResetErrorAcknowledgeStrategies.FirstOrDefault(ts =>
                        strategyDescription.Implementation.Equals(ts.Name, System.StringComparison.Ordinal));
                }
            }

            return strategy;
        }

        /// <summary>
        /// This resolves in the same way as the other lookups. A null result makes every
        /// parameterset release call report unsupported or an argument failure.
        /// </summary>
        private ConfirmationStrategies.IParametersetReleaseStrategy GetParametersetReleaseStrategy(object engineeringDevice)
        {
            ConfirmationStrategies.IParametersetReleaseStrategy strategy = null;
            var optionDescription = this.DescriptionManager.GetSafetyOptionDescription(engineeringDevice);
            if (optionDescription != null)
            {
                var strategyDescription = optionDescription.GetStrategy(ParametersetReleaseStrategyName);
                if (strategyDescription != null)
                {
                    strategy = this.ParameterSetReleaseStrategies.FirstOrDefault(ts =>
                        strategyDescription.Implementation.Equals(ts.Name, System.StringComparison.Ordinal));
                }
            }

            return strategy;
        }

        /// <summary>
        /// This resolves in the same way as the other lookups, keyed by the address verification
        /// entry.
        /// </summary>
        private ConfirmationStrategies.IAddressConfirmationStrategy GetAddressConfirmationStrategy(object engineeringDevice)
        {
            ConfirmationStrategies.IAddressConfirmationStrategy strategy = null;
            var optionDescription = this.DescriptionManager.GetSafetyOptionDescription(engineeringDevice);
            if (optionDescription != null)
            {
                var strategyDescription = optionDescription.GetStrategy(AddressVerificationStrategyName);
                if (strategyDescription != null)
                {
                    strategy = this.AddressVerificationStrategies.FirstOrDefault(ts =>
                                                                                     strategyDescription.Implementation.Equals(ts.Name, StringComparison.Ordinal));
                }
            }

            return strategy;
        }

        /// <summary>
        /// This resolves in the same way as the other lookups, keyed by the safety encoder
        /// verification entry.
        /// </summary>
        private ConfirmationStrategies.ISafetyEncoderConfirmationStrategy GetSafetyEncoderConfirmationStrategy(object engineeringDevice)
        {
            ConfirmationStrategies.ISafetyEncoderConfirmationStrategy strategy = null;
            var optionDescription = this.DescriptionManager.GetSafetyOptionDescription(engineeringDevice);
            if (optionDescription != null)
            {
                var strategyDescription = optionDescription.GetStrategy(SafetyEncoderVerificationStrategyName);
                if (strategyDescription != null)
                {
                    strategy = this.SafetyEncoderVerificationStrategies.FirstOrDefault(ts =>
                                                                                     strategyDescription.Implementation.Equals(ts.Name, StringComparison.Ordinal));
                }
            }

            return strategy;
        }

        /// <summary>
        /// This reads the project's safety address from the summarized safety parameters. It
        /// returns null when there are no parameter values, no parameter with the identifier, or a
        /// value that does not convert to a 16-bit unsigned number.
        /// </summary>
        private ushort? GetProjectSafetyAddress()
        {
            if (this.ParameterManager.ParameterValues == null)
            {
                return null;
            }

            IParameterValue safetyAddress = null;
            foreach (var param in this.ParameterManager.ParameterValues)
            {
                // The identifier is rebuilt on every pass and always comes out as "C15111". It is
                // compared ignoring case, so a parameter id of "c15111" matches too.
                var typesafeAddressIdentifier = string.Format(CultureInfo.InvariantCulture, "C{0}", 15111);
                // The loop does not stop at a match. If more than one parameter has this id, the
                // last one in enumeration order is used.
                if (param.Parameter.Id.Equals(typesafeAddressIdentifier, StringComparison.OrdinalIgnoreCase))
                {
                    safetyAddress = param;
                }
            }

            if (safetyAddress != null)
            {
                try
                {
                    // Conversion uses the invariant culture and accepts only 0 to 65535. For
                    // example, "12" gives 12, while "70000", "-1" or "abc" throw and end up as
                    // null below. A null Value converts to 0 rather than failing.
                    var safetyAddressValue = Convert.ToUInt16(safetyAddress.Value, CultureInfo.InvariantCulture);
                    return safetyAddressValue;
                }
                catch
                {
                    // Every conversion failure maps to "no project address", so callers see the
                    // same null as when the parameter is absent.
                    return null;
                }
            }

            return null;
        }
   }
}
