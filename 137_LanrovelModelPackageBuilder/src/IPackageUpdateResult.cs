/*
 * Reports the outcome of a package update: whether it changed, what changed, and any error
 * message.
 */
using System.Collections.Generic;

namespace Lanrovel.Model.PackageBuilder
{
    public interface IPackageUpdateResult
    {
        bool PackageUpdated { get; }
        IEnumerable<string> Changes { get; }
        bool HasError { get; }
        string ErrorMessage { get; }
    }
}
