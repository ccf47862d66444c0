/*
 * Builds the three-column tree-table model for the placeholder resolve prompt. It adds one root
 * node per ResolutionInformation in the order given, or a single dummy node when there is nothing
 * to show. RootNodes walks the real rows and skips that dummy.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor.Placeholder.UnboundPlaceholder
{
    public sealed class PromptResolveModel : AbstractTreeTableModel
    {
        /// <summary>
        /// These indexes must match the order of the AddColumn calls in the constructor, because
        /// the nodes switch on them in GetValue, IsEditable and SetValue.
        /// </summary>
        internal const int COLIDX_PLACEHOLDER = 0;
        internal const int COLIDX_RECOMMENDED_VERSION = 1;
        internal const int COLIDX_RESOLVEACTION = 2;

        internal IEnumerable<PromptResolveNode> RootNodes
        {
            get
            {
                int iCountRootNodes = this.UnderlyingModel.Sentinel.ChildCount;
                for (int i = 0; i < iCountRootNodes; i++)
                {
                    // The as-cast drops the PromptResolveDummyNode, so a table built from an empty
                    // list yields no nodes here.
                    PromptResolveNode node = this.UnderlyingModel.Sentinel.GetChild(i) as PromptResolveNode;
                    if (node != null)
                        yield return node;
                }
            }
        }

        internal PromptResolveModel(ICollection<ResolutionInformation> resolutionList)
        {
            base.UnderlyingModel.AddColumn(Strings.Placeholder, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(Strings.RecommendedVersion, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(Strings.UpdateAction, HorizontalAlignment.Left, GenericCellTreeTableViewRenderer.Generic, GenericCellTreeTableViewEditor.Prompt, true);
            // A null or empty list still gets one explanatory row, so the table never appears
            // blank.
            if (resolutionList != null && 0 < resolutionList.Count)
            {
                foreach (ResolutionInformation resolutionInformation in resolutionList)
                    base.UnderlyingModel.AddRootNode(new PromptResolveNode(this, resolutionInformation));
            }
            else
            {
                base.UnderlyingModel.AddRootNode(new PromptResolveDummyNode());
            }
        }
    }
}
