using System.Collections.Generic;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Script object for the library manager.
    /// </summary>
    [Extends("All library manager objects", "3.4.3.0", typeof(IScriptObject))]
    [ReleasedInterface]
    public interface IScriptLibManObject : IScriptLibManObjectMarker
    {
        /// <summary>
        /// Returns the list of libraries.
        /// If <c>recursive</c> is <c>false</c> then it just return the librariesof the first level,
        /// (that means the literaies which are linked to the library manager.)
        /// By setting <c>recursive</c> to <c>true</c> then the function returns also the libraries linked to this
        /// libraries.
        /// </summary>
        /// <param name="recursive">
        /// If <c>false</c> or not applied with parameter, then the returned list of libraries only includes the libraries which are linked to the library manager.
        /// If <c>true</c> then the function returns also the libraries linked to libraries.
        /// </param>
        /// <returns>
        /// List of libraries
        /// </returns>
        IList<string> get_libraries(
            [Optional]bool recursive
            );


        #region adding/removing of libraries

        /// <summary>
        /// Adding the specified library to the library manager.
        /// </summary>
        /// <param name="name">Name of the library to add</param>
        /// <exception cref="PELTELOR.ElreVia.DeviceObject.ScriptEngine.BasicFunctionality.ScriptArgumentException">library is not valid or not for the target</exception>
        /// <exception cref="PELTELOR.ElreVia.DeviceObject.ScriptEngine.BasicFunctionality.ScriptInvalidOperationException">library<br/>
        /// is placeholder<br/>
        /// unresolvable library</exception>
        /// <exception cref="PELTELOR.ElreVia.Core.Plugin.LibMan.RWException">returned by C++</exception>
        void add_library(
                string name
            );



        /// <summary>
        /// Adding the specified placeholder to the library manager.<br/>
        /// </summary>
        /// <param name="name">Name of the placeholder to add</param>
        /// <param name="default_resolution">default resolution</param>
        /// <exception cref="PELTELOR.ElreVia.DeviceObject.ScriptEngine.BasicFunctionality.ScriptArgumentException">Placeholder is not valid<br/>
        /// default resolution is not a library<br/>
        /// default resolution is not valid or not for the target</exception>
        /// <exception cref="PELTELOR.ElreVia.DeviceObject.ScriptEngine.BasicFunctionality.ScriptInvalidOperationException">Library is already added<br/>
        /// Default resolution is already default resolution in another library reference</exception>
        /// <exception cref="PELTELOR.ElreVia.Core.Plugin.LibMan.RWException">Thrown by C++</exception>
        void add_placeholder(
            string name,
            string default_resolution
            );


        /// <summary>
        /// Remove the specified library from the library manager
        /// </summary>
        /// <param name="name">Name of the library to remove</param>
        void remove_library(
                string name
            );
        #endregion
    }
}
