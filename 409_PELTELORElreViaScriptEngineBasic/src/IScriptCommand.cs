using System;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// This interface describes a command in the command manager
    /// </summary>
    [ReleasedInterface]
    public interface IScriptCommand
    {
        /// <summary>
        /// The command name
        /// </summary>
        string name { get; }

        /// <summary>
        /// The translated command description
        /// </summary>
        string description { get; }

        /// <summary>
        /// The command tokens including the command name (which is the last one).
        /// </summary>
        string[] tokens { get; }

        /// <summary>
        /// The command guid
        /// </summary>
        Guid guid { get; }

    }
}
