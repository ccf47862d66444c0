using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Marker interface to check if the script object can act as a container for external files (and thus contains maybe content!) 
    /// or is an external file itself.  
    /// Contained object can be obtained with IEC external file object containers.
    /// </summary>
    [ReleasedInterface]
    [Extends("All objects", "3.5.9.0", typeof(IScriptObject))]
    public interface IScriptExternalFileObjectMarker
    {
        /// <summary>
        /// Flag that marks an object to be an external file object or not. 
        /// Normal is-property can be used with the engine object, but this flag
        /// does not require the additional lookup of the engine object, thus is faster and more clearly.
        /// </summary>
        Boolean is_external_file_object
        {
            // Answers the type question without looking up the engine object, so scripts can test
            // any object cheaply.
            get;
        }

        /// <summary>
        /// Flag that marks an object to be an external file object container or not. 
        /// </summary>
        Boolean may_contain_external_file_objects
        {
            // Projects and some devices and applications report true; only then is
            // create_external_file_object available.
            get;
        }
    }
}
