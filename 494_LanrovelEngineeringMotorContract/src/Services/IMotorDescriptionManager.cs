/*
 * Declares the manager of motor description indexes. Its two parameterless void loaders can only
 * act through side effects, read back through the getter-only index properties.
 * GetMotorDescription turns an index entry, such as one returned by SearchLanrovelMotor, into a
 * full description. The index extension can be replaced through a setter method while a default
 * stays readable.
 */
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Motor.Contracts.Model;

namespace Lanrovel.Engineering.Motor.Contracts.Services
{
    [Service]
    public interface IMotorDescriptionManager
    {
        #region methods

        void LoadDescriptionIndex();

        void LoadUserDescriptionIndex();

        IMotorDescriptionIndex MotorDescriptionIndex { get; }

        IMotorDescriptionIndex UserMotorDescriptionIndex { get; }

        IMotorDescription GetMotorDescription(IMotorDescriptionIndexEntry motorDescriptionIndexEntry);

        void SetMotorIndexExtension(IMotorIndexExtension extension);

        IMotorIndexExtension DefaultMotorIndexExtension { get; }

        IList<IMotorDescriptionIndexEntry> SearchLanrovelMotor(int c86Code, SupplyVoltage supplyVoltage);

        /// <summary>
        /// Voltage and frequency are uint here, so negative values cannot be passed.
        /// </summary>
        IList<IMotorDescriptionIndexEntry> SearchLanrovelMotor(
            int c86Code,
            uint voltage,
            uint frequency,
            CircuitConfiguration circuitConfiguration);

        #endregion
    }
}
