namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// These event arguments passed to the Adding event of the Parameter Manager. Adding is triggered whenever
    /// parameters are added to the manager e.g. whenever a device is created or when a device form of an ASDefinition
    /// is activated.
    /// </summary>
    public class CancelParameterEventArgs : ParameterEventArgs
    {
        /// <summary>
        /// No device is stored here, so Device stays null and handlers cannot tell which device the
        /// parameter is being added to.
        /// </summary>
        public CancelParameterEventArgs(IParameter parameter)
            : base(parameter)
        {
        }

        /// <summary>
        /// The device is stored as object because it may be either a device or a device definition;
        /// handlers must type-check it before use.
        /// </summary>
        public CancelParameterEventArgs(IParameter parameter, object device)
            : base(parameter)
        {
            Device = device;
        }

        /// <summary>
        /// When set subsequently parameters for the specified device won't be added.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// The device to whom the parameter is added. This is either an <see cref="Lanrovel.Model.Device.IDevice"/>
        /// or an <see cref="Lanrovel.ASDefinition.Contracts.Model.IDeviceDefinition"/>.
        /// </summary>
        public object Device { get; private set; }
    }
}
