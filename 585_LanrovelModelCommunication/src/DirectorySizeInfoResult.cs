/*
 * Result of a directory size query that adds the directory size and free space, both unsigned
 * 32-bit, to a base Result built from an optional error object.
 */
using Lanrovel.Engineering;

namespace Lanrovel.Model.Communication
{
    public class DirectorySizeInfoResult : Result
    {
        public DirectorySizeInfoResult(uint directorySize, uint freeSpace, object errorObject = null)
            : base(errorObject)
        {
            DirectorySize = directorySize;
            FreeSpace = freeSpace;
        }

        public uint DirectorySize { get; }

        public uint FreeSpace { get; }
    }
}
