/*
 * Lets the user pick a documentation file in an open-file dialog owned by the given window. The
 * dialog's saved state is restored under a fixed GUID before showing, and stored again only after
 * OK.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using ELREVIA.OpcUaInformationModelRepository.Resources;

namespace ELREVIA.OpcUaInformationModelRepository.DetailsDialog
{
	internal class APEnvironmentFacade : IAPEnvironmentFacade
	{
		public IEnumerable<string> GetDocumentationFilesToInstall(IWin32Window owner)
		{
			var fileDialogGuid = new System.Guid("{FFE3E3E6-3D5F-4D78-B9E2-33010BF241AA}");
			var openFileDialog = new OpenFileDialog { Multiselect = false, SupportMultiDottedExtensions = true, DefaultExt = "pdf", Filter = Strings.InstallOpcUaInformationModelDocumentationDialogFilter, Title = Strings.InstallOpcUaInformationModelDocumentationDialogTitle };
			FileDialogHelper.RestoreState(openFileDialog, fileDialogGuid);
			if (DialogResult.OK == openFileDialog.ShowDialog(owner))
			{
				FileDialogHelper.StoreState(openFileDialog, fileDialogGuid);
				// Because Multiselect is false, OK yields a single path.
				return openFileDialog.FileNames;
			}

			// Cancel yields an empty sequence, so callers that loop over the result do nothing.
			return new string[]{};
		}
	}
}
