/*
 * An undoable removal of a root type node from the PLC information model. Only the first Redo
 * calls the presenter with true for its flag argument, and only that first call's lists of removed
 * type nodes and type member nodes are stored. Later Redo calls pass false and their returned
 * lists are dropped. Undo gives the stored nodes back to the presenter's
 * AddNodesToPlcInformationModel, and it does nothing until a first Redo has filled them in.
 */
namespace ELREVIA.OpcUaDataModel.UI.Actions
{
    using PELTELOR.ElreVia.Core.Objects;
    using ELREVIA.OpcUaDataModel.Domain.PlcInformationModel;
    using ELREVIA.OpcUaDataModel.UI.Presenter;
    using System.Collections.Generic;
    using UI;
    using UI.Model.PlcInformationModel;

    internal sealed class RemoveRootNodeAction : AbstractTreeTableNodeAction, IUndoableAction
    {
        /// <summary>
        /// Uses the base constructor with no arguments, and keeps the domain type node itself, not
        /// an id.
        /// </summary>
        internal RemoveRootNodeAction(OpcUADataModelPresenter presenter, PlcModelTypeNode node) 
        {
            _presenter = presenter;
            _node = node;
            _bParametersForUndoDetermined = false;
        }

        public string Description       
        {
            // The description shows the name of the root node being removed.
            get { return string.Format(Strings.DeleteRootNodeAction_Description, _node.Name); }
        }

        public object Undo()
        {
            if (_bParametersForUndoDetermined)
            {
                _presenter.AddNodesToPlcInformationModel(_removedTypeNodes, _removedTypeMemberNodes);
            }

            return this;
        }

        public object Redo()
        {
            IEnumerable<PlcModelTypeNode> removedTypeNodes;
            IEnumerable<PlcModelTypeMemberNode> removedTypeMemberNodes;
            _presenter.RemoveTypeNodeFromPlcInformationModel(_node, !_bParametersForUndoDetermined, out removedTypeNodes, out removedTypeMemberNodes);
            // The lists from the first removal are kept for every later Undo, and outputs from
            // later Redo calls are discarded.
            if (!_bParametersForUndoDetermined)
            {
                _removedTypeNodes = removedTypeNodes;
                _removedTypeMemberNodes = removedTypeMemberNodes;
                _bParametersForUndoDetermined = true;
            }

            return this;
        }

        protected override int AffectedColumn { get { return (int)PlcInformationModelColumnIds.Name; } }

        private readonly PlcModelTypeNode _node;
        /// <summary>
        /// False until the first Redo, and it also decides the flag passed to the presenter.
        /// </summary>
        private bool _bParametersForUndoDetermined;
        private IEnumerable<PlcModelTypeNode> _removedTypeNodes;
        private IEnumerable<PlcModelTypeMemberNode> _removedTypeMemberNodes;
        private readonly OpcUADataModelPresenter _presenter;
    }
}
