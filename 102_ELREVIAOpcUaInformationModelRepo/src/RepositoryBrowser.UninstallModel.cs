/*
 * Uninstalls the selected OPC UA information models from one repository after the user confirms.
 * Before asking, it gathers problem descriptions: one for each selected model whose URI is in a
 * fixed set of well-known URIs, and one if other installed models still require a model being
 * removed. If the listener's warning dialog is confirmed, each model is uninstalled on its own
 * while the listener shows a lengthy operation, and failures are collected and reported together
 * at the end.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ELREVIA.OpcUaInformationModelRepository.Resources;

namespace ELREVIA.OpcUaInformationModelRepository
{
    internal static class UninstallationHandler
    {
        /// <returns>
        /// Whether to proceed to do the uninstall
        /// </returns>
        private static bool ConfirmUninstallPrompt(IRepositoryDialogModelListener repositoryDialogModelListener, IEnumerable<IOpcUaInformationModelIdentification> selectedInformationModels, bool bExactlyOneRepositorySelected, IRepositorySource selectedRepository)
        {
            // The prompt is skipped and false returned unless exactly one repository is selected
            // and at least one model is selected.
            bool bSuccess = false;
            if (bExactlyOneRepositorySelected && selectedInformationModels != null && selectedInformationModels.Any())
            {
                IEnumerable<IOpcUaInformationModelIdentification> wellKnownSelected = selectedInformationModels.Where(id => s_hsWellKnownModelUris.Contains(id.ModelUri));
                List<UninstallProblemDescription> upd = new List<UninstallProblemDescription>();
                if (wellKnownSelected.Any())
                {
                    foreach (IOpcUaInformationModelIdentification ident in wellKnownSelected)
                    {
                        var msg = string.Format(Strings.WellKnownInformationModelUninstallEffect, ident.DisplayName);
                        upd.Add(new UninstallProblemDescription(msg, EUninstallProblem.WellKnownInformationModelMissing));
                    }
                }
                if (CausesMissingReferences(selectedInformationModels, selectedRepository))
                {
                    upd.Add(new UninstallProblemDescription(Strings.DeleteCausesPendingDependencies, EUninstallProblem.MissingReference));
                }
                // The listener's answer decides whether uninstalling goes ahead, even when the
                // problem list is empty.
                bSuccess = repositoryDialogModelListener.ShowUninstallWarning(selectedInformationModels, upd);
            }

            return bSuccess;
        }


        # region Handling Missing References so that users can not shoot themselves in the foot and generate them.
        private static bool CausesMissingReferences(IEnumerable<IOpcUaInformationModelIdentification> toUninstall, IRepositorySource selectedRepository)
        {
            // determine the new state of the Repository after the uninstalling
            List<IOpcUaInformationModel> lAllLeft = new List<IOpcUaInformationModel>();
            // Starts from every model installed in the selected repository, resolved from its
            // identification to the full model so that RequiredModels can be read.
            foreach (IOpcUaInformationModelIdentification identOfInformationModel in APEnvironment.Repository.GetAllInformationModels(selectedRepository))
            {
                lAllLeft.Add(APEnvironment.Repository.FindInformationModel(identOfInformationModel));
            }

            // remove all information models that do not require any other model
            lAllLeft.RemoveAll(informationModel => !informationModel.RequiredModels.Any());

            // find those we will delete ...
            lAllLeft.RemoveAll(informationModel => toUninstall.Exists(innerInfo => innerInfo.DisplayName == informationModel.Identification.DisplayName));

            // ... and then remove all elements that are no dependency resolvers for the elements we are about to delete
            lAllLeft.RemoveAll(informationModel => !toUninstall.Exists(innerInfo => informationModel.RequiredModels.Exists(innerInnerInfo => innerInnerInfo.DisplayName == innerInfo.DisplayName)));

            // Models are matched by display name at each step. For example, if A requires B and B
            // is being uninstalled, A remains after all three filters and the result is true; if A
            // is also being uninstalled, A is filtered out and the result is false.
            return 0 < lAllLeft.Count;
        }
        #endregion


        #region popup handling
        internal static void UninstallOpcUaInformationModel(IRepositoryDialogModelListener repositoryDialogModelListener, IEnumerable<IOpcUaInformationModelIdentification> selectedInformationModels, bool bExactlyOneRepositorySelected, IRepositorySource selectedRepository)
        {
            // Nothing is uninstalled unless the prompt returns true.
            if (ConfirmUninstallPrompt(repositoryDialogModelListener, selectedInformationModels, bExactlyOneRepositorySelected, selectedRepository))
            {
                // collect all error messages 
                StringBuilder sbErrors = new StringBuilder();

                // Start and end of the lengthy operation bracket the whole loop; exceptions are
                // caught inside the loop, so EndLengthyOperation is always reached.
                repositoryDialogModelListener.StartLengthyOperation();

                // process all information models
                foreach (IOpcUaInformationModelIdentification ident in selectedInformationModels)
                {
                    // A failure on one model does not stop the rest. Each failure adds one line
                    // with the display name and the exception text.
                    try
                    {
                        APEnvironment.Repository.UninstallOpcUaInformationModel(selectedRepository, ident);
                    }
                    catch (Exception ex)
                    {
                        sbErrors.AppendLine(string.Format("{0}: {1}", ident.DisplayName, ex));
                    }
                }

                repositoryDialogModelListener.EndLengthyOperation();

                // if there where errors something went wrong - inform the user
                if (0 < sbErrors.Length)
                {
                    // All collected errors are shown in a single message, passed through
                    // LimitNumberOfLines.
                    APEnvironment.MessageService.Error(sbErrors.LimitNumberOfLines(), "UninstallModelErrors");
                }
            }
        }
        #endregion

        /// <summary>
        /// Model URIs whose uninstallation adds a WellKnownInformationModelMissing entry to the
        /// warning; URIs are matched exactly, case included.
        /// </summary>
        private static readonly HashSet<string> s_hsWellKnownModelUris = new HashSet<string>
        {
            // the standard version
            "http://opcfoundation.org/UA/",
            // the DI Companion specification
            "http://opcfoundation.org/UA/DI/",
            // the OPC UA based IEC61131-3 companion specification
            "http://PLCopen.org/OpcUa/IEC61131-3/"
        };
    }
}
