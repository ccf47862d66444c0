namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// This interface type is either returned by
    /// IScriptDeviceRepository.get_all_devices() or
    /// by iterating over an individual vendor.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptDeviceCollection : IEnumerable<IScriptDeviceDescription>
    {
        /// <summary>
        /// Returns the number of devices in the collection.
        /// </summary>
        int __len__();

        /// <summary>
        /// Returns a list of all vendor names.
        /// </summary>
        [TypeHint("tuple[str]")]
        IList<object> vendors { get; }

        /// <summary>
        /// Returns another IScriptDeviceCollection with all devices of this vendor.
        /// </summary>
        IScriptDeviceCollection get_devices_of_vendor(string vendor);

    }
}
