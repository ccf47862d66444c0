using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality {
    /// <summary>
    /// Script object for an ioMapping with write access
    /// </summary>
    [ReleasedInterface]
    public interface IScriptIoMapping : IScriptIoVariableMapping
    {
        /// <summary>
        /// if false a manual address is used
        /// </summary>
        bool automatic_iec_address { get; set; }

        /// <summary>
        /// manual address
        /// </summary>
        string manual_iec_address { get; set; }
    }
}
