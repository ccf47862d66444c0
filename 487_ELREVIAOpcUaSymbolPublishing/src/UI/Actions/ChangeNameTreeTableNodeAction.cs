/*
 * Renames a published symbol as an undoable step that is created only when the name really
 * changes. The action stores the symbol's id together with the old and new names. Undo and Redo
 * look the node up in the model by that id on each call, pass the chosen name to the presenter's
 * ChangeName, and return the action itself so its Select can focus column 0 of the renamed node.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping;
using ELREVIA.OpcUaSymbolPublishing.UI.Model;
using ELREVIA.OpcUaSymbolPublishing.UI.Presenter;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Actions
{
    /// <summary>
    /// This action changes the name of a symbol tree table node.
    /// </summary>
    internal sealed class ChangeNameTreeTableNodeAction : AbstractTreeTableNodeAction, IUndoableAction
    {
        #region Fields

        /// <summary>
        /// The old name to revert to.
        /// </summary>
        private readonly string _stOldName;

        /// <summary>
        /// The new name.
        /// </summary>
        private readonly string _stNewName;

        /// <summary>
        /// The presenter the modified node shall be associated with.
        /// </summary>
        private readonly OpcUaSymbolPublishingPresenter _presenter;

        #endregion


        #region Operations

        /// <summary>
        /// Returns null when no rename is needed: both names null or empty, or both non-empty and
        /// equal under the case-sensitive ordinal string.Equals. For symbol name Motor, the value
        /// Motor gives null, Pump gives an action, and an empty value also gives an action, one
        /// that clears the name.
        /// </summary>
        internal static IUndoableAction CreateAction(SymbolTreeTableNode node, string value, ITreeTableModel model, OpcUaSymbolPublishingPresenter presenter)
        {
            IUndoableAction action = null;
            string stNodeName = value;
            string stSymbolName = node.Symbol.Name;
            if ((!string.IsNullOrEmpty(stSymbolName) && string.IsNullOrEmpty(stNodeName))
                || ((string.IsNullOrEmpty(stSymbolName) && !string.IsNullOrEmpty(stNodeName))
                    || ((!string.IsNullOrEmpty(stSymbolName) && !string.IsNullOrEmpty(stNodeName))
                        && (!stNodeName.Equals(stSymbolName)))))
            {
                // The model is cast with as, so a model that is not a SymbolsTreeTableModel leaves
                // the base without a model, and node lookups then return null.
                action = new ChangeNameTreeTableNodeAction(model as SymbolsTreeTableModel, node.Symbol.Id, stSymbolName, stNodeName, presenter);
            }
            return action;
        }

        #endregion


        #region Construction

        private ChangeNameTreeTableNodeAction(SymbolsTreeTableModel model, int iSymbolId, string stOldName, string stNewName, OpcUaSymbolPublishingPresenter presenter)
            : base(model, iSymbolId)
        {
            _stOldName = stOldName;
            _stNewName = stNewName;
            _presenter = presenter;
        }

        #endregion


        #region IUndoableAction

        public string Description
        {
            get
            {
                return string.Format(Strings.ChangeNameTreeTableNodeAction_Description, _stOldName, _stNewName);
            }
        }

        public object Undo()
        {
            return SetName(_stOldName);
        }

        public object Redo()
        {
            return SetName(_stNewName);
        }

        private ITreeTableViewPositionDescription SetName(string stName)
        {
            // The node is looked up by id on each call rather than held, so the name goes to
            // whatever node carries that id at the moment. When no node has that id, the name is
            // left unchanged.
            var node = FindAffectedNode() as SymbolTreeTableNode;
            if (null != node)
            {
                _presenter.ChangeName(node, (SymbolsTreeTableModel)_model, stName);
            }
            return this;
        }

        protected override int AffectedColumn
        {
            get { return 0; }
        }

        #endregion
    }
}
