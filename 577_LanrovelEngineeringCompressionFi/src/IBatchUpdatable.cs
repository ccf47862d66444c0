namespace Lanrovel.Engineering.Compression.FileSystem
{
    /// <summary>
    /// Enhanced filter scope
    /// </summary>
    public enum FilterScope
    {
        /// <summary>
        /// Enumerate only files
        /// </summary>
        File = 1,

        /// <summary>
        /// Enumerate only folders
        /// </summary>
        Folder = 2,
        
        /// <summary>
        /// Enumerate both the folders and files.
        /// </summary>
        All = File | Folder,
        
        /// <summary>
        /// Recursively executes the scope filter, and then all sub-folders
        /// of that scope test.
        /// </summary>
        Recurse = 0x04
    }

    /// <summary>
    /// Simple interface that provides "batch" update semantics contract.
    /// </summary>
    public interface IBatchUpdateable
    {
        /// <summary>
        /// Indicates to interface implementation that "batch update" is beginning.
        /// </summary>
        void BeginUpdate();

        /// <summary>
        /// Indicates to implementation that "end update" has occurred.
        /// </summary>
        void EndUpdate();
    }
}
