namespace Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Plugin
{
    /// <summary>
    /// The special fieldbus behaviour of a controller, as its device description's custom item
    /// c5xx7xxSpecialBehavior gives it (see CompilerChecks.GetSpecialFieldBusAddedBehaviour).
    /// </summary>
    class SpecialControllerBehaviour
    {
        /// <summary>
        /// True where the controller allows no Profinet device beside an EtherCAT device and limits
        /// the EtherCAT process data; off unless the description activates it.
        /// </summary>
        public bool IsActivated { get; set; }

        /// <summary>
        /// The largest size in bytes of the process variables below the EtherCAT device; without a
        /// value in the description there is no limit.
        /// </summary>
        public int MaxSizePdoLengthEtherCatDevice { get; set; } = int.MaxValue;
    }
}
