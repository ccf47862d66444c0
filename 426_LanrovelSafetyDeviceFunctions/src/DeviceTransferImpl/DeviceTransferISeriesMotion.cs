namespace Lanrovel.Safety.DeviceFunctions.DeviceTransferImpl
{
    using System.Collections.Generic;
    using Lanrovel.Safety.Services;

    /// <summary>
    /// I-Series Motion trigger
    /// </summary>
    public class DeviceTransferISeriesMotion : DeviceTransferISeries
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceTransferISeriesMotion"/> class.
        /// </summary>
        /// <param name="parametermanager">Parameter manager</param>
        /// <param name="checksumcalulation">Checksumcalculation</param>
        /// <param name="parametersetmanager">Parameterset manager</param>
        /// <param name="devicecommunication">Device communication</param>
        /// <param name="descriptionmanager">The description manager.</param>
        /// <param name="commonSettings">The common settings.</param>
        /// <param name="firmwareVersion">The firmware version.</param>
        public DeviceTransferISeriesMotion(
            ISafetyParameterManager parametermanager,
            IChecksumCalculation checksumcalulation,
            IParametersetManager parametersetmanager,
            IDeviceCommunication devicecommunication,
            IDescriptionManager descriptionmanager,
            ICommonSettings commonSettings,
            IEnumerable<IDeviceFirmwareInfo> firmwareVersion)
            : base(parametermanager, checksumcalulation, parametersetmanager, devicecommunication, descriptionmanager, commonSettings, firmwareVersion)
        {
        }

        /// <inheritdoc />
        public override bool IsParametersetPersistent => false;

        /// <inheritdoc />
        public override bool HasSafetyAddressValidation => true;

        /// <inheritdoc />
        public override string Name => this.GetType().Name;

        /// <inheritdoc/>
        public override bool IsSavingParameterSetEnabled => false;
    }
}
