using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality {
    /// <summary>
    /// Script object for an ioMappingContainer
    /// </summary>
    [ReleasedInterface]
    public interface IScriptIoVariableMapping {

        /// <summary>
        /// Read only Id of mapping
        /// </summary>
        long Id
        {
            // Id that stays the same while variable is changed.
            get;
        }

        /// <summary>
        /// variable to map to
        /// </summary>
        string variable { get; set; }

        /// <summary>
        /// the one that will be chosen when calling DefaultVariablemapping
        /// </summary>
        string default_variable { get; }

        /// <summary>
        /// if true a new variable can be choosen by name in 'variable' for mapping
        /// </summary>
        bool mapping_creates_variable { get; }

        /// <summary>
        /// if cheching this box does a variable exists to map it to and ist setted properly with 'variable'
        /// </summary>
        bool maps_to_existing_variable { get; }
    }
}
