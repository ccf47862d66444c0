/*
 * Removes a set of installed package manifests through an IModuleRepository, which does the work
 * and reports its own progress. The command itself only reports a 0% starting value and returns an
 * empty result.
 */
namespace Lanrovel.PackageManager.Commands
{
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;

    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Res = Lanrovel.PackageManager.Properties.Resources;

    internal class DeletePackagesCommand : IPackagesCommand
    {
        private readonly IModuleRepository moduleRepository;

        private readonly IEnumerable<PackageManifest> packages;

        public DeletePackagesCommand(IModuleRepository moduleRepository, IEnumerable<PackageManifest> packages)
        {
            this.moduleRepository = moduleRepository;
            this.packages = packages;
        }

        public string Name => Res.DeletingPackages;

        public bool CanBeCanceled => true;

        public async Task<ExecuteResult> Execute(CancellationToken cancellationToken, IProgress<ProgressBase> progress)
        {
            // progress is used without a null check here, so callers must pass a non-null
            // reporter.
            progress.Report(new ProgressValue(0, Res.DeletingPackages));

            await this.moduleRepository.RemovePackagesAsync(this.packages, progress);

            return new ExecuteResult();
        }
    }
}
