/*
 * The contract for a named package operation that runs asynchronously, reports ProgressBase
 * updates, says whether it can be cancelled, and returns ExecuteResult flags.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;

namespace Lanrovel.PackageManager.Commands
{
    internal interface IPackagesCommand
    {
        string Name { get; }

        bool CanBeCanceled { get; }

        Task<ExecuteResult> Execute(CancellationToken cancellationToken, IProgress<ProgressBase> progress);
    }
}
