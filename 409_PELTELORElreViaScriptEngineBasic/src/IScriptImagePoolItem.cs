using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Document;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Wraps an imagepool item.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.9.0")]
    public interface IScriptImagePoolItem
    {
        /// <summary>
        /// Id of imagepool item.
        /// </summary>
        string id
        {
            // Used as the key of the string indexer in the items container, so renaming changes
            // lookups.
            get;
            set;
        }

        /// <summary>
        /// File path of Imagepool item.
        /// </summary>
        string filepath
        {
            get;
            // Used together with linktype to decide how the image is found.
            set;
        }

        /// <summary>
        /// Linktype of Imagepool item.
        /// </summary>
        ImageLinkType linktype
        {
            get;
            // Governs how the file is tied to the pool.
            set;
        }

        /// <summary>
        /// Updatemode of Imagepool item.
        /// </summary>
        PELTELOR.ElreVia.Core.External.AutoUpdateMode updatemode
        {
            get;
            // Update behavior when the source file changes.
            set;
        }
    }
}
