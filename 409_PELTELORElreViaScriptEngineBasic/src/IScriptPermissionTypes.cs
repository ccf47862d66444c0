/*
 * Holds permission type GUIDs. It can be enumerated as Guids, and four named properties expose
 * usermanagement, objectaccess, objectfactory and commandexecution.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections;
using System.Collections.Generic;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [ReleasedInterface]
    public interface IScriptPermissionTypes : IBaseObject<IScriptPermissionTypes>, IEquatable<IScriptPermissionTypes>, IEquatable<IExtendedObject<IScriptPermissionTypes>>, IEnumerable<Guid>
    {
        Guid usermanagement { get; }

        /// <summary>
        /// A value that IScriptPermission.type can hold.
        /// </summary>
        Guid objectaccess { get; }

        Guid objectfactory { get; }

        Guid commandexecution { get; }
    }
}
