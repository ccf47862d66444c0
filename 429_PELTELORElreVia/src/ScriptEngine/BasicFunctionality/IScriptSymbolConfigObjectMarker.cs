using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Tag interface to be used with Object.adapter
    /// </summary>
    [Extends("All objects in a project", "3.5.10.0", typeof(IScriptObject))]
    [SuppressMessage("Microsoft.Interoperability", "CA1408:DoNotUseAutoDualClassInterfaceType")]
    [ReleasedInterface]
    public interface IScriptSymbolConfigObjectMarker
    {
        /// <summary>
        /// Returns always true, needed for adapter
        /// </summary>
        bool is_symbol_config { get; }
    }
}
