using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Script object for a library manager entry which is a managed library
    /// </summary>
    [ReleasedInterface]
    public interface IScriptManagedLibraryReference : IScriptLibraryReference
    {
        /// <summary>
        /// Managed library that is referenced by library manager entry.
        /// </summary>
        IManagedLib managed_library
        {
            // The managed library behind the entry; the add_library overload also accepts it.
            get;
        }
    }
}
