namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Online;

    /// <summary>
    /// This interface describes a user object defined in the
    /// PLC user administration.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptDeviceUser2 : IScriptDeviceUser
    {
        /// <summary>
        /// Method to set the flags of the device user.
        /// </summary>
        void set_user_flags(DeviceUserManagementFlags flags);
    }
}
