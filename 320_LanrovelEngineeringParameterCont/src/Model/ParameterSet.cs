namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// The parameter set options.
    /// </summary>
    public enum ParameterSet
    {
        /// <summary>
        /// Specifies that all parameters should be returned that belongs to the complete parameter set of the device.
        /// </summary>
        Complete = 0,

        /// <summary>
        /// Specifies that all parameters should be returned that belongs to the secondary parameter set of the device, i.e. these parameters differ from the factory settings.
        /// </summary>
        DifferFactorySettings = 1
    }
}
