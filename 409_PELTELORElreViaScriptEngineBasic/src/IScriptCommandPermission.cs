using System;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Scripting;

    /// <summary>
    /// This interface describes a permission through a command
    /// </summary>
    [ReleasedInterface]
    public interface IScriptCommandPermission : IScriptPermission
    {
        /// <summary>
        /// The command guid
        /// </summary>
        Guid command_guid { get; }

    }
}
