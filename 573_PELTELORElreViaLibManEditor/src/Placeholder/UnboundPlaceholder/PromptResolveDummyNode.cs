/*
 * Supplies the single read-only row that the resolve table shows when there is nothing to list: a
 * message in the first column, an empty version and an action cell with no options. Every edit is
 * refused.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.Placeholder.UnboundPlaceholder
{
    internal sealed class PromptResolveDummyNode : AbstractPromptResolveNode, ITreeTableNode
    {
        /// <seealso cref="ITreeTableNode"/>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case PromptResolveModel.COLIDX_PLACEHOLDER:
                    return Strings.NoUndefinedPlaceholders;
                case PromptResolveModel.COLIDX_RECOMMENDED_VERSION:
                    return string.Empty;
                case PromptResolveModel.COLIDX_RESOLVEACTION:
                    // Selection -1 with an empty option list gives an action cell with nothing
                    // selected and nothing to choose.
                    return new FixedChoiceCellTreeTableViewCellData(-1, new LList<string>());
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <seealso cref="ITreeTableNode"/>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <seealso cref="ITreeTableNode"/>
        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }
    }
}
