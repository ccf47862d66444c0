namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// This interface is supported by all objects of kind Application.
    /// </summary>
    [ReleasedInterface]
    [Extends("All applications in a project", "3.5.2.0", new System.Type[] { typeof(IScriptObject) })]
    public interface IScriptApplication : IScriptApplicationMarker
    {
        /// <summary>
        /// Gets a value indicating whether this is the active application.
        /// </summary>
        bool is_active_application { get; }

        /// <summary>
        /// This method builds the application.
        /// </summary>
        void build();

        /// <summary>
        /// This method deletes the generated code of the application.
        /// </summary>
        void clean();

        /// <summary>
        /// This method generates code for the application.
        /// </summary>
        void generate_code();

        /// <summary>
        /// This method deletes the generated code and builds the application again.
        /// </summary>
        void rebuild();

        /// <summary>
        /// Create the boot application for this application.
        /// </summary>
        void create_boot_application(string output_filename);

    }
}
