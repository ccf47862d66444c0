namespace Lanrovel.Engineering.ApplicationData.Contracts.Model
{
    using System;

    /// <summary>
    /// Holds the possible parameter which are changeable before used.
    /// </summary>
    [Flags]
    public enum ParameterChangeTypes
    {
        /// <summary>
        /// Type cannot be changed.
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Motor and communication parameters can be changed.
        /// </summary>
        DuplicateReplacement = 0x01,

        /// <summary>
        /// Motor and communication parameters can be changed.
        /// </summary>
        MotorCommunication = 0x02
    }
}
