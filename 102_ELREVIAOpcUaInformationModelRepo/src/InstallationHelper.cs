/*
 * Installs one or more NodeSet2 files chosen by the user into a single repository, then adds any
 * documentation files and URI aliases the user assigned in a follow-up dialog. The two
 * CreateHashTable overloads turn that dialog's results into dictionaries keyed by model
 * identification, so each newly installed model can look up its extras. Each file is installed on
 * its own: a failure is recorded and the loop goes on to the next file. All collected errors are
 * shown in one message at the end.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;

namespace ELREVIA.OpcUaInformationModelRepository
{
    using PELTELOR.ElreVia.Controls.Common;
    using ELREVIA.OpcUaInformationModelRepository.AssignDocumentationDialog;
    using ELREVIA.OpcUaInformationModelRepository.Resources;

    internal static class InstallationHelper
    {
        /// <summary>
        /// Builds a lookup from model identification to documentation file. A null sequence gives
        /// an empty dictionary, and when two entries share an identification the indexer keeps the
        /// later one.
        /// </summary>
        private static Dictionary<IOpcUaInformationModelIdentification, FileInfo> CreateHashTable(IEnumerable<DocumentationFile> assignedDocumentations)
        {
            Dictionary<IOpcUaInformationModelIdentification, FileInfo> dctAssignedDocumentations = new Dictionary<IOpcUaInformationModelIdentification, FileInfo>();
            if (assignedDocumentations != null)
            {
                foreach (DocumentationFile documentationFile in assignedDocumentations)
                {
                    dctAssignedDocumentations[documentationFile.InformationModel] = documentationFile.FileInfo;
                }
            }
            return dctAssignedDocumentations;
        }

        /// <summary>
        /// Maps each identification to itself, so that an identification returned by installation
        /// which compares equal can find the entry carrying the edited alias. A null sequence gives
        /// an empty dictionary.
        /// </summary>
        private static Dictionary<IOpcUaInformationModelIdentification, IOpcUaInformationModelIdentification> CreateHashTable(IEnumerable<IOpcUaInformationModelIdentification> editedAliases)
        {
            Dictionary<IOpcUaInformationModelIdentification, IOpcUaInformationModelIdentification> dctEditedAliases = new Dictionary<IOpcUaInformationModelIdentification, IOpcUaInformationModelIdentification>();
            if (editedAliases != null)
            {
                foreach (IOpcUaInformationModelIdentification identification in editedAliases)
                {
                    dctEditedAliases[identification] = identification;
                }
            }
            return dctEditedAliases;
        }

        /// <summary>
        /// Both out parameters are always assigned, and are empty lists when the dialog is
        /// cancelled. Returns false on cancel or when every file failed. installedRepos receives
        /// the same repository once per successful file.
        /// </summary>
        public static bool InstallOpcUaInformationModelsFromFiles(IWin32Window owner, IRepositorySource repository, out IEnumerable<IOpcUaInformationModelIdentification> installedModelIdents, out IEnumerable<IRepositorySource> installedRepos)
        {
            // Fixed key under which FileDialogHelper saves and restores this dialog's state
            // between uses.
            Guid dlgInstallFromFilesGuid = new Guid("{0DC67A5B-3AAA-455F-886A-3D0D2710746D}");
            OpenFileDialog dlgInstallFromFiles = new OpenFileDialog { Multiselect = true, SupportMultiDottedExtensions = true, DefaultExt = @"NodeSet2.xml", Title = Strings.InstallOpcUaInformationModelsDialogTitle, Filter = Strings.InstallOpcUaInformationModelsDialogFilter };
            FileDialogHelper.RestoreState(dlgInstallFromFiles, dlgInstallFromFilesGuid);

            List<IOpcUaInformationModelIdentification> lstInstalledModelIdents = new List<IOpcUaInformationModelIdentification>();
            List<IRepositorySource> lstInstalledRepositories = new List<IRepositorySource>();

            if (DialogResult.OK == dlgInstallFromFiles.ShowDialog(owner))
            {
                // Assign file infos of documentations to the NodeSet2 files.
                Dictionary<IOpcUaInformationModelIdentification, FileInfo> dctNodeSetDocumentations = CreateHashTable(AssignDocumentationDialog.AssignDocumentationDialog.ShowDialogAndStoreState(owner
                                                                                                                                                                                    , dlgInstallFromFiles.FileNames
                                                                                                                                                                                    , out IEnumerable<IOpcUaInformationModelIdentification> lstModelIdentToAlias));    // Model ident to edited alias
                // The aliases come from the out parameter filled by the documentation dialog call
                // above.
                Dictionary<IOpcUaInformationModelIdentification, IOpcUaInformationModelIdentification> dctModelIdentToAlias = CreateHashTable(lstModelIdentToAlias);

                // Dialog state is saved only when the user confirmed with OK.
                FileDialogHelper.StoreState(dlgInstallFromFiles, dlgInstallFromFilesGuid);

                StringBuilder sbInstallationErrors = new StringBuilder();

                // The wait cursor can only be set when the owner is a Control; the finally block
                // restores it even if an exception escapes the loop.
                Control controlOwner = owner as Control;
                try
                {
                    if (null != controlOwner)
                        controlOwner.Cursor = Cursors.WaitCursor;

                    foreach (var stFileName in dlgInstallFromFiles.FileNames)
                    {
                        try
                        {
                            // If this call throws, nothing is recorded for the file. An exception
                            // from a later step leaves the identification in the installed list
                            // but skips the repository entry and the remaining steps for this
                            // file.
                            IOpcUaInformationModelIdentification modelIdent = APEnvironment.Repository.InstallOpcUaInformationModel(repository, stFileName).Identification;
                            lstInstalledModelIdents.Add(modelIdent);

                            FileInfo docFileInfo = null;
                            if (dctNodeSetDocumentations.TryGetValue(modelIdent, out docFileInfo))
                            {
                                // After the documentation is installed, the TOC entry is flagged
                                // only when the repository is a RepositorySource.
                                APEnvironment.Repository.InstallOpcUaInformationModelDocumentation(repository, modelIdent, docFileInfo);
                                (repository as RepositorySource)?.UpdateTOCFileEntryDocumentationFilePath(modelIdent, true);
                            }

                            IOpcUaInformationModelIdentification aliasIdent = null;
                            if (dctModelIdentToAlias.TryGetValue(modelIdent, out aliasIdent))
                            {
                                APEnvironment.Repository.InstallOpcUaInformationModelUriAlias(repository, aliasIdent);
                            }

                            lstInstalledRepositories.Add(repository);
                        }
                        catch (Exception exc)
                        {
                            // One line per failed file, in the form "path: message".
                            sbInstallationErrors.AppendLine(string.Format(@"{0}: {1}", stFileName, exc.Message));
                        }
                    }
                }
                finally
                {
                    if (null != controlOwner)
                        controlOwner.Cursor = Cursors.Default;
                }

                // Display exceptions that occurred during the installation
                if (0 < sbInstallationErrors.Length)
                {
                    APEnvironment.MessageService.Error(Utilities.LimitNumberOfLines(sbInstallationErrors), @"OpcUaInformationModels_InstallFromFiles_Error");
                }
            }

            installedModelIdents = lstInstalledModelIdents;
            installedRepos = lstInstalledRepositories;
            // True when at least one identification was added, even if other files failed.
            return (0 < lstInstalledModelIdents.Count);
        }
    }
}
