namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Online;

    /// <summary>
    /// This interface describes a group object defined in the
    /// PLC user administration.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptDeviceGroup
    {
        /// <summary>
        /// Flags for the device group
        /// </summary>
        DeviceUserManagementFlags flags { get; }

        /// <summary>
        /// Name property
        /// </summary>
        string name { get; set; }

        /// <summary>
        /// List of users contained in the group
        /// </summary>
        IList<string> user_members { get; }

        /// <summary>
        /// List of groups contained in the group
        /// </summary>
        IList<string> group_members { get; }

        /// <summary>
        /// Check if a circular reference would be created by adding new_group_member to the group
        /// </summary>
        bool check_cyclic_membership(string new_group_member);

    }
}
