using System;

namespace _3S.ElreVia.NavigatorControl {
  //
  // Summary:
	//   Provides data for the IProjectModel.NodeAdded/NodeRemoved/NodeLoaded/NodeModified/NodeMoved/NodeRenamed events.
	[PELTELOR.ElreVia.Core.Components.ReleasedClass]
	public class ProjectModelNodeEventArgs : EventArgs {
    /// <summary>
    /// Set once in the constructor and never reassigned, so Node always returns the node the event
    /// was raised with, which may be null if the raiser passed null.
    /// </summary>
    private IProjectModelNode _node;

    public ProjectModelNodeEventArgs(IProjectModelNode node) {
      _node = node;
    }

    /// <summary>
    /// Gets the Node that this event was raised for.
    /// </summary>
    public IProjectModelNode Node {
      get {
        return _node;
      }
    }
  }
}
