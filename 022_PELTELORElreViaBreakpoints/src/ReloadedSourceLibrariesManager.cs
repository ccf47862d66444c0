/*
 * Maps compiled library projects to their reloaded source-library projects through a single shared
 * instance. It raises ReloadedLibrariesChanged when a request newly loads one. A static check
 * tells whether source is available for a project, either because it is not a compiled library or
 * because the breakpoint manager holds its source library.
 */
namespace PELTELOR.ElreVia.Breakpoints
{
	using System;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Utilities;

	public class SourceLibraryEventArgs : EventArgs
	{
		public SourceLibraryEventArgs(Guid applicationGuid)
		{
			this.ApplicationGuid = applicationGuid;
		}

		public Guid ApplicationGuid { get; }

		public override string ToString()
		{
			return this.ApplicationGuid.ToString();
		}
	}

	[ReleasedDelegate]
	public delegate void SourceLibraryEventHandler(object sender, SourceLibraryEventArgs e);

	internal sealed class ReloadedSourceLibrariesManager
	{
		public static ReloadedSourceLibrariesManager Singleton { get; } = new ReloadedSourceLibrariesManager();
		private WeakMulticastDelegate _ehReloadedLibrariesChanged = null;

		private ReloadedSourceLibrariesManager()
		{
		}

		/// <summary>
		/// Subscriptions are kept in the WeakMulticastDelegate field through its CombineUnique and
		/// Remove helpers.
		/// </summary>
		public event SourceLibraryEventHandler ReloadedLibrariesChanged
		{
			add { this._ehReloadedLibrariesChanged = WeakMulticastDelegate.CombineUnique(this._ehReloadedLibrariesChanged, value); }
			remove { this._ehReloadedLibrariesChanged = WeakMulticastDelegate.Remove(this._ehReloadedLibrariesChanged, value); }
		}

		private void OnLibrariesChanged()
		{
			var eh = this._ehReloadedLibrariesChanged;
			// The event carries the currently active application guid, not the handle of the
			// library that was loaded.
			eh?.Invoke(new object[] { this, new SourceLibraryEventArgs(Common.ActiveApplicationGuid) });
		}

		/// <summary>
		/// An already loaded source library returns its handle without raising the event. Otherwise
		/// loading is requested, and the event fires only for a non-negative handle, which is also
		/// returned as is.
		/// </summary>
		public int GetSourceLibraryProjectHandleOrAskForLoad(IProject project)
		{
			if (APEnvironment.ReloadedSourceLibraries.HasSourceLibrary(project.Handle))
			{
				return APEnvironment.ReloadedSourceLibraries.GetSourceLibraryProjectHandle(project.Handle);
			}
			else
			{
				int nHandle = APEnvironment.ReloadedSourceLibraries.GetSourceLibraryProjectHandleOrAskForLoad(project.Handle);
				if (nHandle >= 0)
					this.OnLibrariesChanged();
				return nHandle;
			}
		}

		internal static bool IsSourceForProjectAvailable(int nProjectHandle)
		{
			return IsSourceForProjectAvailable(APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle));
		}

		/// <summary>
		/// A null project or an absent breakpoint manager gives false. Projects without the
		/// CompiledLibrary attribute always count as having source.
		/// </summary>
		internal static bool IsSourceForProjectAvailable(IProject compiledProject)
		{
			if (compiledProject != null)
			{
				BPManager bpMgr = APEnvironment.BPMgr;
				if (bpMgr != null)
				{
					if (compiledProject.HasAttribute(ProjectAttributes.CompiledLibrary) == false
						|| bpMgr.HasSourceLibrary(compiledProject.Handle))
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
