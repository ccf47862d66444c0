/*
 * Provides static helpers for the run commands. CompleteLanguageModel finishes loading the primary
 * project and, transitively, every project with the ProvidesLanguageModel attribute, then saves
 * all open editors. ActivateMessageView brings the first message view to the front when a frame
 * exists.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.StaticAnalysisManager.Commands
{
	abstract class CommandHelper
	{
		static readonly Guid GUID_MESSAGEVIEWFACTORY = new Guid("{0EABD42C-7E07-400b-A13F-644ED86551BC}");




		/// <summary>
		/// Binds lib and apps together
		/// </summary>
		public static void CompleteLanguageModel()
		{
			IProject prjPrimary = APEnvironment.Engine.Projects.PrimaryProject;
			if (null != prjPrimary)
			{
				// Maps each project handle to whether it has finished loading. Each pass picks one
				// unloaded entry, loads it and marks it true, then adds newly found language-model
				// projects as false. ContainsKey stops a handle from being re-added, so each
				// project loads once, and the loop ends when no false value remains.
				Hashtable projectFlags = new Hashtable();
				projectFlags[prjPrimary.Handle] = false;
				while (true)
				{
					int prjNotLoadedHandle = -1;
					foreach (DictionaryEntry o in projectFlags)
					{
						if (false == (bool)o.Value)
						{
							prjNotLoadedHandle = (int)o.Key;
							break;
						}
					}
					if (prjNotLoadedHandle < 0)
					{
						break;
					}
					IProject prjNotLoaded = APEnvironment.Engine.Projects.GetProjectByHandle(prjNotLoadedHandle);
					APEnvironment.ObjectMgr.FinishLoadProject(prjNotLoaded.Handle);
					projectFlags[prjNotLoaded.Handle] = true;
					foreach (IProject project in APEnvironment.Engine.Projects.Projects)
					{
						if (project.HasAttribute(ProjectAttributes.ProvidesLanguageModel) && false == projectFlags.ContainsKey(project.Handle))
						{
							projectFlags[project.Handle] = false;
						}
					}
				}
				// Every open editor is saved after all projects have loaded.
				foreach (IEditor editor in APEnvironment.Engine.EditorManager.GetEditors())
				{
					editor.Save(true);
				}
			}
		}

		/// <summary>
		/// Does nothing in batch mode without a frame, or when no message view exists. Otherwise it
		/// activates the first matching view.
		/// </summary>
		public static void ActivateMessageView()
		{
			if (APEnvironment.Engine.Frame != null)
			{
				IView[] views = APEnvironment.Engine.Frame.GetViews(GUID_MESSAGEVIEWFACTORY);
				if (0 < views.Length)
				{
					APEnvironment.Engine.Frame.ActiveView = views[0];
				}
			}
		}
	}
}
