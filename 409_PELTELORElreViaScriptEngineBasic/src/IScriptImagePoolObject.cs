using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Script object representing an imagepool object.
    /// </summary>
    [ReleasedInterface]
    [Extends("All imagepool objects", "3.5.9.0", typeof(IScriptObject))]
    public interface IScriptImagePoolObject : IScriptImagePoolMarker
    {
        /// <summary>
        /// Imagepool items
        /// </summary>
        IScriptImagePoolItems images
        {
            // Live collection supporting add, remove and move by index.
            get;
        }

        /// <summary>
        /// Download only used images flag
        /// </summary>
        bool download_only_used_images
        {
            get;
            // When true, only the images actually used are sent to the controller.
            set;
        }

        /// <summary>
        /// Imagepool internal flag. If the image pool is not internal, it is a global image pool.
        /// </summary>
        bool imagepool_is_internal
        {
            get;
            // False makes the pool global for the project.
            set;
        }

        /// <summary>
        /// Could be the id of a text list. 
        /// </summary>
        string symboltextlist
        {
            get;
            // Holds a text list id, or nothing.
            set;
        }
    }
}
