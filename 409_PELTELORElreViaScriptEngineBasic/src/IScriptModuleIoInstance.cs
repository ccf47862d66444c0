using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable interface of an IO within a module instance.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleIoInstance : IScriptModuleIo
    {
        /// <summary>
        /// Sets a void mapping.
        /// </summary>
        void set_void_mapping();

        /// <summary>
        /// Sets a missing mapping.
        /// </summary>
        void set_missing_mapping();

        /// <summary>
        /// Maps the IO directly to another IO.
        /// </summary>
        void set_direct_mapping(IScriptModuleIoInstance other);

        /// <summary>
        /// Maps the IO to an IO channel.
        /// </summary>
        void set_io_channel_mapping(string channel);

        /// <summary>
        /// Maps the IO to an expression.
        /// </summary>
        void set_expression_mapping(string expression);
    }
}
