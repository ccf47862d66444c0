using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Extension of the extended script object for explicit connector containters (e.g. bus devices).
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.8.0")]
    public interface IScriptExplicitConnectorObject2  : IScriptExplicitConnectorObject
    {
        /// <summary>
        /// Exports all IO mappings of this device or its child channels to the specified CSV file<br/>
        /// Will work only if the device is connected to a mapping CAA connecter.
        /// </summary>
        /// <param name="file_path">The path to export to</param>
        void export_io_mappings_as_csv(string file_path);

        /// <summary>
        /// Imports all IO mappings for this device or its child channels from the specified CSV file<br/>
        /// Will work only if the device is connected to a mapping CAA connecter.
        /// </summary>
        /// <param name="file_path">The path to import from</param>
        void import_io_mappings_from_csv(string file_path);
    }
}
