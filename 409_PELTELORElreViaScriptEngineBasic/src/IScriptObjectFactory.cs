using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// represents an object factory
    /// </summary>
    [ReleasedInterface]
    public interface IScriptObjectFactory
    {
        /// <summary>
        /// the internal GUID of this factory
        /// </summary>
        Guid guid { get; }
        /// <summary>
        /// the GUID of the object type(s) that this factory can create
        /// </summary>
        Guid object_type { get; }
        /// <summary>
        /// the GUID of the namespace under which this factory creates objects
        /// </summary>
        Guid object_namespace { get; }
        /// <summary>
        /// the name of this factory
        /// </summary>
        string name { get; }
        /// <summary>
        /// the description of this factory
        /// </summary>
        string description { get; }
    }
}
