using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Marker interface to check if an object is a library manager
    /// </summary>
    [Extends("All script objects", "3.4.3.0", typeof(IScriptObject))]
    [ReleasedInterface]
    public interface IScriptLibManObjectMarker
    {
        /// <summary>
        /// Returns <c>true</c> if the object is a library manager
        /// </summary>
        bool is_libman
        {
            // Check this before using the library manager members, so objects that lack them raise
            // no attribute error.
            get;
        }
    }
}
