/*
 * Represents a clickable link label showing a UA type name which, when clicked, asks the presenter
 * to navigate to the stored node.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls.Controls;
using Opc.Ua;

namespace ELREVIA.OpcUaDataModel.UI.Presenter
{
  [DebuggerDisplay("{_stUaType} -> {_nodeId}")]
  internal sealed class UaTypeNavigationTarget : ILinkLabelControlContentProvider
  {
    private readonly OpcUADataModelPresenter _presenter;
    private readonly String _stUaType;
    private readonly NodeId _nodeId;

    internal UaTypeNavigationTarget(OpcUADataModelPresenter presenter, String stUaType, NodeId nodeId)
    {
      _presenter = presenter;
      _stUaType = stUaType;
      _nodeId = nodeId;
    }

    /// <summary>
    /// Produces exactly one token: the type name as a link.
    /// </summary>
    public IEnumerable<AttributedString> GetStringTokens()
    {
      yield return AttributedString.CreateLinkLabelString(_stUaType);
    }

    public void LinkLabelClicked(AttributedString attributedString)
    {
      // A target built without a node renders its text but ignores clicks.
      if (null != _nodeId)
      {
        _presenter.NavigateTo(_nodeId);
      }
    }

    public override string ToString()
    {
      return _stUaType;
    }
  }
}
