/*
 * Collects, for one named instance of a machine module, the function block wrappers found in that
 * module's object tree, and keeps them sorted. The constructor walks the tree depth-first,
 * descends into folders, and takes each POU whose name starts with "MAP_", unless the helper
 * reports that its derived instance name is already in the task list. Later adds and removes go
 * through this class, so listeners of its two events learn which index each change affects.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Core;

namespace AlleTro
{
	internal class MM_Instance
	{
		private List<FunctionBlockWrapper> _pouObjectList = new List<FunctionBlockWrapper>();
		
		private string _stInstanceName = string.Empty;
		
		public event AddFunctionBlockEventHandler AddFunctionBlockEvent;
		
		public event RemoveFunctionBlockEventHandler RemoveFunctionBlockEvent;
		
		public MM_Instance(string stInstanceName,
		                   IMetaObjectStub mosMachineModule)
		{
			// This must be set before the walk, because each found POU's instance name is derived
			// from it.
			this._stInstanceName = stInstanceName;
			initializePOUList(mosMachineModule);
			// Sorting once after the walk makes Child(n) follow the sorted order rather than the
			// order of the tree.
			_pouObjectList.Sort();
		}
		
		public string InstanceName
		{
			get
			{
				return _stInstanceName;
			}
		}

		private void initializePOUList(IMetaObjectStub mos)
		{
			// Objects that are neither POUs nor folders are skipped, and nothing below them is
			// visited.
			if (typeof (IPOUObject).IsAssignableFrom(mos.ObjectType)) 
			{
				if (mos.Name.StartsWith("MAP_"))
				{
					string stInstanceName = AlleTroHelper.GetInstanceName(mos.Name, _stInstanceName);
				
					if(!AlleTroHelper.TaskListContains(stInstanceName))
					{
						_pouObjectList.Add(new FunctionBlockWrapper(stInstanceName,
						                            mos.Name,
						                            mos.ObjectGuid));
					}
				}
			}
			// Ordner?
			else if (typeof (IFolderObject).IsAssignableFrom(mos.ObjectType))
			{
				ISVNode[] svNodes = AlleTroHelper.GetSVNode(mos.ObjectGuid, mos.ProjectHandle).Children;
				foreach (ISVNode svNode in svNodes)
				{
					// Each child is resolved to its stub and walked again, so nested folders of
					// any depth are covered.
					IMetaObjectStub metaObjectStub = ((PELTELOR.ElreVia.Core.Objects.IObjectManager)AlleTroHelper.GetObjectManager2()).GetMetaObjectStub (svNode.ProjectHandle, svNode.ObjectGuid);
					initializePOUList (metaObjectStub);
				}
			}
		}
		
		internal void AddPouObjectWrapper(FunctionBlockWrapper pouObject)
		{
			if(pouObject == null)
			{
				throw new System.ArgumentNullException("pouObject == null");
			}
			
			_pouObjectList.Add(pouObject);
			_pouObjectList.Sort();
			
			// The index is taken after sorting, so the event reports where the wrapper now sits,
			// not where it was appended.
			int nIndex = _pouObjectList.IndexOf(pouObject);

			if (AddFunctionBlockEvent != null)
			{
				AddFunctionBlockEvent(this,new AddFunctionBlockEventArgs(pouObject, this, nIndex));
			}
		}
		
		internal int ChildCount
		{
			get 
			{
				return _pouObjectList.Count;
			}
		}
		
		internal FunctionBlockWrapper Child(int nIndex)
		{
			return _pouObjectList[nIndex];
		}
		
		/// <summary>
		/// Matches on ObjectGuid alone, so any wrapper for that POU counts, whatever its instance
		/// name.
		/// </summary>
		internal bool Contains (Guid objectGuid)
		{
			foreach (FunctionBlockWrapper fbWrapper in _pouObjectList)
			{
				if (fbWrapper.ObjectGuid == objectGuid)
				{
					return true;
				}
			}
			return false;
		}
		
		internal bool RemoveFunctionBlock(FunctionBlockWrapper functionBlockWrapper)
		{
			// The index is read before removal, so listeners get the position the wrapper held. It
			// is -1 when the wrapper is absent, and the event is still raised in that case.
			int nIndex = _pouObjectList.IndexOf(functionBlockWrapper);
			
			if(RemoveFunctionBlockEvent != null)
			{
				RemoveFunctionBlockEvent(this, new RemoveFunctionBlockEventArgs(functionBlockWrapper, null, nIndex));
			}
			return(_pouObjectList.Remove(functionBlockWrapper));
		}
	}
}
