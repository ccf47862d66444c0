/*
 * Defines the two contracts for a dialog that pairs documentation files with information models.
 * One interface receives enable flags keyed by EEditorPosition, lists of models and found files,
 * selections and rename requests. The other receives the user's selections and assign, unassign
 * and rename actions, and exposes the assigned documentations and edited aliases as its results.
 */
using System.Collections.Generic;

namespace ELREVIA.OpcUaInformationModelRepository.AssignDocumentationDialog
{
    /// <summary>
    /// Other namespaces of this program declare their own enums with this same name, so the
    /// enclosing namespace decides which one a reference means.
    /// </summary>
    public enum EEditorPosition
    {
        Undefined,
        Assign,
        Unassign,
        Rename,
        Ok,
        InformationModels,
        DocumentationFiles
    }

    internal interface IAssignDocumentationDialogModelListener
    {
        void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);
        void SetInformationModelsToInstall(ICollection<IOpcUaInformationModelIdentification> informationModels);
        void SetFoundDocumentationFilesToAssign(IEnumerable<DocumentationFile> documentationFiles);
        void SelectInformationModel(IOpcUaInformationModelIdentification informationModel);
        void SelectDocumentationFile(DocumentationFile documentationFile);
        void Rename(IOpcUaInformationModelIdentification informationModel);
    }

    internal interface IAssignDocumentationDialogViewListener
    {
        /// <summary>
        /// Takes the file names to install and returns a bool rather than void, so the caller gets
        /// an outcome back from setup.
        /// </summary>
        bool Initialize(ICollection<string> fileNamesToInstall);
            
        void InformationModelSelected(IOpcUaInformationModelIdentification informationModel);
        void DocumentationFileSelected(DocumentationFile documentationFile);
        void AssignDocumentation();
        void UnassignDocumentation();
        void Rename();

        IEnumerable<DocumentationFile> AssignedDocumentations { get; }
        IEnumerable<IOpcUaInformationModelIdentification> EditedAliases { get; }
    }
}
