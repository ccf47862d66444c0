using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for <see cref="PELTELOR.ElreVia.Core.ObjectAccessPermission"/> for scripts
    /// </summary>
    [ReleasedInterface]
    public interface IScriptObjectPermission : IScriptPermission
    {
        /// <summary>
        /// check the current object permission for write access raising exceptions
        /// </summary>
        /// <returns>exception that would have been thrown by a failed check</returns>
        Exception check_permission_extended();

        /// <summary>
        /// the target object of this pemrission
        /// </summary>
        IExtendedObject<IScriptObject> target_object { get; }
        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ObjectAccess.InternalObjectAccessPermission.AccessKind"/>
        /// </summary>
        PELTELOR.ElreVia.Core.ObjectPermissionKind access_kind { get; }
    }
}
