/*
 * Builds a flat list with one root node per filtered library. Each display name is parsed into
 * name, version and company. Nodes are sorted with the shared comparer once all are added. Timer
 * ticks poll the INewIconChecker root nodes at most about once a second; Cancel does nothing here.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManEditor.LibraryRepository;
using PELTELOR.ElreVia.LibManObject;
using System;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl
{
	/// <summary>
	/// CheckForNewIcons calls this on each child of the sentinel that implements it.
	/// </summary>
	public interface INewIconChecker
	{
		void CheckForNewIcons();
	}
	
	internal class ListViewLibraryBrowserTreeTableModel : AbstractLibraryBrowserTreeTableModel
	{
		/// <summary>
		/// Starts at the default DateTime, so the first timer tick always runs a check.
		/// </summary>
		private DateTime _lastCheck;
		
		internal ListViewLibraryBrowserTreeTableModel(LibraryIconProvider iconProvider, FilterCallback filterCallback, BlacklistCallback blacklistCallback, Action beginUpdateAction, Action endUpdateAction)
			: base(Strings.Library, Strings.ColumnCompany, filterCallback,blacklistCallback, beginUpdateAction, endUpdateAction)
		{
			try
			{
				BeginUpdate();
				
				foreach (IManagedLibrary library in GetFilteredLibrarySet())
				{
					Common.ParseDisplayName(library.DisplayName, out string stName, out ILibraryVersion version, out string stCompany);
					// The parsed version must be an IExactVersion, or the cast throws.
					LibraryBrowserLibraryTreeTableNode node = new LibraryBrowserLibraryTreeTableNode(null, library, stName, ((IExactVersion)version).ToVersion(), stCompany, this, iconProvider.GetLibraryIcon(library));
					UnderlyingModel.AddRootNode(node);
				}
				
				UnderlyingModel.Sort(null, true, LibraryBrowserNodeComparer.Singleton);
			}
			finally
			{
				EndUpdate();
			}
		}
		
		internal override void HandleTimerTick()
		{
			// Example: ticks at 0.4 s and 1.2 s after the last check are skipped; a tick 1.3 s
			// after it runs the check and resets the clock.
			if (DateTime.Now - _lastCheck > TimeSpan.FromSeconds(1))
			{
				_lastCheck = DateTime.Now;
				CheckForNewIcons();
			}
		}
		
		public void CheckForNewIcons()
		{
			foreach (var node in UnderlyingModel.Sentinel.GetChildrenOfType<INewIconChecker>())
			{
				node.CheckForNewIcons();
			}
		}
		
		internal override void Cancel()
		{
		}
	}
}
