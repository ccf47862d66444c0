/*
 * Supplies the table shown by the version selection control: four columns whose positions match
 * the COLIDX constants, plus one root row for each UpdateInformation. When the list is null or
 * empty, a single placeholder row is added instead. Code that casts rows to PromptUpdateNode skips
 * that placeholder.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualStyles.Resources;

namespace PELTELOR.ElreVia.VisualStyles
{
    /// <summary>
    /// Prompt update table data model
    /// </summary>
    class PromptUpdateModel : AbstractTreeTableModel
    {
        #region Constants

        /// <summary>
        /// These indexes must stay in the same order as the AddColumn calls in the constructor,
        /// because node values are read and written by index.
        /// </summary>
        internal const int COLIDX_STYLE = 0;
        internal const int COLIDX_CURRENTVERSION = 1;
        internal const int COLIDX_RECOMMENDED_VERSION = 2;
        internal const int COLIDX_UPDATEACTION = 3;

        #endregion

        #region Constructors

        internal PromptUpdateModel(List<UpdateInformation> updateList)
        {
            UnderlyingModel.AddColumn(Strings.Style, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.CurrentVersion, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.RecommendedVersion, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // Only the update-action column uses the generic renderer with the prompt editor and
            // passes true as the last argument. The other three columns are text cells.
            UnderlyingModel.AddColumn(Strings.UpdateAction, System.Windows.Forms.HorizontalAlignment.Left, GenericCellTreeTableViewRenderer.Generic, GenericCellTreeTableViewEditor.Prompt, true);

            if (updateList != null && updateList.Count > 0)
            {
                foreach (var updateInfo in updateList)
                {
                    // Each node receives the model and the same UpdateInformation instance that
                    // the control keeps in its own list.
                    PromptUpdateNode node = new PromptUpdateNode(this, updateInfo);
                    UnderlyingModel.AddRootNode(node);
                }
            }
            else
                UnderlyingModel.AddRootNode(new PromptUpdateDummyNode());
        }

        #endregion
    }
}
