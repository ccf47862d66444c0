using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// A script object representation of a <c ref="ISymbolConfigVariable"/>.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.10.0")]
    public interface IScriptSymbolConfigVariable
    {
        /// <summary>
        /// The name of a symbol variable
        /// </summary>
        string name { get; }

        /// <summary>
        /// The type of a symbol variable as it would be referenced in the source code
        /// </summary>
        string type { get; }

        /// <summary>
        /// The comment of a symbol variable as it was defined in the source code
        /// </summary>
        string comment { get; }

        /// <summary>
        /// The configured setting of the variable's access bits
        /// </summary>
        SymbolAccess configured_access { get; set; }

        /// <summary>
        /// The maximal possible access bits depending on the symbol variable,
        /// its type and other symbol-related settings.
        /// </summary>
        SymbolAccess? maximal_access { get; }

        /// <summary>
        /// The access bits currently or basically effective (if configured_access is null)
        /// </summary>
        SymbolAccess effective_access { get; }


        /// <summary>
        /// Whether this config object or the underlying compiler object is the master for the variable's access rights
        /// </summary>
        bool? exported_via_attribute { get; }

        /// <summary>
        /// The basic value of the variable's access bits as defined by the attribute
        /// </summary>
        SymbolAccess? attribute_access { get; }


        /// <summary>
        /// Only set for complex types: the library ID for the complex type
        /// </summary>
        string type_library_id { get; }

        /// <summary>
        /// Only set for function blocks and POUs: the fully qualified base type.
        /// </summary>
        string full_qualified_base_type { get; }

        /// <summary>
        /// The name of the aliased type, if any
        /// </summary>
        string alias_type { get; }
    }

    /// <summary>
    /// Access to scripting symbol config variables
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.10.0")]
    public interface IScriptSymbolConfigVariableCollection : System.Collections.Generic.IEnumerable<IScriptSymbolConfigVariable>
    {
        /// <summary>
        /// Max index
        /// </summary>
        int __len__();

        /// <summary>
        /// Access with index operator
        /// </summary>
        /// <param name="index">the index</param>
        IScriptSymbolConfigVariable this[int index] { get; }

        /// <summary>
        /// Access with index operator
        /// </summary>
        /// <param name="name">the variable name</param>
        IScriptSymbolConfigVariable this[string name] { get; }
    }
}
