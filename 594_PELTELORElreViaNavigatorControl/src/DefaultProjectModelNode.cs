/*
 * Wraps one structured-view node for the navigator. Identity and name reads go straight to that
 * node, and parent and child access builds new wrappers each time. Renaming is first offered to
 * the refactoring service, which can take it over; otherwise the node is renamed directly.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.NavigatorControl
{
	public class DefaultProjectModelNode : IProjectModelNode
	{
		public DefaultProjectModelNode(ISVNode svNode)
		{
			// Rejecting null here lets every member dereference _svNode without checks.
			if (svNode == null)
				throw new ArgumentNullException("svNode");
			_svNode = svNode;
		}

		#region IProjectModelNode Members
		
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
				// A root node has no parent, so this returns null.
				if (_svNode.Parent != null)
					return new DefaultProjectModelNode(_svNode.Parent);
				else
					return null;
			}
		}

		public IEnumerable<IProjectModelNode> GetChildNodes()
		{
			foreach (ISVNode node in _svNode.Children)
				yield return new DefaultProjectModelNode(node);
		}

		public string Name
		{
			get { return _svNode.Name; }
		}

        private delegate void DoRenameDelegate(string newName);
		public void Rename(string newName)
		{
			// With automatic renaming on, the rename runs on the primary thread and any exception
			// becomes an error message. Otherwise exceptions reach the caller.
			if(NavigatorControlAutomaticRefactoringOperationDefinitions.AutoRenameObjectEnabled)
				APEnvironment.Engine.InvokeInPrimaryThread(new DoRenameDelegate(DoRenameWithTryCatch), new object[]{newName}, true);
			else
				DoRename(newName);
		}
		
		void DoRenameWithTryCatch(string newName)
        {
			try
            {
				DoRename(newName);
			}
			catch (Exception ex)
            {
				APEnvironment.MessageService.Error(ex.Message, "Error_DoRename");
			}
		}
		
		void DoRename(string newName)
        {
			IRefactoringService refactoringService = APEnvironment.RefactoringServiceOrNull;
            if (refactoringService != null)
			{
				// Any result other than NotApplicable means refactoring has dealt with the rename,
				// so the direct rename is skipped. With no service, or with NotApplicable, the
				// plain rename runs.
				if (refactoringService.AutomaticRefactoringHelper.TryQueryAndPerformRenameOfObject(
				        NavigatorControlAutomaticRefactoringOperationDefinitions.ConfigContext_Navigator, _svNode.ProjectHandle, _svNode.ObjectGuid, newName) 
				    != AutomaticRefactoringQueryResult.NotApplicable)
					return;
			}

			_svNode.Rename(newName);
		}
		
		#endregion
		
		private readonly ISVNode _svNode;
	}
}
