/*
 * Exception for package build failures, with constructors that pass a message, an inner exception,
 * or a module file name to the base exception.
 */
using System;

namespace Lanrovel.Services.PackageBuilder
{
    public class BuildPackageException : Exception
    {
        #region Constructors

        public BuildPackageException(string message) : base(message)
        {
        }

        public BuildPackageException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// For example, message "Bad header" with module file "a.dll" gives "Bad header, (module
        /// file: a.dll)".
        /// </summary>
        public BuildPackageException(string message, string moduleFileName) : base(message + ", (module file: " + moduleFileName + ")")
        {
        }
        #endregion Constructors
    }
}
