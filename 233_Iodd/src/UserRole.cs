namespace Iodd
{
    /// <summary>
    /// enumeration for roles.
    /// </summary>
    public enum UserRole
    {
        /// <summary>
        /// Observer.
        /// </summary>
        Observer,

        /// <summary>
        /// Maintenance.
        /// </summary>
        Maintenance,

        /// <summary>
        /// Specialist.
        /// </summary>
        Specialist,

        /// <summary>
        /// The ixxx IO-Link overview's name for the role with full access to the device description's parameters.
        /// </summary>
        IodDesigner = Specialist,
        ServiceLevel = Specialist, // 307's i500 upload reads every parameter of the full menu
    }
}
