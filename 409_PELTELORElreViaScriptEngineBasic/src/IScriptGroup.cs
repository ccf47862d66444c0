using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Wraps a PELTELOR.ElreVia.UserManagement.Group object
    /// </summary>
    [ReleasedInterface]
    public interface IScriptGroup : IScriptUserOrGroup
    {
        /// <summary>
        /// Back-reference to the owning list, used to reach the project and the user management.
        /// </summary>
        IScriptGroupList grouplist { get; }

        /// <summary>
        /// Adds a user or group to this group
        /// </summary>
        /// <param name="member">user or group to add</param>
        void add_member(IScriptUserOrGroup member);

        /// <summary>
        /// Removes a user or group from this group
        /// </summary>
        /// <param name="member">user or group to remove</param>
        void remove_member(IScriptUserOrGroup member);

        /// <summary>
        /// Tests whether a user or group belongs this group
        /// </summary>
        /// <param name="member">user or group to test</param>
        /// <returns> true if the user or group belongs to this group</returns>
        bool has_member(IScriptUserOrGroup member);

        /// <summary>
        /// Gets list of users of this group
        /// </summary>
        /// <param name="recursive">if this is true the member groups are resolved also</param>
        /// <returns>list of users</returns>
        IList<object> get_user_members(bool recursive);

        /// <summary>
        /// Gets list of groups of this group
        /// </summary>
        /// <returns>list of groups</returns>
        IList<object> get_group_members();

        /// <summary>
        /// The built-in group that stands for every user; treat it with care when renaming or
        /// removing.
        /// </summary>
        bool is_everyone_group
        {
            get;
        }
        /// <summary>
        /// The built-in owner group of the project, also reachable as owner_group on the list.
        /// </summary>
        bool is_owner_group
        {
            get;
        }
        /// <summary>
        /// Group names serve as lookup keys in the list's string indexer, so a new name changes
        /// lookups.
        /// </summary>
        void rename(string newname);

        /// <summary>
        /// Removes this group
        /// </summary>
        void remove();
    }
}
