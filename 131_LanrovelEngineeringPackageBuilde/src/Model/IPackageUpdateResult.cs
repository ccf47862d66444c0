/*
 * Outcome of a package update: whether it changed, what changed, and any error.
 */
namespace Lanrovel.Engineering.PackageBuilder.Contracts.Model
{
    using System.Collections.Generic;

    public interface IPackageUpdateResult
    {
        bool PackageUpdated { get; }

        IEnumerable<string> Changes { get; }

        bool HasError { get; }

        string ErrorMessage { get; }
    }
}
