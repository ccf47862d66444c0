using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// represents the collection of object factories, and enables access object factories
    /// </summary>
    [ReleasedInterface]
    public interface IScriptObjectFactories : IEnumerable<IScriptObjectFactory>
    {
        /// <summary>
        /// return the instance with a given <c>guid</c>
        /// </summary>
        /// <param name="factory_guid">the GUID of the target factory</param>
        /// <returns>the factory with <c>guid == factory_guid</c></returns>
        IScriptObjectFactory this[Guid factory_guid] { get; }

        /// <summary>
        /// return all factories for objects which have the given <c>typeguid</c>
        /// </summary>
        /// <param name="typeguid">the target type GUID</param>
        /// <returns>all instances i with <c>i.object_type == typeguid</c></returns>
        IEnumerable<IScriptObjectFactory> search_factories_for(Guid typeguid);
    }
}
