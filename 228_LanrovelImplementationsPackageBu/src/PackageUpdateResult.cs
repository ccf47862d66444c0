/*
 * Carries the outcome of a package comparison: whether the destination changed, the change lines
 * and an optional error message.
 */
namespace Lanrovel.Implementations.PackageBuilder
{
    using System.Collections.Generic;
    using Lanrovel.Engineering.PackageBuilder.Contracts.Model;

    internal class PackageUpdateResult : IPackageUpdateResult
    {
        private readonly List<string> changes = new List<string>();

        public PackageUpdateResult(bool packageUpdated, string errorMessage)
        {
            this.PackageUpdated = packageUpdated;
            this.ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Copies the sequence; ErrorMessage stays null, so HasError is false.
        /// </summary>
        public PackageUpdateResult(bool packageUpdated, IEnumerable<string> changes)
        {
            this.PackageUpdated = packageUpdated;
            this.changes = new List<string>(changes);
        }

        public bool PackageUpdated { get; }

        public IEnumerable<string> Changes => this.changes;

        public string ErrorMessage { get; }

        /// <summary>
        /// Depends only on ErrorMessage; the error constructor leaves Changes empty.
        /// </summary>
        public bool HasError => this.ErrorMessage != null;
    }
}
