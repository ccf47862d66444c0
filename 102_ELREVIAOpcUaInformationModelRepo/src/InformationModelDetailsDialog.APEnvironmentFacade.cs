/*
 * Connects the details dialog logic to the host environment. Two view settings, whether to show
 * all versions and the publisher filter, are read from and written to options under one fixed
 * persistence key. Creating and showing the dialog are passed on to InformationModelDetailsDialog.
 * Documentation is opened by handing its file path to the system.
 */
using System.Diagnostics;
using System.Windows.Forms;

using ELREVIA.OpcUaInformationModelRepository.DetailsDialog;
using System;

namespace ELREVIA.OpcUaInformationModelRepository
{
    internal class APEnvironmentFacade : IAPEnvironmentFacade
    {
        /// <summary>
        /// Both settings are stored under this one key, so they share the same options entry.
        /// </summary>
        private static readonly Guid PersistenceKey = new Guid("{A1938F4B-56A9-4254-BACE-06A7D9F243B9}");

        public bool ShowAllVersions 
        {
            get
            {
                return OptionsHelper.GetShowAllVersions(PersistenceKey);
            }

            set
            {
                OptionsHelper.SetShowAllVersions(PersistenceKey, value);
            }
        }

        public string PublisherFilter
        {
            get
            {
                return OptionsHelper.GetPublisherFilter(PersistenceKey);
            }

            set
            {
                OptionsHelper.SetPublisherFilter(PersistenceKey, value);
            }
        }

        public ELREVIA.OpcUaInformationModelRepository.DetailsDialog.IInformationModelDetailsDialogModelListener CreateDetailsDialog (IOpcUaInformationModel informationModel, IRepositorySource selectedRepository, IRepositoryDialogViewListener repositoryDialogViewListener)
        {
            return new InformationModelDetailsDialog (informationModel, selectedRepository, repositoryDialogViewListener);
        }

        public DialogResult ShowDetailsDialog (IWin32Window owner, ELREVIA.OpcUaInformationModelRepository.DetailsDialog.IInformationModelDetailsDialogModelListener detailsDialog, out string stModifiedAlias, out EDocumentationAction ePerformedDocumentationAction, out string stDocumentationFilePath)
        {
            // The `as` cast yields null for any listener not built by CreateDetailsDialog, so pass
            // only what that method returned.
            return InformationModelDetailsDialog.ShowDialogAndStoreState(owner, (detailsDialog as InformationModelDetailsDialog), out stModifiedAlias, out ePerformedDocumentationAction, out stDocumentationFilePath);
        }

        public void ShowDocumentation(string stTempFilePath)
        {
            // The file path is handed to Process.Start, so the system decides which program opens
            // it.
            Process.Start (stTempFilePath);
        }
    }
}
