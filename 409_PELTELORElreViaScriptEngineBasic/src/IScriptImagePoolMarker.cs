using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Marker interface to check if an object represents an imagepool.
    /// </summary>
    [ReleasedInterface]
    [Extends("All script objects", "3.5.9.0", typeof(IScriptObject))]
    public interface IScriptImagePoolMarker
    {
        /// <summary>
        /// Returns <c>true</c> if the object represents an imagepool, otherwise <c>false</c>
        /// </summary>
        bool is_imagepool
        {
            // Check this before casting to the image pool object interface.
            get;
        }
    }
}
