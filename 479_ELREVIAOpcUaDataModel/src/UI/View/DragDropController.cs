/*
 * Wires drag and drop between the editor's two trees. Address-space nodes from the information
 * model tree can be dropped on empty space in the PLC tree to add a root node. PLC type nodes can
 * be dragged within the PLC tree onto member nodes that accept them. Drag start, drag-over checks
 * and the final drop all go through the presenter's view. Each drop becomes an undoable action
 * that the presenter executes. Handlers are attached in the constructor and stay attached until
 * UnsubscribeFromEvents is called.
 */
using System.Drawing;
using System.Windows.Forms;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.UI.Actions;
using ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel;
using ELREVIA.OpcUaDataModel.UI.Model.UaInformationModel;
using ELREVIA.OpcUaDataModel.UI.Presenter;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.OpcUaDataModel.UI.View {
	internal class DragDropController {
		private readonly OpcUADataModelPresenter _presenter;
		private readonly OpcUaDataModelEditorView _view;

		/// <summary>
		/// The view is read from the presenter once here, so presenter.View must already be set
		/// when the controller is built.
		/// </summary>
		public DragDropController(OpcUADataModelPresenter presenter) {
			_presenter = presenter;
			_view = presenter.View;
			_view.InformationModelTreeTableView.NodeDrag += InformationModelViewOnNodeDrag;
			_view.InformationModelTreeTableView.DragEnter += InformationModelViewOnDragEnter;

			_view.PlcInformationModelTreeTableView.NodeDrag += PlcInformationModelViewOnNodeDrag;
			_view.PlcInformationModelTreeTableView.DragEnter += PlcInformationModelViewOnDragEnter;
			_view.PlcInformationModelTreeTableView.DragOver += PlcInformationModelViewOnDragOver;
			_view.PlcInformationModelTreeTableView.DragDrop += PlcInformationModelViewOnDragDrop;
		}

		/// <summary>
		/// Removes every handler attached in the constructor from both trees.
		/// </summary>
		internal void UnsubscribeFromEvents() {
			_view.InformationModelTreeTableView.NodeDrag -= InformationModelViewOnNodeDrag;
			_view.InformationModelTreeTableView.DragEnter -= InformationModelViewOnDragEnter;

			_view.PlcInformationModelTreeTableView.NodeDrag -= PlcInformationModelViewOnNodeDrag;
			_view.PlcInformationModelTreeTableView.DragEnter -= PlcInformationModelViewOnDragEnter;
			_view.PlcInformationModelTreeTableView.DragOver -= PlcInformationModelViewOnDragOver;
			_view.PlcInformationModelTreeTableView.DragDrop -= PlcInformationModelViewOnDragDrop;
		}

		/// <summary>
		/// Only address-space payloads get an effect here; for any other payload the effect is left
		/// unchanged.
		/// </summary>
		private void InformationModelViewOnDragEnter(object sender, DragEventArgs e) {
			if (e.Data.GetDataPresent(typeof(AdressSpaceNode))) {
				e.Effect = DragDropEffects.Copy | DragDropEffects.Move;
			}
		}

		/// <summary>
		/// A drag starts only for nodes that have an underlying Node and that the information model
		/// service says can be instantiated in the presenter's current model; all other nodes are
		/// ignored silently.
		/// </summary>
		private void InformationModelViewOnNodeDrag(object sender, TreeTableViewDragEventArgs e) {
			var adressSpaceNode = _view.InformationModelTreeTableView.GetModelNode(e.Node) as AdressSpaceNode;
			if (adressSpaceNode?.Node == null) {
				return;
			}
			if (InformationModelService.Instance.CanInstantiateNode(adressSpaceNode.Node, _presenter.InformationModel)) {
				_view.InformationModelTreeTableView.DoDragDrop(adressSpaceNode, DragDropEffects.Copy | DragDropEffects.Move);
			}
		}

		/// <summary>
		/// The dragged tree node object itself is the payload, and DragOver and DragDrop later tell
		/// the payload kinds apart by its type.
		/// </summary>
		private void PlcInformationModelViewOnNodeDrag(object sender, TreeTableViewDragEventArgs e) {
			var typeMember = _view.PlcInformationModelTreeTableView.GetModelNode(e.Node) as PlcInformationModelTypeNode;
			if (typeMember?.TypeNode == null) {
				return;
			}
			_view.PlcInformationModelTreeTableView.DoDragDrop(typeMember, DragDropEffects.Copy | DragDropEffects.Move);
		}

		/// <summary>
		/// Only address-space payloads are accepted on entry; for PLC type drags the effect is set
		/// later by DragOver.
		/// </summary>
		private void PlcInformationModelViewOnDragEnter(object sender, DragEventArgs e) {
			if (e.Data.GetDataPresent(typeof(AdressSpaceNode))) {
				e.Effect = DragDropEffects.Copy | DragDropEffects.Move;
			}
		}

		private void PlcInformationModelViewOnDragOver(object sender, DragEventArgs e) {
			if (e.Data.GetDataPresent(typeof(AdressSpaceNode))) {
				OnDragOverOfUaType(e);
			}
			else if (e.Data.GetDataPresent(typeof(PlcInformationModelTypeNode))){
				OnDragOverOfPlcType(e);
			}
		}

		/// <summary>
		/// An address-space node may only be dropped where no node lies under the cursor, which
		/// turns it into a new root. Over any existing PLC node the effect is None.
		/// </summary>
		private void OnDragOverOfUaType(DragEventArgs e) {
			if (GetDropTarget(e) == null) {
				e.Effect = DragDropEffects.Copy | DragDropEffects.Move;
			}
			else {
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Over a node whose AcceptsDrop returns true for the dragged type, the effect becomes Copy
		/// or Move. Over empty space the target is null, so the effect becomes None.
		/// </summary>
		private void OnDragOverOfPlcType(DragEventArgs e) {
			var dragNode = (PlcInformationModelTypeNode)e.Data.GetData(typeof(PlcInformationModelTypeNode));
			var dropTarget = GetDropTarget(e);
			var acceptsDrop = false;
			if (dropTarget != null) {
				acceptsDrop = dropTarget.AcceptsDrop(dragNode);
			}
			if (acceptsDrop) {
				e.Effect = DragDropEffects.Copy | DragDropEffects.Move;
			}
			else {
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// The action stays null when the payload is neither kind or the effect holds neither Copy
		/// nor Move, and it is passed to the presenter either way.
		/// </summary>
		private void PlcInformationModelViewOnDragDrop(object sender, DragEventArgs e) {
			IUndoableAction action = null;
			if (e.Data.GetDataPresent(typeof(AdressSpaceNode))) {
				var addressSpaceNode = (AdressSpaceNode)e.Data.GetData(typeof(AdressSpaceNode));
				if ((e.Effect & (DragDropEffects.Copy | DragDropEffects.Move)) != 0) {
					action = new AddRootNodeAction(_presenter, addressSpaceNode);
				}
			}
			else if (e.Data.GetDataPresent(typeof(PlcInformationModelTypeNode))) {
				var typeToBeMappedOnUaType = (PlcInformationModelTypeNode)e.Data.GetData(typeof(PlcInformationModelTypeNode));
				if ((e.Effect & (DragDropEffects.Copy | DragDropEffects.Move)) != 0) {
					// The member under the cursor is the placeholder to fill. Its parent type
					// node, the tree's model and the dragged type are all handed to the action.
					var dropTarget = (PlcInformationModelTypeMemberNode)GetDropTarget(e);
					action = new AddMemberForPlaceholderAction((OpcUADataModelPresenter)_presenter, (PlcInformationModelTypeMemberNode)dropTarget,
																				 dropTarget.Parent as PlcInformationModelTypeNode,
																				 _view.PlcInformationModelTreeTableView.Model as PlcInformationModelTreeTableModel, typeToBeMappedOnUaType);
				}
			}
			_presenter.ExecuteUndoableAction(action);
		}

		/// <summary>
		/// The drag event gives screen coordinates, so they are converted to the tree's client
		/// coordinates before hit-testing. The result is null over empty space or when the model
		/// node is not a PlcInformationModelNode.
		/// </summary>
		private PlcInformationModelNode GetDropTarget(DragEventArgs e) {
			PlcInformationModelNode dropTarget = null;
			var pt = new Point(e.X, e.Y);
			pt = _view.PlcInformationModelTreeTableView.PointToClient(pt);
			var targetNode = _view.PlcInformationModelTreeTableView.GetNodeAt(pt.X, pt.Y);
			if (targetNode != null) {
				dropTarget = _view.PlcInformationModelTreeTableView.GetModelNode(targetNode) as PlcInformationModelNode;
			}
			return dropTarget;
		}
	}
}
