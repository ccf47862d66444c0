/*
 * Adapts a structured view into the navigator's project model and limits it to the device that
 * holds the active application. GetNodes walks top-level nodes along the device, PLC logic and
 * application levels. When it finds the primary project's active application, it stores the device
 * and application in static fields and yields the application's children as root nodes, followed
 * by the device. Non-device top-level nodes are yielded as they are. GetNode filters single
 * lookups using those static fields, so its answer depends on a previous GetNodes enumeration.
 * Structured-view change events are re-raised as wrapped nodes, and Dispose unsubscribes from
 * them.
 */
using System;
using System.IO;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.PlcLogicObject;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator
{
	public class HMIViewsProjectModel : IProjectModel, IDisposable
	{
		/// <summary>
		/// Archive reader Guid handed to the paste overloads that accept one.
		/// </summary>
		private static readonly Guid GUID_BINARYARCHIVEREADER = new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}");

		/// <summary>
		/// These static fields are shared by every instance. They are set only while GetNodes is
		/// enumerated and are never cleared here, so they keep the last active device and
		/// application found.
		/// </summary>
		private static IMetaObjectStub _mosRoot = null;
		private static IMetaObjectStub _mosApp = null;
		
		private IStructuredView _structuredView;

		internal HMIViewsProjectModel(IStructuredView structuredView)
		{
			_structuredView = structuredView;
			_structuredView.NodeAdded += OnNodeAdded;
			_structuredView.NodeRemoved += OnNodeRemoved;
			_structuredView.NodeLoaded += OnNodeLoaded;
			_structuredView.NodeModified += OnNodeModified;
			_structuredView.NodeMoved += OnNodeMoved;
			_structuredView.NodeRenamed += OnNodeRenamed;
		}

		public void Dispose()
		{
			_structuredView.NodeAdded -= OnNodeAdded;
			_structuredView.NodeRemoved -= OnNodeRemoved;
			_structuredView.NodeLoaded -= OnNodeLoaded;
			_structuredView.NodeModified -= OnNodeModified;
			_structuredView.NodeMoved -= OnNodeMoved;
			_structuredView.NodeRenamed -= OnNodeRenamed;
			// Call this last: every other member dereferences _structuredView.
			_structuredView = null;
		}

		internal static IMetaObjectStub CurrentRoot
		{
			get { return _mosRoot; }
		}


		/// <summary>
		/// Walks up through ParentObjectGuid, one object-manager lookup per level, until an object
		/// with no parent is reached. Example: application, then PLC logic, then device; the device
		/// is returned.
		/// </summary>
		public static IMetaObjectStub GetRoot(IMetaObjectStub mos)
		{
			while (mos.ParentObjectGuid != Guid.Empty)
			{
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
			}
			return mos;
		}

		/// <summary>
		/// Devices, global text lists and global image pools count as special and are shown
		/// wherever they sit in the tree.
		/// </summary>
		public bool IsHMISpecialSVNode(IMetaObjectStub mos)
		{
			if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) || //
				typeof(PELTELOR.ElreVia.TextList.IGlobalTextListObject).IsAssignableFrom(mos.ObjectType) || //
				typeof(PELTELOR.ElreVia.ImagePool.IGlobalImagePoolObject).IsAssignableFrom(mos.ObjectType))
			{
				return true;
			}
			return false;
		}

		public IProjectModelNode GetNode(Guid objectGuid)
		{
			// The application node is looked up only when an active application is known and POUs
			// are not active.
			ISVNode svAppNode = null;
			if (_mosApp != null && //
				!HMICommon.POUsActive)
			{
				svAppNode = _structuredView.GetNode(_mosApp.ObjectGuid);
			}
			
			// An empty Guid asks for the top node: the application node wrapped with itself as its
			// application node, or null if there is none.
			if (objectGuid == Guid.Empty)
			{
				if (svAppNode != null)
				{
					return new HMIProjectModelNode(svAppNode, svAppNode);
				}
				else
				{
					return null;
				}
			}
			else
			{
				ISVNode svNode = _structuredView.GetNode(objectGuid);
				if (svNode != null)
				{
					var objectMgr = APEnvironment.ObjectMgr;
					var mos = objectMgr.GetMetaObjectStub(svNode.ProjectHandle, svNode.ObjectGuid);
					var mosRoot = GetRoot(mos);

					// While POUs are active or no active device is known, device subtrees are
					// hidden and every other node is shown without an application node.
					if (HMICommon.POUsActive || _mosRoot == null)
					{
						if (typeof(IDeviceObject).IsAssignableFrom(mosRoot.ObjectType))
						{
							return null;
						}
						return new HMIProjectModelNode(svNode, null);
					}

					if (IsHMISpecialSVNode(mos))
					{
						return new HMIProjectModelNode(svNode, svAppNode);
					}

					// In all other cases a node is shown if it lies under the active device, is
					// that device, or is a folder. Nodes not found in the view give null.
					if (mosRoot.ObjectGuid == _mosRoot.ObjectGuid || mos.ObjectGuid == _mosRoot.ObjectGuid || svNode.IsFolder)
					{
						return new HMIProjectModelNode(svNode, svAppNode);
					}
				}
				return null;
			}
		}
		
		public IEnumerable<IProjectModelNode> GetNodes()
		{			
			foreach (ISVNode svNode in _structuredView.Children)
			{
				var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(svNode.ProjectHandle, svNode.ObjectGuid);
				// Expected nesting: device, then PLC logic object, then application, then the
				// application's children.
				if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
				{
					bool bActiveApplicationDevice = false;
					
					foreach (ISVNode svDeviceChildNode in svNode.Children)
					{
						IMetaObjectStub mosDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(svDeviceChildNode.ProjectHandle, svDeviceChildNode.ObjectGuid);
						if (typeof(IPlcLogicObject).IsAssignableFrom(mosDevice.ObjectType))
						{
							foreach (ISVNode svApplicationChildNode in svDeviceChildNode.Children)
							{
								IMetaObjectStub mosApplictaion = APEnvironment.ObjectMgr.GetMetaObjectStub(svApplicationChildNode.ProjectHandle, svApplicationChildNode.ObjectGuid);
								if (typeof(IApplicationObject).IsAssignableFrom(mosApplictaion.ObjectType))
								{
									ISVNode svNodeApp = _structuredView.GetNode(mosApplictaion.ObjectGuid);
									IProject activeProject = APEnvironment.Engine.Projects.PrimaryProject;
									// The application must both be the primary project's active
									// application and belong to that project's handle.
									if (activeProject != null && //
										activeProject.ActiveApplication == mosApplictaion.ObjectGuid && //
										activeProject.Handle == mosApplictaion.ProjectHandle)
									{
										_mosRoot = mos;
										_mosApp = mosApplictaion;

										bActiveApplicationDevice = true;
										foreach (ISVNode svCurrentAppNode in svApplicationChildNode.Children)
										{
											// The root flag makes these children report no parent.
											// The application node itself is never yielded.
											yield return new HMIProjectModelNode(svCurrentAppNode, svNodeApp, true);
										}
									}
								}
							}
						}
					}

					// Device nodes without the active application are left out of the navigator
					// entirely.
					if (bActiveApplicationDevice)
					{
						yield return new HMIProjectModelNode(svNode, null);
					}
				}
				else
				{
					yield return new HMIProjectModelNode(svNode, null);
				}
			}
		}
		
		public void CopyToStream(IProjectModelNode[] nodes, Stream stream, bool drag, bool recursive)
		{		
			// Each element's SVNode is passed on, so every element of the array must be non-null.
			ISVNode[] svNodes = Array.ConvertAll<IProjectModelNode, ISVNode>(nodes, delegate(IProjectModelNode pmNode)
																						{
																							return pmNode.SVNode;
																						});
			_structuredView.CopyToStream( svNodes, stream, recursive);
		}
		
		public void PasteFromStream(IProjectModelNode destinationNode, Stream stream, bool drop, out bool objectsWereSkipped)
		{	
			// A null destination node passes a null target through to the paste.
			ISVNode svDestinationNode = destinationNode?.SVNode;
			objectsWereSkipped = false;
			
			// The interfaces are tested in order: IStructuredView7, then IStructuredView2, then
			// the base view. Only the first two report skipped objects; the base path leaves
			// objectsWereSkipped false. The flag goes through a local variable because an
			// anonymous method cannot capture an out parameter.
			if (_structuredView is IStructuredView7)
			{
				bool objectsWereSkippedLocal = false;
				((IStructuredView7)_structuredView).PasteFromStream(svDestinationNode, stream, GUID_BINARYARCHIVEREADER, null, null, delegate(object sender, EventArgs e)
				                                                                                        			{
				                                                                                        				objectsWereSkippedLocal = true;
				                                                                                        			}, PasteFolderHandling.IntegrateAndPreserveFolders);
				objectsWereSkipped = objectsWereSkippedLocal;
			}
			else if (_structuredView is IStructuredView2)
			{
				bool objectsWereSkippedLocal = false;
				((IStructuredView2)_structuredView).PasteFromStream(svDestinationNode, stream, GUID_BINARYARCHIVEREADER, null, null, delegate(object sender, StructuredViewPasteSkipEventArgs e)
				                                                                                        			{
				                                                                                        				objectsWereSkippedLocal = true;
				                                                                                        			});
				objectsWereSkipped = objectsWereSkippedLocal;
			}
			else
			{
				_structuredView.PasteFromStream(svDestinationNode, stream, null, null);
			}
		}
		
		public void Remove(IProjectModelNode[] nodes)
		{		
			if (nodes == null || nodes.Length == 0)
			{
				return;
			}
			// All nodes are taken to belong to the first node's project. Nodes not found in that
			// structure are skipped, and the rest are removed in one call.
			IProjectStructure ps = APEnvironment.ObjectMgr.GetProjectStructure(nodes[0].ProjectHandle);
			
			List<IPSNode> psNodes = new List<IPSNode>(nodes.Length);
			foreach (IProjectModelNode node in nodes)
			{
				IPSNode psNode = ps.FindNode(node.ObjectGuid, true);
				if (psNode != null)
				{
					psNodes.Add(psNode);
				}
			}
			ps.RemoveNodes(psNodes.ToArray());
		}
		
		public event EventHandler<ProjectModelNodeEventArgs> NodeAdded;	
		/// <summary>
		/// Every forwarding handler below does nothing when there are no subscribers. Each one
		/// looks up the application node fresh, because the static _mosApp may have changed since
		/// the last event.
		/// </summary>
		private void OnNodeAdded(object sender, SVNodeEventArgs e)
		{
			if (NodeAdded != null)
			{
				ISVNode svAppNode = null;
				if (_mosApp != null)
				{
					svAppNode = _structuredView.GetNode(_mosApp.ObjectGuid);
				}
				ProjectModelNodeEventArgs args = new ProjectModelNodeEventArgs(new HMIProjectModelNode(e.Node, svAppNode));
				NodeAdded(this, args);
			}
		}
		
		public event EventHandler<ProjectModelNodeEventArgs> NodeRemoved;	
		private void OnNodeRemoved(object sender, SVNodeEventArgs e)
		{
			if (NodeRemoved != null)
			{
				ISVNode svAppNode = null;
				if (_mosApp != null)
				{
					svAppNode = _structuredView.GetNode(_mosApp.ObjectGuid);
				}
				ProjectModelNodeEventArgs args = new ProjectModelNodeEventArgs(new HMIProjectModelNode(e.Node, svAppNode));
				NodeRemoved(this, args);
			}
		}

		public event EventHandler<ProjectModelNodeEventArgs> NodeLoaded;	
		private void OnNodeLoaded(object sender, SVNodeEventArgs e)
		{
			if (NodeLoaded != null)
			{
				ISVNode svAppNode = null;
				if (_mosApp != null)
				{
					svAppNode = _structuredView.GetNode(_mosApp.ObjectGuid);
				}
				ProjectModelNodeEventArgs args = new ProjectModelNodeEventArgs(new HMIProjectModelNode(e.Node, svAppNode));
				NodeLoaded(this, args);
			}
		}

		public event EventHandler<ProjectModelNodeEventArgs> NodeModified;	
		private void OnNodeModified(object sender, SVNodeModifiedEventArgs e)
		{
			if (NodeModified != null)
			{
				ISVNode svAppNode = null;
				if (_mosApp != null)
				{
					svAppNode = _structuredView.GetNode(_mosApp.ObjectGuid);
				}
				ProjectModelNodeEventArgs args = new ProjectModelNodeEventArgs(new HMIProjectModelNode(e.Node, svAppNode));
				NodeModified(this, args);
			}
		}

		public event EventHandler<ProjectModelNodeEventArgs> NodeMoved;
		private void OnNodeMoved(object sender, SVNodeMovedEventArgs e)
		{
			if (NodeMoved != null)
			{
				ISVNode svAppNode = null;
				if (_mosApp != null)
				{
					svAppNode = _structuredView.GetNode(_mosApp.ObjectGuid);
				}
				ProjectModelNodeEventArgs args = new ProjectModelNodeEventArgs(new HMIProjectModelNode(e.Node, svAppNode));
				NodeMoved(this, args);
			}
		}

		public event EventHandler<ProjectModelNodeEventArgs> NodeRenamed;
		private void OnNodeRenamed(object sender, SVNodeRenamedEventArgs e)
		{
			if (NodeRenamed != null)
			{
				ISVNode svAppNode = null;
				if (_mosApp != null)
				{
					svAppNode = _structuredView.GetNode(_mosApp.ObjectGuid);
				}
				ProjectModelNodeEventArgs args = new ProjectModelNodeEventArgs(new HMIProjectModelNode(e.Node, svAppNode));
				NodeRenamed(this, args);
			}
		}
	}
}
