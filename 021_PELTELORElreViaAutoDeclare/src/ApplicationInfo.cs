/*
 * Resolves the active application from the engine's primary project, falling back to Guid.Empty
 * when there is none, and reports it online only when the online manager returns an application
 * that is logged in.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.AutoDeclare
{
	public static class ApplicationInfo
	{
		
		public static Guid ActiveApplication
		{
			get
			{
				var activeProject = ((IEngine)APEnvironment.Engine).Projects.PrimaryProject;
				return activeProject != null ? activeProject.ActiveApplication : Guid.Empty;
			}
		}

		/// <summary>Returns true if the current application is online.</summary>
		public static bool ApplicationIsOnline()
		{
			IOnlineApplication app = ((IOnlineManager)APEnvironment.OnlineMgr).GetApplication(ActiveApplication);
			return app == null ? false : app.IsLoggedIn;
		}

	}
}
