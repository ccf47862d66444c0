/*
 * Toggles whether user management supplies the access rights, as an undoable step. Undo and Redo
 * both return EEditorPosition.UseUserMgmtForAccessRights as the position to show.
 */
using ELREVIA.OpcUaSymbolPublishing.UI.Presenter;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Actions
{
    internal sealed class ChangeUseUserMgmtForAccessRightsAction : IUndoableAction
    {
        #region Fields

        /// <summary>
        /// Only the new value is stored, and Undo applies its negation, so the option is taken to
        /// have held the opposite value before. For a new option of true, Redo sets true and Undo
        /// sets false.
        /// </summary>
        private readonly bool _bNewOption;
        private readonly OpcUaSymbolPublishingPresenter _presenter;

        #endregion


        #region Construction

        internal ChangeUseUserMgmtForAccessRightsAction(OpcUaSymbolPublishingPresenter presenter, bool bNewOption)
        {
            _presenter = presenter;
            _bNewOption = bNewOption;
        }

        #endregion


        #region IUndoableAction

        /// <summary>
        /// This action shall not be merged with another action.
        /// </summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        public string Description
        {
            get
            {
                return Strings.ChangeUseUserMgmtForAccessRightsAction_Description;
            }
        }

        public object Undo()
        {
            _presenter.UseUserMgmtForAccessRights(!_bNewOption, bModifyObject: true);
            return EEditorPosition.UseUserMgmtForAccessRights;
        }

        public object Redo()
        {
            _presenter.UseUserMgmtForAccessRights(_bNewOption, bModifyObject: true);
            return EEditorPosition.UseUserMgmtForAccessRights;
        }

        #endregion
    }
}
