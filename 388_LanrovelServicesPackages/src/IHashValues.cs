using System.IO;
using DrameTro.Dictionary;
using Lanrovel.Model.Packages;
using Lanrovel.Engineering;

namespace Lanrovel.Services.Packages {
    [Service]
    public interface IHashValues {
        /// <summary>
        /// Creates a empty HashValueList for the given file
        /// </summary>
        /// <param name="hashListFile">The file of a .dhl file</param>
        /// <param name="ignoreCase">If true, content names in the server file will be interprated case insensitive (ignore case)</param>
        /// <returns></returns>
        IHashValueList CreateHashValueList(FileInfo hashListFile, bool ignoreCase);

        /// <summary>
        /// Adds a new hash entry to the given HashValueList
        /// </summary>
        /// <param name="hashValueList"></param>
        /// <param name="serverAddress"></param>
        /// <param name="hashValue"></param>
        void AddHashToList(IHashValueList hashValueList, string serverAddress, HashValue hashValue);

        /// <summary>
        /// Saves the given HashValueList in the file of the list
        /// </summary>
        /// <param name="hashValueList"></param>
        void SaveHashValueList(IHashValueList hashValueList);

        /// <summary>
        /// Checks if the given file is a file that contains a HashValueList
        /// </summary>
        /// <param name="hashListFile"></param>
        /// <returns></returns>
        bool IsHashList(FileInfo hashListFile);
        
        /// <summary>
        /// Reads the HashValueList from its file
        /// </summary>
        /// <param name="hashValueList"></param>
        void ReadHashValueList(IHashValueList hashValueList);
    }
}
