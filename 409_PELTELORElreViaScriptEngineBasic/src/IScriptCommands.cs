namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System.Collections;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Scripting;



    /// <summary>
    /// This interface describes a command collection object
    /// </summary>
    [ReleasedInterface]
    public interface IScriptCommands : IEnumerable<IScriptCommand>
    {
        /// <summary>
        /// index operator by command tokens
        /// </summary>
        IScriptCommand this[params string[] tokens] { get; }

        /// <summary>
        /// index operator by guid
        /// </summary>
        IScriptCommand this[System.Guid guid] { get; }


    }

}
