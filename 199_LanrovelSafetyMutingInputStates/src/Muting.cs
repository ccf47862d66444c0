using System;
using System.Linq;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using Lanrovel.Safety.Strategies;

namespace Lanrovel.Safety.MutingInputStates
{
    /// <summary>
    /// This class checks if a device allows muting and, if so, provides its functionality.
    /// </summary>
    public class Muting : IMuting
    {
        internal IDescriptionManager DescriptionManager { get; set; }
        internal IMutingManager MutingManager { get; set; }
        IMutingStrategy mutingStrategy;

        /// <summary>
        /// Gets the strategy that handles the current device, or null if not available.
        /// </summary>
        private IMutingStrategy MutingStrategy
        {
            get
            {
                // The strategy is resolved once and then cached, so later changes to the safety
                // option description do not select another strategy. While no strategy matches,
                // the lookup runs again on every access.
                if (MutingManager != null && DescriptionManager != null && mutingStrategy == null)
                {
                    mutingStrategy = MutingManager.GetMutingStrategy(DescriptionManager.SafetyOptionDescription);
                }

                return mutingStrategy;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Muting"/> class.
        /// </summary>
        /// <param name="descriptionmanager">The description manager instance.</param>
        /// <param name="mutingmanager">The muting manager instance.</param>
        public Muting(IDescriptionManager descriptionmanager, IMutingManager mutingmanager)
        {
            // Either manager may be null. The strategy lookup is then skipped and
            // IsMutingSupported stays false.
            DescriptionManager = descriptionmanager;
            MutingManager = mutingmanager;
        }

        /// <summary>
        /// Gets a value indicating whether the device supports muting process or not.
        /// </summary>        
        public bool IsMutingSupported => MutingStrategy != null;

        /// <summary>
        /// Prepares and allows starting the muting process.
        /// </summary>
        /// <returns>The operation result.</returns>
        public OperationResult PrepareMuting()
        {
            // Requires a matching strategy, so check IsMutingSupported first. Only GetMutingState
            // and ReadMutingState handle a missing strategy themselves.
            return MutingStrategy.PrepareMuting();
        }

        /// <summary>
        /// Starts the muting process.
        /// </summary>
        /// <returns> The operation result of entire Start muting process.</returns>
        public OperationResult StartMuting()
        {
            return MutingStrategy.StartMuting();
        }

        /// <summary>
        /// Stops the muting process.
        /// </summary>
        /// <returns>The operation result.</returns>
        public OperationResult StopMuting()
        {
            return MutingStrategy.StopMuting();
        }

        /// <summary>
        /// Resetting the muting error acknowledge.
        /// </summary>
        public void ResetErrorAcknowledge()
        {
            MutingStrategy.ResetErrorAcknowledge();
        }

        /// <summary>
        /// This method is to be used on the iSeries device to restart it after the settings have been written.
        /// When restarting, there should be no acknowledges to the device pending.
        /// </summary>
        public void RestartAcknowledge()
        {
            MutingStrategy.RestartAcknowledge();
        }

        /// <summary>
        /// Stops the Prepare Muting Command.
        /// </summary>
        /// <returns>The operation result.</returns>
        public OperationResult StopPrepareMutingCommand()
        {
            return MutingStrategy.StopPrepareMutingCommand();
        }

        /// <summary>
        /// Gets the muting password hash.
        /// </summary>
        /// <param name="isStoredOnDevice">If true the muting password hash on device is retrieved, otherwise the muting password hash on description is retrieved.</param>
        /// <returns>The operation result.</returns>
        public OperationResult<uint> GetMutingPasswordHash(bool isStoredOnDevice)
        {
            return MutingStrategy.GetMutingPasswordHash(isStoredOnDevice);
        }

        /// <summary>
        /// Sets the muting password in parameter set and marks the device as out of sync.
        /// The change gets not effective, unless a download is executed.
        /// </summary>
        /// <param name="password">The new muting password.</param>
        /// <returns>The operation result.</returns>
        public OperationResult SetMutingPassword(string password)
        {
            // An empty password is rejected with ArgumentNullException too, before the strategy is
            // involved.
            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException(nameof(password));
            }

            return MutingStrategy.SetMutingPassword(password);
        }

        /// <summary>
        /// Verify the stored Muting Password with the password that is passed from the "Verify password" method.
        /// </summary>
        /// <param name="password">The password that has to be verified.</param>
        /// <param name="isStoredOnDevice">True if the parameter value is read from device, False if read from parameter set.</param>
        /// <returns>The operation result.</returns>
        public OperationResult VerifyMutingPassword(string password, bool isStoredOnDevice)
        {
            // Empty passwords are rejected the same way as in SetMutingPassword.
            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException(nameof(password));
            }

            return MutingStrategy.VerifyMutingPassword(password, isStoredOnDevice);
        }

        /// <summary>
        /// Gets the current muting state.
        /// </summary>
        /// <returns>The operation result.</returns>
        public OperationResult<MutingState> GetMutingState()
        {
            // Without a strategy the device is reported as Inactive with a successful result, so
            // callers that poll need not check IsMutingSupported first.
            return MutingStrategy != null ? MutingStrategy.GetMutingState() : new OperationResult<MutingState>(true, MutingState.Inactive);
        }

        /// <summary>
        /// Gets the current muting state from the device.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <returns>The operation result.</returns>
        public OperationResult<MutingState> ReadMutingState(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            // Same Inactive fallback as GetMutingState. The null check on the device runs first,
            // so a null device throws even when muting is unsupported.
            return MutingStrategy != null ? MutingStrategy.ReadMutingState(engineeringDevice) : new OperationResult<MutingState>(true, MutingState.Inactive);
        }

        /// <summary>
        /// Gets the remaining time for the current muting process.
        /// This method returns a valid result only after muting has started.
        /// </summary>
        /// <returns>The operation result.</returns>
        public OperationResult<TimeSpan> GetRemainingTime()
        {
            // Like the other pass-through members, this requires a strategy to be available.
            return MutingStrategy.GetRemainingTime();
        }

        /// <summary>
        /// Gets the identification parameters of the engineering device.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <returns>The operation result.</returns>
        public OperationResult<IIdentificationParameters> GetIdentificationParameters(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            // The null check runs before the strategy is used, so a null device throws
            // ArgumentNullException whether or not a strategy exists.
            return MutingStrategy.GetIdentificationParameters(engineeringDevice);
        }

        /// <summary>
        /// Closes this instance and frees up the resources.
        /// </summary>
        public void Close()
        {
            MutingStrategy.Close();
        }
    }
}
