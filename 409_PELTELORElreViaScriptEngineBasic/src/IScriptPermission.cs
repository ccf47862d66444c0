using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.UserManagement;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// abstract interface for a permission used for checking any kind of access to something, including setting, and checking, of permissions on subpermissions by scripts
    /// </summary>
    [ReleasedInterface]
    public interface IScriptPermission
    {
        /// <summary>
        /// the GUID of this permission's type (e.g. IScriptPermissionTypes.objectaccess)
        /// </summary>
        Guid type { get; }

        /// <summary>
        /// check the current permission for write access
        /// </summary>
        /// <param name="silent">display an error message to the user if the current user has insufficient permissions</param>
        /// <returns>true if the current user has permission (or if no user management is available), else false</returns>
        bool check_permission(bool silent);

        /// <summary>
        /// check whether the given group would have permission to write
        /// </summary>
        /// <param name="group">the group to be checked</param>
        /// <returns>true if the given group would have permission to write, else false</returns>
        bool check_permission(IScriptGroup group);

        /// <summary>
        /// get the current permission state of a certain group
        /// </summary>
        PermissionState get_permission_state(IScriptGroup group, bool resolve_effective = true, bool resolve_inherited = false);

        /// <summary>
        /// set the state of this permission on a group
        /// </summary>
        void set_permission_state(IScriptGroup group, PermissionState state);

        /// <summary>
        /// check whether a given permission can be set on a group
        /// </summary>
        /// <param name="silent">display an error message if the permission cannot be set</param>
        /// <returns>true if the permission can be set, else false</returns>
        bool check_set_permission_state(IScriptGroup group, PermissionState state, bool silent = true);

    }
}
