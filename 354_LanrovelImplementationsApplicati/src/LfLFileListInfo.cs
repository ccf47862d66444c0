/*
 * Carries an application name and a file count, both with internal setters so only this assembly
 * fills them.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.ApplicationData.Contracts.Services;

namespace Lanrovel.Implementations.ApplicationData
{
    internal class LfLFileListInfo
    {
        /// <summary>
        /// All whitespace characters have been removed.
        /// </summary>
        public string ApplicationName
        {
            get;
            internal set;
        }

        /// <summary>
        /// Plain count with no range check; it stays zero until set.
        /// </summary>
        public int NumberOfFiles
        {
            get;
            internal set;
        }
    }
}
