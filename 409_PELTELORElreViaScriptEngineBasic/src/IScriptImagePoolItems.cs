using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Wraps a container with imagepool items.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.9.0")]
    public interface IScriptImagePoolItems : IEnumerable<IScriptImagePoolItem>
    {
        /// <summary>
        /// Returns the count of contained imagepool items
        /// </summary>
        int __len__();

        /// <summary>
        /// Returns the imagepool item by giving the index.
        /// </summary>
        IScriptImagePoolItem this[int index] { get; }

        /// <summary>
        /// Returns the imagepool item by giving the id.
        /// </summary>
        IScriptImagePoolItem this[string id] { get; }

        /// <summary>
        /// Adds an imagepool item to the container.
        /// </summary>
        IScriptImagePoolItem add(
            string id,
            string path,
            ImageLinkType linktype,
            [System.Runtime.InteropServices.Optional]PELTELOR.ElreVia.Core.External.AutoUpdateMode updateMode);

        /// <summary>
        /// Removes an imagepool item with spedified id.
        /// </summary>
        void remove(string id);

        /// <summary>
        /// Moves an imagepool from indexSrc to indexDst.
        /// </summary>
        void move(int indexSrc, int indexDst);
    }
}
