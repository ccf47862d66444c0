/*
 * Switches the root node of the client's address space between a stored old node and a stored new
 * node as an undoable step. Undo and Redo both call the presenter's SelectRootNode with
 * bModifyObject set, and both return EEditorPosition.RootNode as the position to show.
 */
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaSymbolPublishing.UI.Presenter;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Actions
{
    /// <summary>
    /// This action changes the root node in the client's address space.
    /// </summary>
    internal sealed class ChangeRootNodeAction : IUndoableAction
    {
        #region Fields

        /// <summary>
        /// The action holds the node objects themselves, so Undo selects the same instance that was
        /// the root before.
        /// </summary>
        private readonly IAddressSpaceNode _nodeOld;
        private readonly IAddressSpaceNode _nodeNew;
        private readonly OpcUaSymbolPublishingPresenter _presenter;

        #endregion


        #region Construction

        internal ChangeRootNodeAction(OpcUaSymbolPublishingPresenter presenter, IAddressSpaceNode nodeOld, IAddressSpaceNode nodeNew)
        {
            _presenter = presenter;
            _nodeOld = nodeOld;
            _nodeNew = nodeNew;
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
                // Both nodes' display names go into the text, so neither node may be null when the
                // description is read.
                return string.Format(Strings.ChangeRootNodeAction_Description, _nodeOld.DisplayName, _nodeNew.DisplayName);
            }
        }

        public object Undo()
        {
            _presenter.SelectRootNode(_nodeOld, bModifyObject: true);
            return EEditorPosition.RootNode;
        }

        public object Redo()
        {
            _presenter.SelectRootNode(_nodeNew, bModifyObject: true);
            return EEditorPosition.RootNode;
        }

        #endregion
    }
}
