/*
 * Adapts a project's structured view to the navigator's project model. Nodes are wrapped in new
 * DefaultProjectModelNode objects on demand, and the view's six node events are re-raised as
 * project-model events. Copy and paste go through the view, and removal goes through the project
 * structure. The constructor subscribes to the view, and Dispose unsubscribes and drops the
 * reference, so Dispose must come last. Wrappers are built fresh for each call and event, so two
 * wrappers of one node are distinct objects.
 */
using System;
using System.Collections.Generic;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
	public class DefaultProjectModel : IProjectModel
	{
		internal DefaultProjectModel(IStructuredView structuredView)
		{
			_structuredView = structuredView;
			// These subscriptions let the view keep this model alive and keep forwarding events
			// until Dispose detaches them.
			_structuredView.NodeAdded += OnNodeAdded;
			_structuredView.NodeRemoved += OnNodeRemoved;
			_structuredView.NodeLoaded += OnNodeLoaded;
			_structuredView.NodeModified += OnNodeModified;
			_structuredView.NodeMoved += OnNodeMoved;
			_structuredView.NodeRenamed += OnNodeRenamed;
		}

		#region IProjectModel Members
		/// <inheritdoc />
		public void Dispose()
		{
			_structuredView.NodeAdded -= OnNodeAdded;
			_structuredView.NodeRemoved -= OnNodeRemoved;
			_structuredView.NodeLoaded -= OnNodeLoaded;
			_structuredView.NodeModified -= OnNodeModified;
			_structuredView.NodeMoved -= OnNodeMoved;
			_structuredView.NodeRenamed -= OnNodeRenamed;
			// After this, every member that touches the view throws a NullReferenceException.
			_structuredView = null;
		}

		/// <inheritdoc />
		public IProjectModelNode GetNode(Guid objectGuid)
		{
			ISVNode node = _structuredView.GetNode(objectGuid);
			// An unknown GUID yields null rather than an exception.
			if (node == null)
				return null;
			return new DefaultProjectModelNode(node);
		}

		/// <inheritdoc />
		public IEnumerable<IProjectModelNode> GetNodes()
		{
			// This is a lazy iterator: Children is read only when the caller enumerates, and only
			// top-level nodes come back; deeper levels come from each node's GetChildNodes.
			foreach (ISVNode node in _structuredView.Children)
				yield return new DefaultProjectModelNode(node);
		}
		/// <inheritdoc />
		public void CopyToStream(IProjectModelNode[] nodes, Stream stream, bool drag, bool recursive)
		{
			// Only drag operations are checked against the edit-copy permission. If the command
			// manager is not an ICommandManager4, the copy proceeds unchecked. If permission is
			// denied, the method returns without writing to the stream.
			if (drag)
			{
                if (APEnvironment.Engine.CommandManager is ICommandManager4 cm4)
				{
					if (!cm4.CheckPermission(_3S.ElreVia.NavigatorControl.NavigatorControl.GUID_EDITCOPY, false))
						// we only want to copy anyway
						return;
				}
			}
			// Each wrapper must expose its underlying view node; Array.ConvertAll throws
			// ArgumentNullException when nodes is null.
			ISVNode[] nativeNodes = Array.ConvertAll(nodes, pmNode => pmNode.SVNode);
			_structuredView.CopyToStream(nativeNodes, stream, recursive);
		}
		/// <inheritdoc />
		public void PasteFromStream(IProjectModelNode destinationNode, Stream stream, bool drop, out bool objectsWereSkipped)
		{
			// A null destination node is passed on to the view as a null destination.
			ISVNode destination = destinationNode?.SVNode;
			// The out value is set before any early return, so a drop that is refused reports that
			// nothing was skipped.
			objectsWereSkipped = false;
			if (drop)
			{
                if (APEnvironment.Engine.CommandManager is ICommandManager4 cm4)
				{
					if (!cm4.CheckPermission(_3S.ElreVia.NavigatorControl.NavigatorControl.GUID_EDITPASTE, false))
						return;
				}
			}

            // The richest view interface is tried first: IStructuredView7 adds folder handling,
            // IStructuredView2 reports skipped objects through a callback, and the plain view
            // gives no skip report, so objectsWereSkipped stays false.
            if (_structuredView is IStructuredView7 svImpl7)
			{
				// A lambda cannot assign an out parameter, so the callback sets a captured local
				// that is copied out after the paste.
				bool skippedLocal = false;

				svImpl7.PasteFromStream(
					destination,
					stream,
					GUID_BINARYARCHIVEREADER,
					null,
					null,
					(sender, e) => skippedLocal = true,
					PasteFolderHandling.IntegrateAndPreserveFolders);

				objectsWereSkipped = skippedLocal;
			}
            else if (_structuredView is IStructuredView2 svImpl)
			{
				bool skippedLocal = false;

				svImpl.PasteFromStream(destination, stream, GUID_BINARYARCHIVEREADER, null, null, 
					(sender, e) => skippedLocal = true);

				objectsWereSkipped = skippedLocal;
			}
			else
			{
				_structuredView.PasteFromStream(destination, stream, null, null);
			}
		}
		/// <inheritdoc />
		public void Remove(IProjectModelNode[] nodes)
		{
			// A null or empty array removes nothing.
			if (nodes == null || nodes.Length == 0)
				return;
			// Every node is looked up in the project structure of the first node's project.
			IProjectStructure projectStructure =
				APEnvironment.ObjectMgr.GetProjectStructure(nodes[0].ProjectHandle);
			List<IPSNode> psNodes =
				new List<IPSNode>(nodes.Length);
			
			foreach (IProjectModelNode pmNode in nodes)
			{
				IPSNode psNode =
					projectStructure.FindNode(pmNode.ObjectGuid, true);
				
				// Nodes not found in the structure are dropped silently; RemoveNodes is still
				// called, possibly with an empty array.
				if (psNode != null)
					psNodes.Add(psNode);
			}
			projectStructure.RemoveNodes(psNodes.ToArray());
		}
		/// <inheritdoc />
		public event EventHandler<ProjectModelNodeEventArgs> NodeAdded;
		/// <inheritdoc />
		public event EventHandler<ProjectModelNodeEventArgs> NodeRemoved;
		/// <inheritdoc />
		public event EventHandler<ProjectModelNodeEventArgs> NodeLoaded;
		/// <inheritdoc />
		public event EventHandler<ProjectModelNodeEventArgs> NodeModified;
		/// <inheritdoc />
		public event EventHandler<ProjectModelNodeEventArgs> NodeMoved;
		/// <inheritdoc />
		public event EventHandler<ProjectModelNodeEventArgs> NodeRenamed;
		#endregion

		#region private methods
		private void OnNodeAdded(object sender, SVNodeEventArgs e)
		{
			// The wrapper and event args are built only when a handler is attached.
			if (NodeAdded != null)
			{
				ProjectModelNodeEventArgs args =
					new ProjectModelNodeEventArgs(new DefaultProjectModelNode(e.Node));
				
				NodeAdded(this, args);
			}
		}
		
		private void OnNodeRemoved(object sender, SVNodeEventArgs e)
		{
			if (NodeRemoved != null)
			{
				ProjectModelNodeEventArgs args =
					new ProjectModelNodeEventArgs(new DefaultProjectModelNode(e.Node));
				
				NodeRemoved(this, args);
			}
		}
		
		private void OnNodeLoaded(object sender, SVNodeEventArgs e)
		{
			if (NodeLoaded != null)
			{
				ProjectModelNodeEventArgs args =
					new ProjectModelNodeEventArgs(new DefaultProjectModelNode(e.Node));
				
				NodeLoaded(this, args);
			}
		}
		
		/// <summary>
		/// Only the node is forwarded; any extra data in the modified, moved or renamed event args
		/// does not reach listeners.
		/// </summary>
		private void OnNodeModified(object sender, SVNodeModifiedEventArgs e)
		{
			if (NodeModified != null)
			{
				ProjectModelNodeEventArgs args =
					new ProjectModelNodeEventArgs(new DefaultProjectModelNode(e.Node));
				
				NodeModified(this, args);
			}
		}
		
		private void OnNodeMoved(object sender, SVNodeMovedEventArgs e)
		{
			if (NodeMoved != null)
			{
				ProjectModelNodeEventArgs args =
					new ProjectModelNodeEventArgs(new DefaultProjectModelNode(e.Node));
				
				NodeMoved(this, args);
			}
		}
		
		private void OnNodeRenamed(object sender, SVNodeRenamedEventArgs e)
		{
			if (NodeRenamed != null)
			{
				ProjectModelNodeEventArgs args =
					new ProjectModelNodeEventArgs(new DefaultProjectModelNode(e.Node));
				
				NodeRenamed(this, args);
			}
		}
		#endregion
		
		#region Private Fields
		/// <summary>
		/// Identifies the archive reader passed to both extended paste overloads; the plain
		/// overload receives no reader.
		/// </summary>
		private static readonly Guid GUID_BINARYARCHIVEREADER =
			new Guid(0xFC219EFA, 0xAD09, 0x425e, 0x9F, 0x61, 0xDD, 0x7D, 0x29, 0x12, 0x45, 0xD0);
		/// <summary>
		/// Set by the constructor and cleared by Dispose.
		/// </summary>
		private IStructuredView _structuredView;
		#endregion
	}
}
