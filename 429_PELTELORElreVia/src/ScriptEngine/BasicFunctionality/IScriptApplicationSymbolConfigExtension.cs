using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// A script object representation of a <c ref="IScriptObject"/> which provides the possibility
    /// for the creation of symbol config objects in an application object. This is typically the
    /// only way in scripting to create symbol configuration objects.
    /// </summary>
    [Extends("Applications which may contain a symbol config", "3.5.10.0", typeof(IScriptObject))]
    [SuppressMessage("Microsoft.Interoperability", "CA1408:DoNotUseAutoDualClassInterfaceType", Justification = "All members of interface are Get-Properties")]
    [ReleasedInterface]
    public interface IScriptApplicationSymbolConfigExtension
    {
        /// <summary>
        /// Create a new empty symbol config object
        /// </summary>
        /// <param name="export_comments_to_xml">Additional setting, but mandatory parameter</param>
        /// <param name="support_opc_ua">Additional setting, but mandatory parameter</param>
        /// <param name="client_side_layout_calculator">The client-side layout calculator to use</param>
        /// <returns>The new symbol config object</returns>
        IExtendedObject<IScriptObject> create_symbol_config(bool export_comments_to_xml, bool support_opc_ua, Guid client_side_layout_calculator);
    }
}
