using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Wraps a PELTELOR.ElreVia.LibManObject.LibraryPropertyValues object<br/>
    /// Maps between wrapped object and string values.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptLibraryParameters : IEnumerable<string>
    {
        /// <summary>
        /// Returns the count of contained parameters.
        /// </summary>
        int __len__();

        /// <summary>
        /// Read/Write access to a parameter by name.
        /// </summary>
        /// <param name="name">Name of the parameter</param>
        /// <returns>Returns the string value of the named parameter</returns>
        string this[
            string name] 
        { 
            // Values are read as strings.
            get; 
            // Written values are strings as well and are mapped back to the wrapped library
            // property values.
            set; 
        }
    }
}
