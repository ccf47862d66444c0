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
    }
}
