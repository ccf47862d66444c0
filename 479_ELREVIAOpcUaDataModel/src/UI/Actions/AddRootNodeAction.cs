/*
 * An undoable action that adds an address-space node to the PLC information model. Redo calls the
 * presenter, which returns every type node and type member node it created, and these are stored
 * so Undo can remove exactly those. Undo does nothing until a Redo has run. Each Redo overwrites
 * the stored lists with its own additions.
 */
namespace ELREVIA.OpcUaDataModel.UI.Actions
{
    using PELTELOR.ElreVia.Core.Objects;
    using ELREVIA.OpcUaDataModel.Domain.PlcInformationModel;
    using ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel;
    using ELREVIA.OpcUaDataModel.UI.Model.UaInformationModel;
    using ELREVIA.OpcUaDataModel.UI.Presenter;
    using System.Collections.Generic;

    internal sealed class AddRootNodeAction : AbstractTreeTableNodeAction, IUndoableAction
    { 
        /// <summary>
        /// Uses the base constructor with no arguments, since there is no existing member or parent
        /// node to point at yet.
        /// </summary>
        internal AddRootNodeAction(OpcUADataModelPresenter presenter, AdressSpaceNode node)
        {
            _presenter = presenter;
            _node = node;
            _bParametersForUndoDetermined = false;
        }

        public string Description
        {
            // The description shows the display name of the address-space node being added.
            get { return string.Format(Strings.AddRootNodeAction_Description, _node.Node.DisplayName); }
        }

        public object Undo()
        {
            if (_bParametersForUndoDetermined)
            {
                _presenter.RemoveTypeNodesFromPlcInformationModel(_addedTypeNodes, _addedTypeMemberNodes);
            }

            return this;
        }

        public object Redo()
        {
            IEnumerable<PlcModelTypeNode> addedTypeNodes;
            IEnumerable<PlcModelTypeMemberNode> addedTypeMemberNodes;
            _presenter.AddNodeToPlcInformationModel(_node, out addedTypeNodes, out addedTypeMemberNodes);
            _addedTypeNodes = addedTypeNodes;
            _addedTypeMemberNodes = addedTypeMemberNodes;
            _bParametersForUndoDetermined = true;

            return this;
        }

        protected override int AffectedColumn { get { return (int)PlcInformationModelColumnIds.Name; } }

        private readonly AdressSpaceNode _node;
        /// <summary>
        /// False until the first Redo, and it keeps Undo from passing null lists to the presenter.
        /// </summary>
        private bool _bParametersForUndoDetermined;
        private IEnumerable<PlcModelTypeNode> _addedTypeNodes;
        private IEnumerable<PlcModelTypeMemberNode> _addedTypeMemberNodes;
        private readonly OpcUADataModelPresenter _presenter;
    }
}
