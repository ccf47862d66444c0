namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Interface to find and add device description files from the current profile
    /// </summary>
    [ReleasedInterface]
    public interface IScriptDeviceRepository
    {
        /// <summary>
        /// Returns the list of device description sources.
        /// </summary>
        IScriptRepositorySourceList sources { get; }

        /// <summary>
        /// Creates an IDeviceId object with the given type, ID and version.
        /// </summary>
        IDeviceId create_device_identification(int type, string id, string version);

        /// <summary>
        /// Creates an IModuleId object with the given type, ID, and version.
        /// </summary>
        IModuleId create_module_identification(int type, string id, string version, string module_id);

        /// <summary>
        /// Imports a device description using the appropriate importer.
        /// </summary>
        IDeviceId import_device(Stream stream, IScriptRepositorySource source, string source_path, bool save_device_cache = true);

        /// <summary>
        /// Imports a device description using the appropriate importer.
        /// </summary>
        IDeviceId import_device(string path, IScriptRepositorySource source, bool save_device_cache = true);

        /// <summary>
        /// Imports a vendor description using the appropriate importer.
        /// </summary>
        IScriptVendorDescription import_vendor_description(Stream stream, IScriptRepositorySource source, string source_path);

        /// <summary>
        /// Imports a vendor description using the appropriate importer.
        /// </summary>
        IScriptVendorDescription import_vendor_description(string path, IScriptRepositorySource source);

        /// <summary>
        /// Removes the device description. If no source is specified, it's removed from all sources.
        /// </summary>
        void remove_device(IDeviceId device_id, IScriptRepositorySource source, bool save_device_cache = true);

        /// <summary>
        /// Removes the vendor description. If no source is specified, it's removed from all sources.
        /// This method is marked as experimental and might have recieved its final API by the official release.
        /// </summary>
        void remove_vendor_description(int vendor_id, IScriptRepositorySource source);

        /// <summary>
        /// Saves the device cache.
        /// </summary>
        void save_device_cache();

        /// <summary>
        /// Rebuilds the device repository by removing the device cache file and completely reading all XML sources.
        /// </summary>
        void rebuild_device_cache();

        /// <summary>
        /// Returns the device category with the given category identifier.
        /// </summary>
        IScriptDeviceCategory get_device_category(int category_id);

        /// <summary>
        /// Returns the device family with the given name.
        /// </summary>
        IScriptDeviceFamily get_device_family(string family);

        /// <summary>
        /// Returns the device category with the given GUID.
        /// </summary>
        IScriptDeviceCategory get_device_category(Guid category);


        /// <summary>
        /// Returns all device descriptions in the repository.
        /// </summary>
        IScriptDeviceCollection get_all_devices();

        /// <summary>
        /// Returns all device descriptions having the same type in the repository.
        /// </summary>
        IScriptDeviceCollection get_all_devices(IDeviceId device_id);

        /// <summary>
        /// Returns all device description in the repository which come from the given source.
        /// </summary>
        IScriptDeviceCollection get_all_devices(IScriptRepositorySource source);

        /// <summary>
        /// Returns all device descriptions having the same type in the repository which come from the given source.
        /// </summary>
        IScriptDeviceCollection get_all_devices(IDeviceId device_id, IScriptRepositorySource source);

        /// <summary>
        /// Returns a summary for all device descriptions having the same type in the repository.
        /// </summary>
        IList<object> get_all_devices(string name, IScriptRepositorySource source = null);

        /// <summary>
        /// Returns the first device description with the specified device ID or null if it is not existing.
        /// </summary>
        IScriptDeviceDescription get_device(IDeviceId device_id);

        /// <summary>
        /// Returns all vendor descriptions.
        /// This method is marked as experimental and might have recieved its final API by the official release.
        /// </summary>
        IList<object> get_all_vendor_descriptions();

        /// <summary>
        /// Returns all vendor descriptions in the repository, which come from the given source.
        /// This method is marked as experimental and might have recieved its final API by the official release.
        /// </summary>
        IList<object> get_all_vendor_descriptions(IScriptRepositorySource source);


        /// <summary>
        /// Returns the first vendor description with the specified vendor ID or null if it is not existing.
        /// This method is marked as experimental and might have recieved its final API by the official release.
        /// </summary>
        IScriptVendorDescription get_vendor_description(int vendor_id);


    }
}
