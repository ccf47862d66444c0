/*
 * Works out from the platform's current state whether a safety code object is in play, holding no
 * state of its own and reading everything through APEnvironment. GetObjectInActiveView turns
 * either the first selected navigator node or the object of the front editor into a meta-object
 * stub. GetSafetyObjectInActiveView keeps that stub only when it is a safety code object or a
 * logical device below one. IsSafetyDevice and IsObjectInSafetyApp climb parent Guids until they
 * find a safety code object, reach a root or hit a missing parent.
 */
using System;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Documents;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyAPI;
using PELTELOR.ElreVia.SafetyChecker;

namespace PELTELOR.ElreVia.SafetyEditor.Commands
{
	internal static class BaseIntegrationHelper
	{
		/// <summary>
		/// Returns the object selected in the active navigator view or shown in the active editor view, or null if there is none.
		/// </summary>
		static internal IMetaObjectStub GetObjectInActiveView(out bool bInNavigator)
		{
			// The out flag is set first so that every early return reports false.
			bInNavigator = false;

			// The order of these checks matters: Frame is tested for null before ActiveView is
			// read from it.
			if(APEnvironment.Engine.Projects.PrimaryProject == null ||
				APEnvironment.Engine.Frame == null ||
				APEnvironment.Engine.Frame.ActiveView == null)
			{
				return null;
			}

			INavigatorControl navigator = APEnvironment.Engine.Frame.ActiveView as INavigatorControl;
			if(navigator != null)
			{
				ISVNode[] selectedNodes = navigator.SelectedSVNodes;
				// Only the first selected node is used. A node whose ObjectGuid is Guid.Empty is
				// skipped, and the method goes on to the editor check.
				if (selectedNodes != null && selectedNodes.Length > 0 && selectedNodes[0].ObjectGuid != Guid.Empty)
				{
					// Navigator nodes are looked up in the primary project, while editor objects
					// use the editor's own project handle.
					IMetaObjectStub navigatorNode = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, selectedNodes[0].ObjectGuid);
					bInNavigator = true;
					return navigatorNode;
				}
			}

			// The front editor counts only when it is also the active view, so an editor sitting
			// behind another focused view is ignored.
			if(APEnvironment.Engine.Frame.ActiveView == APEnvironment.Engine.Frame.EditorViewInFront)
			{
				IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
				// ExistsObject is checked before GetMetaObjectStub, so an editor whose object no
				// longer exists gives null.
				if(editorView != null && editorView.Editor != null && APEnvironment.ObjectMgr.ExistsObject(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid))
				{
					IMetaObjectStub editorNode = APEnvironment.ObjectMgr.GetMetaObjectStub(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid);
					return editorNode;
				}
			}

			return null;
		}

		/// <summary>
		/// If the currently active view has an active safety object in it, it is invoked by a command, which would be doing something within safety or nonsafety execution app (object), based on what is clicked.
		/// </summary>
		static internal IMetaObjectStub GetSafetyObjectInActiveView(out bool bSafetyObjectInNavigator)
		{
			IMetaObjectStub metaObjectSub = GetObjectInActiveView(out bSafetyObjectInNavigator);
			// A stub is accepted either when its type implements ISafetyCodeObject or when it is a
			// logical device that has a safety code ancestor.
			if(metaObjectSub == null || !(typeof(ISafetyCodeObject).IsAssignableFrom(metaObjectSub.ObjectType) || BaseIntegrationHelper.IsSafetyDevice(metaObjectSub)))
			{
				// Clears the flag again, because GetObjectInActiveView may have set it for a
				// navigator selection that is not safety related.
				bSafetyObjectInNavigator = false;
				return null;
			}
			return metaObjectSub;
		}

		static internal bool IsSafetyObjectInActiveView()
		{
			bool bIsInNavigator;
			return GetSafetyObjectInActiveView(out bIsInNavigator) != null;
		}

		static internal bool ExistsAnySafetyObjectInProject()
		{
			if(APEnvironment.Engine.Projects.PrimaryProject == null)
			{
				return false;
			}

			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			// Each Guid is checked for existence before its stub is read. The loop stops at the
			// first safety code object, and an empty project gives false.
			Guid[] objects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
			foreach(Guid objectGuid in objects)
			{
				if(APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
					if(typeof(ISafetyCodeObject).IsAssignableFrom(mos.ObjectType))
					{
						return true;
					}
				}
			}
			return false;
		}
		
		public static bool IsSafetyDevice(IMetaObjectStub mos)
		{
			// Only logical devices qualify here, and the device's own type is never tested; only
			// its ancestors are.
			if(mos == null || !typeof(ILogicalDevice).IsAssignableFrom(mos.ObjectType))
			{
				return false;
			}

			try
			{
				// Example: device, then parent, then grandparent. The walk stops at a Guid.Empty
				// parent or at a parent that no longer exists.
				while(mos != null && Guid.Empty != mos.ParentObjectGuid)
				{
					if(!APEnvironment.ObjectMgr.ExistsObject(mos.ProjectHandle, mos.ParentObjectGuid))
					{
						break;
					}
				
					mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
					if(typeof(ISafetyCodeObject).IsAssignableFrom(mos.ObjectType))
					{
						return true;
					}
				}
			}
			catch(Exception)
			{
			}
			// An exception thrown while walking is swallowed, and the result is false.
			return false;
		}

		public static bool IsObjectInSafetyApp(int nProjectHandle, Guid objectGuid)
		{
			if(APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
			{
				try
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(
						nProjectHandle,
						objectGuid);
					// Unlike IsSafetyDevice, this method accepts an object of any type and counts
					// the object itself as well as its ancestors.
					if(typeof(ISafetyCodeObject).IsAssignableFrom(mos.ObjectType))
					{
						return true;
					}

					while(mos != null && Guid.Empty != mos.ParentObjectGuid)
					{
						if(!APEnvironment.ObjectMgr.ExistsObject(mos.ProjectHandle, mos.ParentObjectGuid))
						{
							break;
						}

						mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);

						if(typeof(ISafetyCodeObject).IsAssignableFrom(mos.ObjectType))
						{
							return true;
						}
					}
				}
				catch(Exception)
				{
				}
			}
			return false;
		}
	}
}
