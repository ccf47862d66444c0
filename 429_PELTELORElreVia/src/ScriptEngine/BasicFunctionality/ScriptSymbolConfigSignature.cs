using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// A script object representation of <c ref="ISymbolConfigSignature"/>.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.10.0")]
    public interface IScriptSymbolConfigSignature
    {
        /// <summary>
        /// The signature shortened name
        /// </summary>
        string name { get; }

        /// <summary>
        /// The signature fully qualified name
        /// </summary>
        string full_qualified_name { get; }

        /// <summary>
        /// The signature's library ID
        /// </summary>
        string library_id { get; }

        /// <summary>
        /// The namespace path
        /// </summary>
        string[] namespace_path { get; }

        /// <summary>
        /// The containing variables.
        /// </summary>
        IScriptSymbolConfigVariableCollection variables { get; }
    }

    /// <summary>
    /// Access to scripting symbol config signatures
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.10.0")]
    public interface IScriptSymbolConfigSignatureCollection : System.Collections.Generic.IEnumerable<IScriptSymbolConfigSignature>
    {
        /// <summary>
        /// Max index
        /// </summary>
        int __len__();

        /// <summary>
        /// Access with index operator
        /// </summary>
        /// <param name="index">the index</param>
        IScriptSymbolConfigSignature this[int index] { get; }
        
        /// <summary>
        /// Access with index operator
        /// </summary>
        /// <param name="full_qualified_name">the fully qualified name</param>
        IScriptSymbolConfigSignature this[string full_qualified_name] { get; }

        /// <summary>
        /// Find signature by name ans library ID
        /// </summary>
        /// <param name="name">the signature name</param>
        /// <param name="library_id">optional parameter library ID</param>
        /// <returns>the signature found (could be null)</returns>
        IScriptSymbolConfigSignature find(string name, string library_id = null);
    }
}
