/*
 * Keeps a back/forward history of visited OPC UA nodes and drives the information-model tree view
 * to show them. A target node is looked up first in the tree's current model; if it is absent, the
 * namespace list is searched for a model whose top-level types contain it, and that model is
 * selected. Each visit is recorded as a node/model pair unless it comes from back or forward,
 * which a shared flag marks. SetInformationModel must be called before navigating by expanded id.
 */
using System;
using System.Diagnostics;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.UI.Model.UaInformationModel;
using ELREVIA.OpcUaDataModel.UI.View;
using ELREVIA.OpcUaInformationModelRepository;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using Opc.Ua;


namespace ELREVIA.OpcUaDataModel.UI.Presenter
{
  internal class OpcUaTypeNavigator
  {
    private readonly OpcUADataModelPresenter _presenter;
    private readonly OpcUaDataModelEditorView _view;
    private InformationModel _informationModel;

    /// <summary>
    /// Index into _navigationHistory of the shown entry; -1 while the history is empty.
    /// </summary>
    private int _iCurrNavigationPosition;
    private readonly LList<NavigationHistoryItem> _navigationHistory = new LList<NavigationHistoryItem>();
    /// <summary>
    /// Set by back/forward so that the resulting visit is not recorded again; cleared only by the
    /// next AddToNavigationHistory call, which it makes return early.
    /// </summary>
    private bool _bDuringBackOrForward;

    public OpcUaTypeNavigator(OpcUADataModelPresenter opcUADataModelPresenter)
    {
      _presenter = opcUADataModelPresenter;
      _view = _presenter.View;

      _iCurrNavigationPosition = -1;
      _presenter.View.NavigateForwardControl.Enabled = false;
      _presenter.View.NavigateBackControl.Enabled = false;
    }

    internal void SetInformationModel(InformationModel informationModel)
    {
      _informationModel = informationModel;
    }

    /// <summary>
    /// With 3 entries and position 2, back is enabled and forward is disabled; with position 0,
    /// only forward is enabled.
    /// </summary>
    private void EnableNavigationControls()
    {
      _view.NavigateBackControl.Enabled = 0 < _iCurrNavigationPosition;
      _view.NavigateForwardControl.Enabled = _iCurrNavigationPosition < (_navigationHistory.Count - 1);
    }

    internal void AddToNavigationHistory(NodeId nodeId, IOpcUaInformationModelIdentification modelId)
    {
      // Consumes the suppression once, leaving position and controls unchanged.
      if (_bDuringBackOrForward)
      {
        _bDuringBackOrForward = false;
        return;
      }

      NavigationHistoryItem item = new NavigationHistoryItem(nodeId, modelId);
      bool bNeedToAdd = true;

      int cnt = _navigationHistory.Count;
      if (0 < cnt)
      {
        // A visit equal to the last entry (same node and model) is not stored twice.
        bNeedToAdd = !item.Equals(_navigationHistory[cnt - 1]);
      }

      if (bNeedToAdd)
      {
        _navigationHistory.Add(item);
      }
      // New visits are appended at the end even after moving back, and the position then jumps to
      // the last entry.
      _iCurrNavigationPosition = _navigationHistory.Count - 1;
      EnableNavigationControls();
    }

    private void NavigateTo(AdressSpaceNode navigationTargetNode, NodeId nodeId, InformationModelIdListBoxItem item)
    {
      // A null target leaves selection, history and focus unchanged.
      if (null != navigationTargetNode)
      {
        // Unselect all nodes.
        foreach (TreeTableViewNode n in _view.InformationModelTreeTableView.SelectedNodes)
        {
          n.Selected = false;
        }

        if (!_bDuringBackOrForward)
        {
          AddToNavigationHistory(nodeId, item.ModelId);
        }

        _view.InformationModelTreeTableView.Focus();

        // The parent is expanded before the node is scrolled to, so that the node is reachable in
        // the tree.
        TreeTableViewNode parent = _view.InformationModelTreeTableView.GetViewNode(navigationTargetNode.Parent);
        parent?.Expand();

        TreeTableViewNode viewNode = _view.InformationModelTreeTableView.GetViewNode(navigationTargetNode);
        viewNode.EnsureVisible(0);
        viewNode.Selected = true;
        viewNode.Focus(0, true);
      }
    }

    internal void NavigateTo(ExpandedNodeId eid)
    {
      NodeId nodeId = _informationModel.ToNodeId(eid);

      InformationModelTreeTableModel model = _view.InformationModelTreeTableView.Model as InformationModelTreeTableModel;
      AdressSpaceNode navigationTargetNode = model?.FindNode(nodeId);

      // Not in the shown tree: only top-level types of the listed models are searched, so a nested
      // node in another model is not found and nothing happens.
      if (null == navigationTargetNode)
      {
        IOpcUaInformationModelIdentification modelId = FindInformationModel(nodeId);

        if (null != modelId)
        {
          NavigateTo(nodeId, modelId);
        }
      }
      else
      {
        InformationModelIdListBoxItem item = _view.NamespaceUris.SelectedItem as InformationModelIdListBoxItem;
        NavigateTo(navigationTargetNode, nodeId, item);
      }
    }

    private void NavigateTo(NodeId nodeId, IOpcUaInformationModelIdentification modelId)
    {
      InformationModelIdListBoxItem newItem = new InformationModelIdListBoxItem(modelId);
      // The namespace is changed only when it differs, avoiding a needless selection change.
      if (!_view.NamespaceUris.SelectedItem.Equals(newItem))
      {
        _view.NamespaceUris.SelectedItem = newItem;
      }

      // The tree model is read after the selection change, so the lookup uses whatever model the
      // view holds then.
      InformationModelTreeTableModel model = _view.InformationModelTreeTableView.Model as InformationModelTreeTableModel;
      AdressSpaceNode navigationTargetNode = model?.FindNode(nodeId);
      NavigateTo(navigationTargetNode, nodeId, newItem);
    }

    /// <summary>
    /// Expects a position above zero, the state in which the back control is enabled; the argument
    /// is ignored.
    /// </summary>
    internal void NavigateBack(bool _)
    {
      _bDuringBackOrForward = true;
      _iCurrNavigationPosition--;
      NavigateTo(_navigationHistory[_iCurrNavigationPosition].NodeId, _navigationHistory[_iCurrNavigationPosition].ModelId);
      EnableNavigationControls();
    }

    /// <summary>
    /// Expects a position below the last index, the state in which the forward control is enabled;
    /// the argument is ignored.
    /// </summary>
    internal void NavigateForward(bool _)
    {
      _bDuringBackOrForward = true;
      _iCurrNavigationPosition++;
      NavigateTo(_navigationHistory[_iCurrNavigationPosition].NodeId, _navigationHistory[_iCurrNavigationPosition].ModelId);
      EnableNavigationControls();
    }

    /// <summary>
    /// Returns the first listed model with a top-level type whose NodeId equals nodeId, or null
    /// when none has one.
    /// </summary>
    private IOpcUaInformationModelIdentification FindInformationModel(NodeId nodeId)
    {
      IOpcUaInformationModelIdentification foundModelId = null;
      foreach (InformationModelIdListBoxItem item in _view.NamespaceUris.Items)
      {
        AddressSpaceNode topLevelType =
          _informationModel.AllTopLevelTypes(item.ModelId).FirstOrDefault(
            asn => asn.NodeId.Equals(nodeId));

        if (null != topLevelType)
        {
          foundModelId = item.ModelId;
          break;
        }
      }

      return foundModelId;
    }
  }

  /// <summary>
  /// Two items are equal only when both NodeId and ModelId are equal, which the duplicate check in
  /// AddToNavigationHistory relies on.
  /// </summary>
  [DebuggerDisplay("{ModelId}: {NodeId}")]
  internal sealed class NavigationHistoryItem
  {
    internal NodeId NodeId { get; private set; }
    internal IOpcUaInformationModelIdentification ModelId { get; private set; }

    internal NavigationHistoryItem(NodeId nodeId, IOpcUaInformationModelIdentification modelId)
    {
      this.NodeId = nodeId;
      this.ModelId = modelId;
    }

    public override int GetHashCode()
    {
      int hashCode = 833251067;
      hashCode = hashCode * -1521134295 + NodeId.GetHashCode();
      hashCode = hashCode * -1521134295 + ModelId.GetHashCode();
      return hashCode;
    }

    public override Boolean Equals(Object obj)
    {
      NavigationHistoryItem that = obj as NavigationHistoryItem;
      if (null == that)
      {
        return false;
      }
      return NodeId.Equals(that.NodeId) && ModelId.Equals(that.ModelId);
    }
  }
}
