namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// All composer objects with modules (library manager or applicationcomposer)
    /// </summary>
    [ReleasedInterface]
    public interface IScriptApplicationComposerObjectMarker
    {
        /// <summary>
        /// Gets a value indicating whether the script object is an module instance
        /// </summary>
        bool is_module_instance_object { get; }

        /// <summary>
        /// Gets a value indicating whether the script object is an module reference
        /// </summary>
        bool is_module_reference_object { get; }


    }

    /// <summary>
    /// All composer objects with modules (library manager or applicationcomposer)
    /// </summary>
    [ReleasedInterface]
    public interface IScriptApplicationComposerObjectMarker2 : IScriptApplicationComposerObjectMarker
    {
        /// <summary>
        /// Gets a value indicating whether the script object is an module dekl object
        /// </summary>
        bool is_module_declaration_object { get; }


    }
}
