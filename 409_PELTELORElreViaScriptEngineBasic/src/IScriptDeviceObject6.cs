namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Gets or sets device specific properties.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.10.0")]
    public interface IScriptDeviceObject6 : IScriptDeviceObject5
    {
        /// <summary>
        /// Enables or disables variable access for device synchronized applications outside of iec-cycle borders.
        /// Defaults to True
        /// </summary>
        bool allow_symbolic_var_access_in_sync_with_iec_cycle { get; set; }

    }
}
