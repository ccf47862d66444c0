/*
 * Exception for package build failures, built from a message, a wrapped cause, or a module file
 * name.
 */
using System;

namespace Lanrovel.Engineering.PackageBuilder.Contracts.Services
{
    public class BuildPackageException : Exception
    {
        public BuildPackageException(string message)
            : base(message)
        {
        }

        public BuildPackageException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// For example, message "Bad header" with "a.dll" becomes "Bad header, (module file:
        /// a.dll)".
        /// </summary>
        public BuildPackageException(string message, string moduleFileName)
            : base($"{message}, (module file: {moduleFileName})")
        {
        }
    }
}
