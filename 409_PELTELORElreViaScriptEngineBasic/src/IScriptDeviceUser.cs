namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Online;

    /// <summary>
    /// This interface describes a user object defined in the
    /// PLC user administration.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptDeviceUser
    {
        /// <summary>
        /// Flags for this device user
        /// </summary>
        DeviceUserManagementFlags flags { get; }

        /// <summary>
        /// Name property
        /// </summary>
        string name { get; set; }

        /// <summary>
        /// Method for setting the password of the user. This method
        /// will set the password_hash property to the calculated
        /// hash value of the password.
        /// </summary>
        void set_password(string password);

        /// <summary>
        /// property for reading and writing password hashes.
        /// The get property will return the calculated hash value for
        /// the set_password() method or the last password hash that has
        /// been written to this object. Only the hash will be written to
        /// the PLC's user management.
        /// The user's password itself will never be transferred to the PLC.
        /// </summary>
        string password_hash { get; set; }


    }
}
