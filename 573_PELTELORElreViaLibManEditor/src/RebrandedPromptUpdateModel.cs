/*
 * Builds the table model behind the rebranding prompt: five columns, then one root node per update
 * information, or a single already-up-to-date node when the list is null or empty.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal class RebrandedPromptUpdateModel : AbstractLibraryVersionModel
	{
		#region Accessors

		/// <summary>
		/// These indexes must match the order of the AddColumn calls below. The controller reads
		/// values and ends edits by these indexes, so reordering the columns means changing the
		/// constants too.
		/// </summary>
		internal const int COLIDX_LIBRARY = 0;
		internal const int COLIDX_CURRENTVERSION = 1;
		internal const int COLIDX_REBRANDED_LIBRARY = 2;
		internal const int COLIDX_RECOMMENDED_VERSION = 3;
		internal const int COLIDX_UPDATEACTION = 4;

		#endregion

		internal RebrandedPromptUpdateModel(ICollection<RebrandedUpdateInformation> updateList)
		{
			UnderlyingModel.AddColumn(Strings.Library,
									  HorizontalAlignment.Left,
									  Controls.Controls.LabelTreeTableViewRenderer.NormalString,
									  Controls.Controls.TextBoxTreeTableViewEditor.TextBox);
			UnderlyingModel.AddColumn(Strings.CurrentVersion,
									  HorizontalAlignment.Left,
									  Controls.Controls.LabelTreeTableViewRenderer.NormalString,
									  Controls.Controls.TextBoxTreeTableViewEditor.TextBox);

			UnderlyingModel.AddColumn(Strings.RebrandedLibrary,
									  HorizontalAlignment.Left,
									  Controls.Controls.LabelTreeTableViewRenderer.NormalString,
									  Controls.Controls.TextBoxTreeTableViewEditor.TextBox);
			
			UnderlyingModel.AddColumn(Strings.RecommendedVersion,
									  HorizontalAlignment.Left,
									  Controls.Controls.LabelTreeTableViewRenderer.NormalString,
									  Controls.Controls.TextBoxTreeTableViewEditor.TextBox);

			// Only the update action column uses the generic renderer and the prompt editor, and
			// only it gets the extra true argument; the other four are plain text columns.
			UnderlyingModel.AddColumn(Strings.UpdateAction,
									  HorizontalAlignment.Left,
									  Controls.Controls.GenericCellTreeTableViewRenderer.Generic,
									  Controls.Controls.GenericCellTreeTableViewEditor.Prompt, true);

			if (updateList != null && updateList.Count > 0)
			{
				foreach (RebrandedUpdateInformation info in updateList)
				{
					UnderlyingModel.AddRootNode(
						new RebrandedPromptUpdateNode(this, info));
				}
			}
			else
			{
				UnderlyingModel.AddRootNode(
					new AllItemsAlreadyUptodateNode(RebrandedPromptUpdateModel.COLIDX_UPDATEACTION));
			}
		}
	}
}
