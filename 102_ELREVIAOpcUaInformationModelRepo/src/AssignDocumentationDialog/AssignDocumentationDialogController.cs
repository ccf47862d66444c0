/*
 * Holds the state of the documentation assignment dialog: a map from each model identification to
 * at most one file, with each file linked to at most one model. Initialize parses the model files,
 * gathers PDFs from their directories and pushes both lists to the view. Each selection or command
 * updates the two current-selection fields and may sync the other list's selection through the
 * view. It then ends with CheckAccessibility, which sets the buttons' enabled state. After OK, the
 * dialog reads AssignedDocumentations and EditedAliases.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ELREVIA.OpcUaInformationModelRepository.AssignDocumentationDialog
{
	internal sealed class AssignDocumentationDialogController : IAssignDocumentationDialogViewListener
	{
		#region Constructor
		internal AssignDocumentationDialogController(IAssignDocumentationDialogModelListener assignDocumentationDialogModelListener)
		{
			m_assignDocumentationDialogModelListener = assignDocumentationDialogModelListener;

			m_htAssignments = new Dictionary<IOpcUaInformationModelIdentification, DocumentationFile>();
			m_lstInformationModels = new List<IOpcUaInformationModelIdentification>();
		}
		#endregion

		#region IAssignDocumentationDialogViewListener Members
		/// <summary>
		/// Each distinct directory is scanned once. A file that fails to parse is skipped without
		/// any message, but its directory is still searched. When no PDF is found, it returns false
		/// and leaves the view untouched.
		/// </summary>
		public bool Initialize(ICollection<string> fileNamesToInstall)
		{
			HashSet<string> directories = new HashSet<string>();
			foreach (string fileNameToInstall in fileNamesToInstall)
			{
				string installationDir = Path.GetDirectoryName(fileNameToInstall);
				if (!directories.Contains(installationDir))
				{
					directories.Add(installationDir);
				}

				try
				{
					OpcUaInformationModel newIMtoInstall = OpcUaInformationModelParser.ParseFile(fileNameToInstall, null);
					m_lstInformationModels.Add(newIMtoInstall.Identification);
				}
				catch
				{ }
			}

			List<FileInfo> pdfFiles = new List<FileInfo>();
			foreach (string stDir in directories)
			{
				DirectoryInfo directoryInfo = new DirectoryInfo(stDir);
				foreach (FileInfo fileInfo in directoryInfo.GetFiles("*.pdf"))
				{
					// Keeps only files whose extension is exactly ".pdf", in any letter case.
					if (".pdf".Equals(fileInfo.Extension, System.StringComparison.OrdinalIgnoreCase))
					{
						pdfFiles.Add(fileInfo);
					}
				}
			}

			bool pdfFilesFound = pdfFiles.Any();
			if (pdfFilesFound)
			{
				m_assignDocumentationDialogModelListener.SetInformationModelsToInstall(m_lstInformationModels);

				var documentationFiles = pdfFiles.Select(pdfFile => new DocumentationFile(pdfFile));
				m_assignDocumentationDialogModelListener.SetFoundDocumentationFilesToAssign(documentationFiles);

				CheckAccessibility();
			}

			return pdfFilesFound;
		}

		/// <summary>
		/// If the model has no assignment, the current file selection is left as it is.
		/// </summary>
		public void InformationModelSelected(IOpcUaInformationModelIdentification informationModel)
		{
			m_selectedInformationModel = informationModel;
			if (informationModel != null)
			{
				DocumentationFile documentationFile = null;
				m_htAssignments.TryGetValue(informationModel, out documentationFile);
				if (documentationFile != null)
				{
					m_selectedDocumentationFile = documentationFile;
					m_assignDocumentationDialogModelListener.SelectDocumentationFile(m_selectedDocumentationFile);
				}
			}
			CheckAccessibility();
		}

		/// <summary>
		/// If no model references the file, the current model selection is kept.
		/// </summary>
		public void DocumentationFileSelected(DocumentationFile documentationFile)
		{
			m_selectedDocumentationFile = documentationFile;
			IOpcUaInformationModelIdentification informationModel = GetReferencer(documentationFile);
			if (informationModel != null)
			{
				m_selectedInformationModel = informationModel;
				m_assignDocumentationDialogModelListener.SelectInformationModel(m_selectedInformationModel);
			}
			CheckAccessibility();
		}
		/// <summary>
		/// Unlinks the selected file from any earlier model before linking it to the selected one.
		/// For example, if A is linked to M1 and the user assigns A to M2, the M1 entry is removed
		/// and M2 maps to A. Both selections are then cleared.
		/// </summary>
		public void AssignDocumentation()
		{
			if (m_selectedInformationModel != null && m_selectedDocumentationFile != null)
			{
				IOpcUaInformationModelIdentification oldReferencer = GetReferencer(m_selectedDocumentationFile);
				if (oldReferencer != null)
				{
					m_htAssignments.Remove(oldReferencer);
				}

				m_htAssignments[m_selectedInformationModel] = m_selectedDocumentationFile;
				m_selectedDocumentationFile.InformationModel = m_selectedInformationModel;
				
				ResetSelection();
			}
			CheckAccessibility();
		}

		/// <summary>
		/// Acts only when the selected file is the one actually linked to the selected model.
		/// </summary>
		public void UnassignDocumentation()
		{
			if (m_selectedInformationModel != null && m_selectedDocumentationFile != null)
			{
				if (IsCurrentSelectionAssigned())
				{
					m_htAssignments.Remove(m_selectedInformationModel);
					m_selectedDocumentationFile.InformationModel = null;

					ResetSelection();
				}
			}
			CheckAccessibility();
		}

		public void Rename()
		{
			m_assignDocumentationDialogModelListener.Rename(m_selectedInformationModel);
		}

		/// <summary>
		/// Returns the dictionary's live value collection, which holds one file per linked model.
		/// </summary>
		public IEnumerable<DocumentationFile> AssignedDocumentations
		{
			get { return m_htAssignments.Values; }
		}

		/// <summary>
		/// Lazily yields every parsed model with a non-empty alias, whether or not the user changed
		/// that alias in this dialog.
		/// </summary>
		public IEnumerable<IOpcUaInformationModelIdentification> EditedAliases
		{
			get { return m_lstInformationModels.Where(ident => !string.IsNullOrEmpty(ident.Alias)); }
		}
		#endregion

		#region Private helper methods
		private bool IsCurrentSelectionAssigned()
		{
			bool isModelSelectedAndAssigned = false;
			if (m_selectedInformationModel != null && m_selectedDocumentationFile != null)
			{
				// Warning: It might be that the file names are equal but the references do not point to the same object!
				DocumentationFile existingDocuFromDictionary = null;
				isModelSelectedAndAssigned =
					m_htAssignments.TryGetValue(m_selectedInformationModel, out existingDocuFromDictionary) &&
					m_selectedDocumentationFile.Equals(existingDocuFromDictionary);
			}
			return isModelSelectedAndAssigned;
		}
		/// <summary>
		/// Scans every entry and returns the key of the last entry whose file equals the argument,
		/// comparing by FileInfo. Returns null when there is no match.
		/// </summary>
		private IOpcUaInformationModelIdentification GetReferencer(DocumentationFile documentationFile)
		{
			IOpcUaInformationModelIdentification referencer = null;
			foreach (KeyValuePair<IOpcUaInformationModelIdentification, DocumentationFile> entry in m_htAssignments)
			{
				if (documentationFile.Equals(entry.Value))
				{
					referencer = entry.Key;
				}
			}

			return referencer;
		}
		/// <summary>
		/// Assign is enabled when both a model and a file are selected and not linked to each
		/// other. Unassign is enabled when they are linked. Rename needs only a model.
		/// </summary>
		private void CheckAccessibility()
		{
			bool bModelSelected = m_selectedInformationModel != null;
			bool bFileSelected = m_selectedDocumentationFile != null;
			bool selectionAssigned = IsCurrentSelectionAssigned();

			m_assignDocumentationDialogModelListener.SetEnabled(EEditorPosition.Assign, bModelSelected && bFileSelected && !selectionAssigned);
			m_assignDocumentationDialogModelListener.SetEnabled(EEditorPosition.Unassign, bModelSelected && bFileSelected && selectionAssigned);

			m_assignDocumentationDialogModelListener.SetEnabled(EEditorPosition.Rename, bModelSelected);
		}
		/// <summary>
		/// Passing nulls to the view deselects both lists.
		/// </summary>
		private void ResetSelection()
		{
			m_selectedInformationModel = null;
			m_selectedDocumentationFile = null;

			m_assignDocumentationDialogModelListener.SelectInformationModel(m_selectedInformationModel);
			m_assignDocumentationDialogModelListener.SelectDocumentationFile(m_selectedDocumentationFile);
		}
		#endregion

		#region Member variables
		private readonly IAssignDocumentationDialogModelListener m_assignDocumentationDialogModelListener;
		private IOpcUaInformationModelIdentification m_selectedInformationModel;
		private DocumentationFile m_selectedDocumentationFile;
		private readonly Dictionary<IOpcUaInformationModelIdentification, DocumentationFile> m_htAssignments;
		private readonly List<IOpcUaInformationModelIdentification> m_lstInformationModels;
		#endregion
	}
}
