/*
 * Adds a run-state icon to task nodes in navigator views. Of the four extension callbacks only the
 * rendering one is supplied; it acts on objects whose type implements ITaskObject, finds the
 * owning application, and, when the event listener reports a login to it, picks Halt on
 * breakpoint, Run or Stop from the application state and the task's state flags. The icon is
 * loaded from embedded resources by name and appended to any icons already present.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.TaskConfig;
using System;
using System.Drawing;
using System.Reflection;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	[TypeGuid("{1F363BA7-6CF6-40DD-AC5D-3046B6108003}")]
	public class TaskObjectIconDecorator : INavigatorControlExtension3
    {
        public NavigatorProjectRenderingCallback GetProjectRenderingCallback(INavigatorControl control) { return null; }		
        public NavigatorIconCallback GetAdditionalIconCallback(INavigatorControl control) { return null; }
		public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control) { return null; }
		public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control) { return new NavigatorRenderingCallback(RenderingCallback); }

		private void RenderingCallback(INavigatorControl control, IMetaObjectStub metaObject, object data, ref string stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] decoratingIcons)
		{
			if (typeof(ITaskObject).IsAssignableFrom(metaObject.ObjectType))
				RenderingCallback(metaObject, ref decoratingIcons);
		}

        private void RenderingCallback(IMetaObjectStub metaObject, ref Icon[] decoratingIcons)
		{
			var el = APEnvironment.EventListener;
			if (el == null)
				return;

			Guid appId = GetOwningApplication(metaObject);
			if (el.IsLoggedIn(appId))
			{
				ApplicationState appState = el.GetOnlineApplicationState(appId);
				// Single-cycle counts as running, so such a task gets the Run icon unless it is
				// halted at a breakpoint.
				bool bRun = (appState == ApplicationState.Running || appState == ApplicationState.Singlecycle);
				TaskStates states = el.GetTaskState(metaObject.ObjectGuid, appId);
				Icon icon = GetIconByName(GetIconName(bRun, states));
				if (icon != null)
				{
					// Grows the array by one so icons added earlier are kept: null becomes a
					// one-element array, and two icons become three with the new one at index 2.
					if (decoratingIcons == null)
						decoratingIcons = new Icon[1];
					else
						Array.Resize(ref decoratingIcons, decoratingIcons.Length + 1);
					decoratingIcons[decoratingIcons.Length - 1] = icon;
				}
			}
		}

		private string GetIconName(bool bRun, TaskStates states)
		{
			// The breakpoint flag is tested first, so it wins over the running state.
			if ((states & TaskStates.TS_HALT_ON_BP) == TaskStates.TS_HALT_ON_BP)
				return "HaltOnBreakpoint";
			else if (bRun)
				return "Run";
			return "Stop";
		}

		private Icon GetIconByName(string stIconName)
		{
			// For "Run" this asks for the resource ending in Resources.Run.ico; a null result adds
			// no icon.
			return APEnvironment.Engine.ResourceManager.GetIcon(typeof(TaskObjectIconDecorator), "PELTELOR.ElreVia.TaskConfigEditor.Resources." + stIconName + ".ico");
		}

		private Guid GetOwningApplication(IMetaObjectStub mosTask)
		{
			IMetaObjectStub mosAppRes = APEnvironment.ObjectMgrUtilities.FindOwningObject(mosTask.ProjectHandle, mosTask.ParentObjectGuid, typeof(IApplicationObject));
			// With no owning application the task is checked under Guid.Empty.
			if (mosAppRes == null)
				return Guid.Empty;
			return mosAppRes.ObjectGuid;
		}
    }
}
