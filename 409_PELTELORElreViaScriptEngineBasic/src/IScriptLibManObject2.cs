using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality 
{
    /// <summary>
    /// Extended script object of a library manager representation.<br/>
    /// Provides functions for adding libraries and placeholders.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.5.0")]
    public interface IScriptLibManObject2 : IScriptLibManObject 
    {
        /// <summary>
        /// Gets the list of library references of the library manager.
        /// </summary>
        IScriptLibraryReferences references
        {
            // Typed view of the same entries that get_libraries returns as names.
            get;
        }

        /// <summary>
        /// Adding the specified library to the library manager.
        /// </summary>
        /// <param name="library">Managed library to add</param>
        /// <exception cref="PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.ScriptArgumentException">library is not valid or not for the target</exception>
        /// <exception cref="PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.ScriptInvalidOperationException">library is already added</exception>
        /// <exception cref="PELTELOR.ElreVia.Core.Plugin.LibMan.RWException">returned by C++</exception>
        void add_library(
            IManagedLib library
        );

        /// <summary>
        /// Adding the specified placeholder to the library manager.<br/>
        /// </summary>
        /// <param name="name">Name of the placeholder to add</param>
        /// <param name="default_resolution">default resolution</param>
        /// <exception cref="PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.ScriptArgumentException">Placeholder is not valid<br/>
        /// default resolution is not a library<br/>
        /// default resolution is not valid or not for the target</exception>
        /// <exception cref="PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.ScriptInvalidOperationException">Library is already added<br/>
        /// Default resolution is already default resolution in another library reference</exception>
        /// <exception cref="PELTELOR.ElreVia.Core.Plugin.LibMan.RWException">Thrown by C++</exception>
        void add_placeholder(
            string name,
            IManagedLib default_resolution
        );
    }
}
