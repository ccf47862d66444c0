/*
 * Lets an application create a symbol configuration object and returns it as a generic script
 * object.
 */
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System;
    using PELTELOR.ElreVia.Core.Components;

    [ReleasedInterface]
    [Extends("Applications which may contain a symbol config", "3.5.10.0", new System.Type[] { typeof(IScriptObject) })]
    public interface IScriptApplicationSymbolConfigExtension
    {
        // All three settings are required, and the Guid has the same type as
        // IScriptClientSideLayoutCalculatorDescription.type_guid.
        IExtendedObject<IScriptObject> create_symbol_config(bool export_comments_to_xml, bool support_opc_ua, Guid client_side_layout_calculator);
    }
}
