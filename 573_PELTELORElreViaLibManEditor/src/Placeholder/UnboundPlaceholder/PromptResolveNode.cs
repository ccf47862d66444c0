/*
 * Wraps one ResolutionInformation as a table row. The row shows the placeholder name, a fixed
 * newest-version label and a two-option action choice. The choice is read from and written back to
 * the shared ResolutionInformation object, so the controller holding the same objects sees the
 * user's selection without copying it. Each change of the flag raises a change event on the owning
 * model so the view updates the row.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.Placeholder.UnboundPlaceholder
{
    internal sealed class PromptResolveNode : AbstractPromptResolveNode, ITreeTableNode
    {
        #region fields and constants
        /// <summary>
        /// These are positions in the option list built in GetValue. GetValue and SetValue rely on
        /// the two Add calls staying in this order.
        /// </summary>
        const int INDEX_DO_NOT_RESOLVE = 0;
        const int INDEX_RESOLVE_TO_NEWEST = 1;

        private readonly PromptResolveModel _model;
        private readonly ResolutionInformation _resolutionInformation;
        #endregion

        internal PromptResolveNode(PromptResolveModel model, ResolutionInformation resolutionInformation)
        {
            _resolutionInformation = resolutionInformation;
            _model = model;
        }

        #region ITreeTableNode
        /// <seealso cref="ITreeTableNode"/>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case PromptResolveModel.COLIDX_PLACEHOLDER:
                    return _resolutionInformation.Placeholder;
                case PromptResolveModel.COLIDX_RECOMMENDED_VERSION:
                    return Strings.NewestVersion;
                case PromptResolveModel.COLIDX_RESOLVEACTION:
                    LList<string> availableOptions = new LList<string>();
                    // Selection follows the flag: false gives index 0 and true gives index 1. A
                    // freshly found placeholder, which the controller marks true, therefore opens
                    // on the resolve option.
                    int selection = INDEX_DO_NOT_RESOLVE;

                    // currently only these two options are available
                    availableOptions.Add(Strings.DoNotResolve + "                                                                           ");
                    availableOptions.Add(Strings.TryToResolveToVersionNewestVersion);

                    if (_resolutionInformation.ResolveToNewestVersion)
                        selection = INDEX_RESOLVE_TO_NEWEST;

                    return new FixedChoiceCellTreeTableViewCellData(selection, availableOptions);
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <seealso cref="ITreeTableNode"/>
        public bool IsEditable(int nColumnIndex)
        {
            return nColumnIndex == PromptResolveModel.COLIDX_RESOLVEACTION;
        }

        /// <seealso cref="ITreeTableNode"/>
        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex != PromptResolveModel.COLIDX_RESOLVEACTION)
                throw new InvalidOperationException("This cell is not editable.");
            FixedChoiceCellTreeTableViewCellData data = value as FixedChoiceCellTreeTableViewCellData;
            if (data == null)
                throw new ArgumentException("value");

            // Only index 1 sets the flag. Any other selection, including -1, clears it.
            _resolutionInformation.ResolveToNewestVersion = INDEX_RESOLVE_TO_NEWEST == data.Selection;

            _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
        }
        #endregion

        /// <summary>
        /// Turns the flag on and raises a change only when it was off, and returns true in that
        /// case. A row already set to newest returns false and raises nothing, which keeps it out
        /// of the caller's list of changes.
        /// </summary>
        internal bool SetNewestVersion()
        {
            bool retVal = false;
            if (!_resolutionInformation.ResolveToNewestVersion)
            {
                _resolutionInformation.ResolveToNewestVersion = true;

                _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));

                retVal = true;
            }
            return retVal;
        }
    }
}
