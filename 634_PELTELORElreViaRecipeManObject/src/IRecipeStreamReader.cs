using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// Provides access to recipe readers by reading streams
    /// </summary>
    /// <remarks>
    /// Remarks on naming convention: "Stream" versions are basically identical to
    /// the "File" versions besides the free choice of the streams used.
    /// Notice that each reader can only read from one complete source,
    /// i.e. within a file a stream read only process until end of file is encountered
    /// Throws RecipeException on problems.
    /// </remarks>
    public interface IRecipeStreamReader
    {
        /// <summary>
        /// Initializes the reader.
        /// </summary>
        /// <param name="strSource">Stream with data to be read</param>
        void Initialize(Stream strSource);

        /// <summary>
        /// Returns whether the order of the entries in the stream is relevant.  If the functions 
        /// property is set, then recipe values can only be loaded if they immediately follow a function decleration to 
        /// load ( e.g. add a new element at the end of the collection
        /// </summary>
        /// <value>true if the order of the entries is relevant, false otherwise</value>
        bool OrderIsRelevant { get; }

        /// <summary>
        /// Extracts content of the stream into a collection of objects.
        /// Caller must not write to these objects.
        /// Throws RecipeException on problems.
        /// </summary>
        /// <returns>Collection of RecipeLoadedEntry; may be empty</returns>
        ICollection<RecipeLoadedEntry> ReadEntries();
    }
}
