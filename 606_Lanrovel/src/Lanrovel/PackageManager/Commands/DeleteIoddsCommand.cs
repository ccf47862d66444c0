/*
 * Deletes a list of IODD leaflets from an IoddRepository on a thread-pool thread, reporting
 * progress for each leaflet and a summary at the end. Execute walks the list in order. The first
 * exception stops the loop, so later leaflets stay in the repository, and the error names the
 * leaflet being processed. Whatever happens, the repository's dictionary file is rewritten
 * afterwards.
 */
namespace Lanrovel.PackageManager.Commands
{
    using Iodd.Abstractions;
    using Iodd.Repository;

    using Lanrovel.Engineering.PackageManagement.Contracts.Model;

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    using Res = Lanrovel.PackageManager.Properties.Resources;

    internal class DeleteIoddsCommand : IPackagesCommand
    {
        private readonly IoddRepository repository;

        private readonly IList<IoddLeaflet> leafletsToBeDeleted;

        public DeleteIoddsCommand(IoddRepository repository, IList<IoddLeaflet> leafletsToBeDeleted)
        {
            this.repository = repository;
            this.leafletsToBeDeleted = leafletsToBeDeleted;
        }

        public string Name => Res.DeleteIoLinkDeviceDescriptions;

        public bool CanBeCanceled => false;

        public async Task<ExecuteResult> Execute(CancellationToken cancellationToken, IProgress<ProgressBase> progress)
        {
            ExecuteResult result = new ExecuteResult();

            await Task.Run(() =>
                {
                    progress?.Report(new ProgressValue(0));

                    // Holds the file name of the leaflet being processed so the catch block can
                    // name it; it stays null if the failure happens before the first leaflet.
                    string leafletName = null;

                    try
                    {
                        foreach (var leaflet in this.leafletsToBeDeleted)
                        {
                            leafletName = Path.GetFileName(leaflet.MainFilePath);
                            // A null value goes with the name, which reports the current item
                            // without a percentage.
                            progress?.Report(new ProgressValue(null, leafletName));

                            this.repository.Delete(leaflet);

                            progress?.Report(new ProgressMessage(Res.Deleted_0, leafletName));
                        }

                        if (result.HasError)
                        {
                            progress?.Report(new ProgressMessage(Res.DeleteFinishedWithErrors));
                        }
                        else
                        {
                            // The count is the whole list, for example "3" for three leaflets,
                            // because reaching this line means every delete returned.
                            var msg = string.Format(CultureInfo.InvariantCulture, Res._0_IoLinkDeviceDescriptionsSuccessfullyDeleted, this.leafletsToBeDeleted.Count);
                            progress?.Report(new ProgressMessage(msg));
                        }

                        progress?.Report(new ProgressValue(100, string.Empty));
                    }
                    catch (Exception e)
                    {
                        result.HasError = true;

                        var msg = e.Message;
                        if (leafletName != null)
                        {
                            msg = string.Format(CultureInfo.CurrentCulture, Res.Iodd_0_CanNotBeDeleted_1, leafletName, e.Message);
                        }

                        progress?.Report(new ProgressMessage(msg));
                    }
                    finally
                    {
                        // Runs after both success and failure, so the dictionary file reflects the
                        // deletions that finished before an exception.
                        this.repository.UpdateDictionaryFile();
                    }
                });

            return result;
        }
    }
}
