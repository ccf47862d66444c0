/*
 * Wraps a structured-view node for the navigator and hides "transparent" objects from it. The
 * parent lookup climbs past transparent ancestors, and child enumeration replaces each transparent
 * child with its own visible children, recursively. Every wrapper created along the way receives
 * the same application node. Renaming goes through the refactoring service when one exists, and
 * otherwise renames the node directly.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator
{
	public class HMIProjectModelNode : IProjectModelNode
	{
		private delegate void DoRenameDelegate(string newName);

		private ISVNode _svNode;
		private ISVNode _svAppNode;
		/// <summary>
		/// When set, ParentNode returns null so the node acts as a top-level entry. Only the
		/// three-argument constructor sets it; wrappers built for parents or children never carry
		/// it.
		/// </summary>
		private bool _bRoot;

		public HMIProjectModelNode(ISVNode svNode, ISVNode svAppNode)
		{
			if (svNode == null)
			{
				throw new ArgumentNullException("svNode");
			}
			_svNode = svNode;
			_svAppNode = svAppNode;
		}
		public HMIProjectModelNode(ISVNode svNode, ISVNode svAppNode, bool bRoot)
		{
			if (svNode == null)
			{
				throw new ArgumentNullException("svNode");
			}
			_svNode = svNode;
			_svAppNode = svAppNode;
			_bRoot = bRoot;
		}
		
		public ISVNode SVNode
		{
			get { return _svNode; }
		}

		public int ProjectHandle
		{
			get { return _svNode.ProjectHandle; }
		}

		public Guid ObjectGuid
		{
			get { return _svNode.ObjectGuid; }
		}
		
		public IProjectModelNode ParentNode
		{
			get 
			{
				if (_bRoot)
				{
					return null;
				}
				else if (_svNode.Parent != null)
				{
					// Each call builds a new wrapper, so two lookups give equal content but
					// different objects. Example: if the parent is transparent and the grandparent
					// is not, the grandparent's wrapper is returned.
					HMIProjectModelNode pmnode = new HMIProjectModelNode(_svNode.Parent, _svAppNode);
					if (pmnode.IsTransparentObject)
					{						
						return pmnode.ParentNode;
					}
					else
					{
						return pmnode;
					}
				}
				else
				{
					return null;
				}							
			}
		}
		
		public IEnumerable<IProjectModelNode> GetChildNodes()
		{
			foreach (ISVNode node in _svNode.Children)
			{
				HMIProjectModelNode pmnode = new HMIProjectModelNode(node, _svAppNode);
				// Example: children A, T and B, where T is transparent and holds C and D, yield A,
				// C, D, B in that order.
				if (pmnode.IsTransparentObject)
				{
					foreach (IProjectModelNode transchildnode in pmnode.GetChildNodes())
					{						
						yield return transchildnode;
					}
				}
				else
				{
					yield return pmnode; 
				}
			}				
		}
		
		public string Name
		{
			get { return _svNode.Name; }
		}
		
		public void Rename(string newName)
		{
			// With auto-rename on, the rename runs on the primary thread and any exception is
			// shown as an error message. Otherwise exceptions reach the caller.
			if (NavigatorControlAutomaticRefactoringOperationDefinitions.AutoRenameObjectEnabled)
			{
				APEnvironment.Engine.InvokeInPrimaryThread(new DoRenameDelegate(DoRenameWithTryCatch), new object[] { newName }, true);
			}
			else
			{
				DoRename(newName);
			}
		}
		
		private void DoRenameWithTryCatch(string newName)
		{
			try
			{
				DoRename(newName);
			}
			catch (Exception e)
			{
				APEnvironment.MessageService.Error(e.Message, "Error_DoRename");
			}
		}
		private void DoRename(string newName)
		{
			var refactoringService = APEnvironment.RefactoringServiceOrNull;
			// A refactoring that renamed the object itself, or a cancelled one, ends here; a declined
			// refactoring, or no refactoring service, renames the node directly.
			if (refactoringService != null && refactoringService.AutomaticRefactoringHelper.TryQueryAndPerformRenameOfObject(NavigatorControlAutomaticRefactoringOperationDefinitions.ConfigContext_Navigator, _svNode.ProjectHandle, _svNode.ObjectGuid, newName) != AutomaticRefactoringQueryResult.NotApplicable)
				return;
			_svNode.Rename(newName);
		}	
		
		/// <summary>
		/// Evaluated again on every access; the result is not cached.
		/// </summary>
		internal bool IsTransparentObject
		{
			get { return HMICommon.IsTransparentObject(this.ProjectHandle, this.ObjectGuid); }
		}
	}
}
