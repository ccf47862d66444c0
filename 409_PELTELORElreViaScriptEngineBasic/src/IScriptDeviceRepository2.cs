namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Adds an import overload that selects a converter factory by Guid for converting the source
    /// file.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.10.0")]
    public interface IScriptDeviceRepository2 : IScriptDeviceRepository
    {
        /// <summary>
        /// Imports a device description using the appropriate importer.
        /// </summary>
        IDeviceId import_device(string path, IScriptRepositorySource source, Guid converter_factory_guid, bool save_device_cache = true);

    }
}
