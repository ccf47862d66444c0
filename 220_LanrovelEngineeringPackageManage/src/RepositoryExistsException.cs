/*
 * Signals a repository that already exists; the constructor takes only the message, so
 * RepositoryFolder is set afterwards.
 */
namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System;
    using System.IO;

    [Serializable]
    public sealed class RepositoryExistsException : Exception
    {
        public RepositoryExistsException(string message)
            : base(message)
        {
        }

        public DirectoryInfo RepositoryFolder { get; set; }
    }
}
