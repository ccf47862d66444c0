/*
 * Tells whether the edited device uses CIP Safety by asking the safety option description for a
 * strategy named "CipSafety". It keeps the dialog settings, one per runtime type, and builds the
 * configuration signature from the parameter set's checksum and the current time. Device functions
 * are passed to the injected strategy unchanged, and GetVerificationParameters also keeps the
 * strategy's answer in TunId.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Model.CipSafety;
using Lanrovel.Safety.Services;
using Lanrovel.Safety.Strategies;

namespace Lanrovel.Safety.CIPSafety
{
    /// <summary>
    /// CIP Safety of the edited device: whether its safety option speaks CIP Safety (the
    /// description names a strategy "CipSafety"), the settings the dialogs change, the safety
    /// configuration signature of the parameter set, and the device functions of its family's
    /// strategy.
    /// </summary>
    public class CipSafetyComponent : ICipSafety
    {
        private const string StrategyName = "CipSafety";
        /// <summary>
        /// Origin of the signature's millisecond count; the Text turns the count back into a time
        /// with this same value, so both parts of the signature agree.
        /// </summary>
        private static readonly DateTime SignatureEpoch = new DateTime(1972, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly IDescriptionManager descriptionManager;
        private readonly ISafetyParameterManager parameterManager;
        private readonly ICipSafetyStrategy strategy;
        /// <summary>
        /// Keyed by runtime type: UpdateCipSafetySetting stores under GetType() and
        /// CreateCipSafetySetting looks up typeof(T), so a subclass instance is found only when
        /// asked for by its own type.
        /// </summary>
        private readonly Dictionary<Type, ICipSafetySetting> settings = new Dictionary<Type, ICipSafetySetting>();

        public CipSafetyComponent(IDescriptionManager descriptionmanager, ISafetyParameterManager parametermanager, ICipSafetyStrategy strategy)
        {
            this.descriptionManager = descriptionmanager;
            this.parameterManager = parametermanager;
            this.strategy = strategy;
        }

        public bool IsCipSafety => descriptionManager.SafetyOptionDescription?.GetStrategy(StrategyName) != null;

        /// <summary>
        /// Gives the same answer as IsCipSafety: the safety bus counts as CIP Safety exactly when
        /// the device does.
        /// </summary>
        public bool IsSafetyBusCipSafety => IsCipSafety;

        /// <summary>
        /// Null until GetVerificationParameters runs; after that it holds whatever the strategy
        /// last returned, which is null for the I-series strategy.
        /// </summary>
        public TunId TunId { get; private set; }

        /// <summary>
        /// The setting of that kind as last updated, else a new one.
        /// </summary>
        public T CreateCipSafetySetting<T>()
            where T : ICipSafetySetting
            => settings.TryGetValue(typeof(T), out var setting) ? (T)setting : (T)Activator.CreateInstance(typeof(T));

        /// <summary>
        /// Replaces any earlier setting of the same runtime type, and a null setting throws on
        /// GetType(). Until a setting is stored, CreateCipSafetySetting returns a new instance
        /// built by the type's parameterless constructor.
        /// </summary>
        public void UpdateCipSafetySetting(ICipSafetySetting setting)
        {
            settings[setting.GetType()] = setting;
        }

        /// <summary>
        /// The parameter set's checksum and the time now.
        /// </summary>
        public SafetyConfigurationSignatureData GetSafetyConfigurationSignature()
        {
            // The cast to uint keeps only the low 32 bits of the checksum, so 0x1_0000_0005
            // becomes 5. With no parameter set the checksum is 0.
            var checksum = (uint)(parameterManager.HasParameterset ? parameterManager.ParametersetChecksum.Value : 0UL);
            // Whole milliseconds since the epoch; the cast drops the fraction.
            var time = (ulong)(DateTime.UtcNow - SignatureEpoch).TotalMilliseconds;
            // The result is ten bytes: the 4 checksum bytes, then the first 6 bytes of the time in
            // the machine's byte order, which on a little-endian machine are its low 48 bits.
            var data = BitConverter.GetBytes(checksum).Concat(BitConverter.GetBytes(time).Take(6)).ToArray();
            return new SafetyConfigurationSignatureData
            {
                Data = data,
                Text = string.Format(CultureInfo.InvariantCulture, "0x{0:X8} {1:yyyy-MM-dd HH:mm:ss.fff}", checksum, SignatureEpoch.AddMilliseconds(time))
            };
        }

        /// <summary>
        /// The assignment expression both returns the strategy's result and keeps it in TunId.
        /// </summary>
        public TunId GetVerificationParameters(object engineeringDevice) => TunId = strategy.GetVerificationParameters(engineeringDevice);

        public IVerificationParameters GetResetCipSafetyConnectionOwnershipVerificationParameters(object engineeringDevice) =>
            strategy.GetResetCipSafetyConnectionOwnershipVerificationParameters(engineeringDevice);

        public OperationResult StartResetCipSafetyConnectionOwnership(object engineeringDevice, Action cancelCallback) =>
            strategy.StartResetCipSafetyConnectionOwnership(engineeringDevice, cancelCallback);

        public OperationResult CancelResetCipSafetyConnectionOwnership(object engineeringDevice) =>
            strategy.CancelResetCipSafetyConnectionOwnership(engineeringDevice);

        public OperationResult ConfirmResetCipSafetyConnectionOwnership(object engineeringDevice, IVerificationParameters parameters) =>
            strategy.ConfirmResetCipSafetyConnectionOwnership(engineeringDevice, parameters);

        public OperationResult<bool> IsCipSafetyPasswordOnDevice(object engineeringDevice) => strategy.IsCipSafetyPasswordOnDevice(engineeringDevice);
    }
}

namespace Lanrovel.Safety.CIPSafety.Strategies.ISeriesDevices
{
    /// <summary>
    /// The I-series devices' CIP Safety functions. These devices answer no CIP Safety requests, so
    /// each device function fails with that reason and there are no verification parameters.
    /// </summary>
    public class CipSafetyStrategyISeriesDevices : ICipSafetyStrategy
    {
        private const string NotSupported = "The device does not support CIP Safety.";

        public TunId GetVerificationParameters(object engineeringDevice) => null;

        public IVerificationParameters GetResetCipSafetyConnectionOwnershipVerificationParameters(object engineeringDevice) => null;

        public OperationResult StartResetCipSafetyConnectionOwnership(object engineeringDevice, Action cancelCallback) => new OperationResult(false, NotSupported);

        public OperationResult CancelResetCipSafetyConnectionOwnership(object engineeringDevice) => new OperationResult(false, NotSupported);

        public OperationResult ConfirmResetCipSafetyConnectionOwnership(object engineeringDevice, IVerificationParameters parameters) => new OperationResult(false, NotSupported);

        public OperationResult<bool> IsCipSafetyPasswordOnDevice(object engineeringDevice) => new OperationResult<bool>(false, false, NotSupported);
    }
}
